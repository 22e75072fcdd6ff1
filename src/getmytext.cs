/*
 * Each time the object wakes or is enabled, waits 0.1 s, then fills the sibling Text with entry
 * my_id of the "localize"-tagged localise component's language array.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class getmytext : MonoBehaviour {

    Text text;
    public int my_id;
    localise localize;
    public bool beb;
    void OnEnable()
    {
        StartCoroutine("GetText");
    }
    void Awake()
    {      
        StartCoroutine("GetText");
    }
    IEnumerator GetText()
    {
        if(beb)
        {
            print("111111111111111");
        }
        yield return new WaitForSeconds(0.1F);
        localize = GameObject.FindGameObjectWithTag("localize").GetComponent<localise>();
        text = GetComponent<Text>();
        // my_id must be a valid index into the language array that localise chose.
        text.text = localize.language[my_id];
    }
    // Update is called once per frame
    void Update ()
    {
	
	}
}
