/*
 * A trigger that catches a ball-tagged body, freezes it at the trigger's position and fires the
 * parent's Shoot animation. ShootEm then waits 0.1 s, releases the ball, pushes it along the
 * trigger's forward axis with an impulse of force, and plays the parent's sound.
 */
using UnityEngine;
using System.Collections;

public class cannon : MonoBehaviour
{
	public float force = 200;

	Rigidbody ball;
	bool fire;

	Animator anim;

	AudioSource aud;

	void Awake()
	{
		anim = transform.parent.GetComponent<Animator>();
		aud = transform.parent.GetComponent<AudioSource>();
	}
	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "ball")
		{
			ball = other.GetComponent<Rigidbody>();

			ball.isKinematic = true;
			ball.position = transform.position;

			anim.SetTrigger("Shoot");
		}
	}

	void ShootEm()
	{
		StartCoroutine(Shoot());
	}

	IEnumerator Shoot()
	{

		yield return new WaitForSeconds (0.1f);
		ball.isKinematic = false;

		ball.AddForce(transform.forward * force, ForceMode.Impulse);

		aud.Play ();
	}
}
