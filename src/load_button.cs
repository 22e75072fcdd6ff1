/*
 * A save-list button: a click runs the Loading coroutine of the constructor on the
 * MainCamera-tagged object for target_file. Awake caches that constructor, the Button and the
 * Text.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

public partial class load_button : MonoBehaviour {

	private Button this_button;

	private constructor constr;

	private Text _text;
	// Use this for initialization
	void Awake () {
		cam = GameObject.FindGameObjectWithTag("MainCamera");
		if (user_mechs) {
			firebase_manager = GameObject.FindGameObjectWithTag("firebase");
		}

		// The constructor lives on the object tagged MainCamera.
		constr = cam.GetComponent<constructor> ();

		this_button = GetComponent<Button> ();

        _text = transform.Find("Text").GetComponent<Text>();

		this_button.onClick.AddListener (() => {Click();});
	}
	
	private void Click(){

        // The coroutine is started on the constructor, so it runs under that component.
        constr.StartCoroutine(constr.Loading(target_file));
	}
}
