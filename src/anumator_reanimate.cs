/*
 * Whenever this object is disabled, it resets five named child panels to one shared anchored
 * position. If any of those children is missing, Find returns null and that line throws.
 */
using UnityEngine;

public class anumator_reanimate : MonoBehaviour {
	

	// Use this for initialization
	void Start () {
	
	}

	void OnDisable()
	{
		transform.Find ("tupes").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-120, -240.64f);
		transform.Find ("woods").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-120, -240.64f);
		transform.Find ("metall").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-120, -240.64f);
		transform.Find ("moved").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-120, -240.64f);
		transform.Find ("decor").GetComponent<RectTransform> ().anchoredPosition = new Vector2 (-120, -240.64f);
	}
	
}
