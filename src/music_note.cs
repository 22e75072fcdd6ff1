/*
 * Plays the attached AudioSource whenever any collider enters this object's trigger.
 */
using UnityEngine;

public class music_note : MonoBehaviour {

	AudioSource aud;
	void Start () {
		aud = GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter(Collider other) {
		PlayS();
	}
	public void PlayS() {
		aud.Play ();
	}
}
