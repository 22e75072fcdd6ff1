/*
 * At Start, picks the sibling Text's string from en, ru or cn by system language and makes the
 * text opaque white.
 */
using UnityEngine;
using UnityEngine.UI;
public class local_localisator : MonoBehaviour {

	// Use this for initialization
    public string en;
    public string ru;
    public string cn;
    Text txt;
	void Start () {
        txt = GetComponent<Text>();

        txt.text = en;
        if (Application.systemLanguage == SystemLanguage.Russian)
            { txt.text = ru; }
        // Any of the three Chinese language values selects cn; any language other than Russian or
        // Chinese keeps en.
        if (Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
            { txt.text = cn; }
        txt.color = new Color(1, 1, 1, 1);
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
