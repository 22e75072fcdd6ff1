/*
 * Spins this object about its local z axis at speed degrees per second, starting only once
 * NewParent sets start_g.
 */
using UnityEngine;

public class root_val : MonoBehaviour {
	private bool start_g;
	private float angle;
	private Vector3 rot_vec;

	public float speed = 1.0f;

	void Awake() {
	}

	void NewParent() {
		start_g = true;
	}
	// Update is called once per frame
	void Update () {
		if (start_g) {
			angle = speed;
			rot_vec.z = angle;
			transform.Rotate (rot_vec * Time.deltaTime);
		}
	}
}
