/*
 * When run as a coroutine, Effect tints the Text toward red by lowering green and blue 0.05 at a
 * time over 20 steps. It then raises them back over 20 more, waiting about 0.01 s per step.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class text_effect : MonoBehaviour
{
    Text text;
    Color col = Color.white;
    void Awake()
    {
        text = GetComponent<Text>();
    }
    IEnumerator Effect()
    {
        for(int i=0;i<20;++i)
        {
            col.g -= 0.05F;
            col.b -= 0.05F;
            text.color = col;
            yield return new WaitForSeconds(0.01F);
        }
        for (int i = 0; i < 20; ++i)
        {
            col.g += 0.05F;
            col.b += 0.05F;
            text.color = col;
            yield return new WaitForSeconds(0.01F);
        }
    }
    void Update ()
    {
	
	}
}
