/*
 * Sets the sibling Text and/or Image to the English content at wake. On a Russian system it
 * switches to the Russian text, and to the Russian sprite if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
public class help_localise : MonoBehaviour
{
    public string txt_ru;
    public Sprite spr_ru;
    public string txt_en;
    public Sprite spr_en;
    Text text;
    Image img;
    void Awake()
    {
        text = GetComponent<Text>();
        img = GetComponent<Image>();

        // Either component may be absent; each is set only if found.
        if (text)
            text.text = txt_en;
        if (img)
            img.sprite = spr_en;

        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            if (text)
                text.text = txt_ru;
            if (img && spr_ru != null)
                img.sprite = spr_ru;
        }
    }
    void Update ()
    {
	
	}
}
