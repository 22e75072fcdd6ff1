/*
 * Hides this object at Start unless the "ads" PlayerPrefs key exists.
 */
using UnityEngine;
public class thank_you : MonoBehaviour
{
    void Start ()
    {
        if(!PlayerPrefs.HasKey("ads"))
        {
            gameObject.SetActive(false);
        }
    }
    void Update ()
    {
	
	}
}
