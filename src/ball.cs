using UnityEngine;

public class ball : MonoBehaviour
{
	Rigidbody body;

	// Use this for initialization
	void Start()
	{
		body = GetComponent<Rigidbody>();
		// Lifts Unity's default cap of 7 rad/s so fast rolls are not clamped.
		body.maxAngularVelocity = 100;
	}

	// Update is called once per frame
	void Update()
	{

	}
}
