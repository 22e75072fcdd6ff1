/*
 * Tracks whether a pointer is held through Down and Up; outside the editor it also clears the flag
 * whenever no touches remain.
 */
using UnityEngine;

public class click_tester : MonoBehaviour {
	public bool down;
	void Awake()
	{

	}
	public void Down()
	{
		down = true;
	}

	public void Up()
	{
		down = false;
	}

	// Update is called once per frame
	void Update () {

		if (!Application.isEditor)
		{
			if (Input.touchCount == 0)
			{
				down = false;
			}
		}
	}
}
