/*
 * On waking, plays one random clip from clips, which must not be empty, then after two seconds
 * removes its AudioSource and itself.
 */
using UnityEngine;
using System.Collections;

public class sounds : MonoBehaviour {

    AudioSource aud;
    public AudioClip[] clips;
    void Awake()
    {
        StartCoroutine("play_s");
    }
    IEnumerator play_s()
    {
        aud = GetComponent<AudioSource>();
        aud.PlayOneShot(clips[Random.Range(0,clips.Length)]);
        yield return new WaitForSeconds(2);
        Destroy(aud);
        Destroy(this);
    }
}
