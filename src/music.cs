/*
 * Raises the sibling AudioSource's volume by 0.05 each second for 20 steps, adding 1.0 in all to
 * its starting level.
 */
using UnityEngine;
using System.Collections;

public class music : MonoBehaviour {

	AudioSource aud;
    void Awake()
    {
        aud = GetComponent<AudioSource>();
        StartCoroutine("startTrack");
    
    }

    IEnumerator startTrack()
    {
        for(int i = 0; i < 20 ; i++)
        {
            aud.volume += 0.05F;
            yield return new WaitForSeconds(1);
        }
    }
}
