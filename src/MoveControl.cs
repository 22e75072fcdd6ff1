/*
 * Pans this object by the first touch's per-frame drag delta, scaled by speed and frame time; with
 * no touch, or a touch that is not moving, it stays still.
 */
using UnityEngine;

public class MoveControl : MonoBehaviour
{

	public float speed = 75f;
	void Update()
	{
		float h, v;

		GetMobile(out h, out v);

		// For example, a drag delta of (4, 0) at speed 75 and 0.02 s per frame moves the object 6
		// units along x.
		transform.position += new Vector3(h, v) * speed * Time.deltaTime;
	}

	void GetMobile(out float h, out float v)
	{
		if (Input.touchCount > 0)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				Vector2 v2 = Input.GetTouch(0).deltaPosition;
				h = v2.x;
				v = v2.y;
			}
			else
				h = v = 0;
		}
		else
			h = v = 0;
	}

	void GetDesktop(out float h, out float v)
	{
		h = Input.GetAxis("Horizontal");
		v = Input.GetAxis("Vertical");
	}
}
