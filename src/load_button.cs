using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

public class load_button : MonoBehaviour {


    public string target_file;

	private Button this_button;

	private constructor constr;

	private Text _text;
	// Use this for initialization
	void Awake () {

		// Needs an object named "GUI" that carries constructor.
		constr = GameObject.Find ("GUI").GetComponent<constructor> ();

		this_button = GetComponent<Button> ();

        _text = transform.Find("Text").GetComponent<Text>();

		this_button.onClick.AddListener (() => {Click();});
	}
	
	private void Click(){

        // Started on the constructor so loading keeps running even if this button is destroyed.
        constr.StartCoroutine(constr.Loading(target_file));
	}
}
