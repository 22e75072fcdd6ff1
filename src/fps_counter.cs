/*
 * Averages frames per second over half-second windows and shows the result in the sibling Text.
 * The text turns red below 20, yellow from 20 up to 30, and green at 30 or more.
 */
using UnityEngine;
using UnityEngine.UI;

public class fps_counter : MonoBehaviour
{
    Text tex;
    float accum=0;
    float frames=0;
    float updateInterval = 0.5F;
    float timeleft = 0;
    void Awake()
    { 
        tex = GetComponent<Text>(); 
        timeleft= updateInterval;
    }
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by time scale: at deltaTime 0.02 and timeScale 1 it adds
        // 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            tex.text = "FPS: " + (accum / frames).ToString("f2");
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
        // Right after a reset, frames is 0, so the ratio is NaN; every comparison then fails and
        // the colour stays as it was.
        if( accum/frames < 20)
        {
            tex.color = Color.red;
        }

        if( accum / frames >=20 && accum / frames < 30)
        {
            tex.color = Color.yellow;
        }

        if (accum / frames >= 30 )
        {
            tex.color = Color.green;
        }
     }

}
