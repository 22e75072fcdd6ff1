/*
 * Forwards a click up its parent chain as an Up message, then asks the constructor on the camera
 * tagged MainCamera to change object using this button's stored index.
 */
using UnityEngine;

public class ButtonPress : MonoBehaviour
{
	int index;
	int list_index;

	GameObject cam;
	void Awake()
	{
		cam = GameObject.FindGameObjectWithTag("MainCamera");
	}
	void SetIndex(int i)
	{
		index = i;
	}

	void SetListIndex(int i)
	{
		list_index = i;
	}

	public void OnClick()
	{
		transform.parent.SendMessage("Up", SendMessageOptions.DontRequireReceiver);

		cam.GetComponent<constructor>().Changeobj(index, gameObject);
	}

	public void Up()
	{
		transform.parent.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
	}
}
