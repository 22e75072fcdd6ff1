using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One key row of a moving part in config mode: its number, time and value. Edits and the remove
/// button go to the constructor by the row's number, which is the key's index.
/// </summary>
public class config_value : MonoBehaviour {

	public int number;

	private constructor constr;
	private Text number_text;
	private InputField time_field;
	private InputField value_field;

	void Awake () {
		constr = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<constructor> ();
		number_text = transform.Find ("number").GetComponent<Text> ();
		time_field = transform.Find ("time").GetComponent<InputField> ();
		value_field = transform.Find ("value").GetComponent<InputField> ();
	}

	public void SetValuesAtAwake(int n, float time, float value){
		number = n;
		number_text.text = n.ToString ();
		time_field.text = time.ToString ();
		value_field.text = value.ToString ();
	}

	public void TimeChanged(){
		float t;
		if (float.TryParse (time_field.text, out t)) {
			constr.GetTimeFromConfig (t, number);
		}
	}

	public void ValueChanged(){
		float v;
		if (float.TryParse (value_field.text, out v)) {
			constr.GetValueFromConfig (v, number);
		}
	}

	/// <summary>
	/// Removes this row's key; the rows after it move down one number so numbers stay list positions.
	/// </summary>
	public void RemoveKey(){
		constr.Remove (number);

		foreach (config_value row in transform.parent.GetComponentsInChildren<config_value> ()) {
			if (row.number > number) {
				row.number -= 1;
				row.number_text.text = row.number.ToString ();
			}
		}

		Destroy (gameObject);
	}
}
