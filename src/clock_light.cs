using UnityEngine;

public class clock_light : MonoBehaviour
{

	Vector3 rot;

	void Awake()
	{

	}
	// Update is called once per frame
	void Update()
	{

		// 30 degrees per hour away from noon plus 0.5 per minute; 15:30 gives 105.
		rot.y = Mathf.Abs(System.DateTime.Now.Hour - 12) * 30 + System.DateTime.Now.Minute*0.5f;
		rot.x = 19;
		transform.eulerAngles = rot;

	}
}
