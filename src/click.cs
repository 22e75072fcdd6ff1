/*
 * A marker that follows one touch or the mouse over its parent UI rect. enter(id) stores the
 * pointer id and makes the marker opaque, and each frame the matching pointer moves it. On release
 * it fades out and destroys itself. Id 99 means no pointer and 90 means the mouse.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class click : MonoBehaviour
{

	Image img;
	RectTransform rtr;
	RectTransform clicks_gui;
	Vector2 temp_button_pos;

	float fade = 1;
	int f_id = 99;

	// Use this for initialization
	void Awake()
	{
		img = GetComponent<Image>();
		rtr = GetComponent<RectTransform>();
	}

	void enter(int id)
	{
		clicks_gui = transform.parent.GetComponent<RectTransform>();

		f_id = id;
		img.color = new Color(1, 1, 1, 1);

	}
	// Update is called once per frame
	void Update()
	{
		foreach (Touch t in Input.touches) {
			if (t.fingerId == f_id) {
				RectTransformUtility.ScreenPointToLocalPointInRectangle (clicks_gui, new Vector2 (t.position.x, t.position.y), null, out temp_button_pos);
				rtr.anchoredPosition = temp_button_pos;
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					f_id = 99;
					StartCoroutine ("exit");
				}
			}
		}

		if (f_id == 90) {
			RectTransformUtility.ScreenPointToLocalPointInRectangle (clicks_gui, new Vector2 (Input.mousePosition.x, Input.mousePosition.y), null, out temp_button_pos);
			rtr.anchoredPosition = temp_button_pos;

			if (Input.GetMouseButtonUp (0)) {
				f_id = 99;
				StartCoroutine ("exit");
			}

		}

	}

	IEnumerator exit()
	{
		for (int i = 0; i < 25; i++)
		{
			// Twenty-five steps of 0.04 take alpha from 1 to 0; each wait lasts at least one
			// frame, so the fade takes at least 25 frames.
			fade -= 0.04f;
			img.color = new Color(1, 1, 1, fade);
			yield return new WaitForSeconds(0.01f);
		}
		Destroy(gameObject);
	}
}
