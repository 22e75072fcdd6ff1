using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Firebase.Database;

/// <summary>
/// The shared designs, on the object tagged "firebase": uploads a saved design with the sender's
/// nick, lists the shared ones a page at a time, sorts them, rates each once per device and loads
/// one into the constructor through the file tempory_user_mech.
/// </summary>
public class firebase_manager : MonoBehaviour {

	public GameObject entry;
	public int page_size = 4;

	private GameObject window;
	private Transform list;
	private GameObject already;
	private GameObject sender_nick;
	private InputField nick_input;
	private string sender_name;

	private DatabaseReference mechs_ref;
	private List<DataSnapshot> mechs = new List<DataSnapshot>();
	private int page;
	private bool by_rating;

	void Awake () {
		Transform root_gui = GameObject.FindGameObjectWithTag ("GUI").transform;
		window = root_gui.Find ("users_mechs").gameObject;
		list = window.transform.Find ("scroll/buttons");
		already = window.transform.Find ("already").gameObject;
		sender_nick = root_gui.Find ("sender_nick").gameObject;
		nick_input = sender_nick.transform.Find ("name").GetComponent<InputField> ();
		mechs_ref = FirebaseDatabase.DefaultInstance.GetReference ("mechs");
	}

	void FocusInput(){
		nick_input.Select ();
	}

	void SetSenderName(){
		sender_name = nick_input.text;
		sender_nick.SetActive (false);
	}

	/// <summary>
	/// Uploads saves1/name.gn, just written by constructor.SaveCar, with a rating of 0.
	/// </summary>
	void SetMech(string name){
		Dictionary<string, object> mech = new Dictionary<string, object> ();
		mech["nick"] = sender_name;
		mech["device"] = SystemInfo.deviceUniqueIdentifier;
		mech["date"] = System.DateTime.Now.ToString ("yyyy-MM-dd HH:mm:ss");
		mech["rating"] = 0;
		mech["data"] = System.Convert.ToBase64String (File.ReadAllBytes (Application.persistentDataPath + "/saves1/" + name + ".gn"));
		mechs_ref.Child (name).SetValueAsync (mech);
	}

	IEnumerator GetMechs(){
		window.SetActive (true);
		page = 0;
		yield return StartCoroutine (Fetch ());
	}

	private IEnumerator Fetch(){
		System.Threading.Tasks.Task<DataSnapshot> task = mechs_ref.GetValueAsync ();
		while (!task.IsCompleted) {
			yield return null;
		}
		mechs = new List<DataSnapshot> (task.Result.Children);
		Sort ();
	}

	void SortMechsByRating(){
		by_rating = true;
		page = 0;
		Sort ();
	}

	void SortMechsByDate(){
		by_rating = false;
		page = 0;
		Sort ();
	}

	/// <summary>
	/// Highest rating first, or newest first.
	/// </summary>
	private void Sort(){
		if (by_rating) {
			mechs.Sort ((a, b) => System.Convert.ToInt64 (b.Child ("rating").Value).CompareTo (System.Convert.ToInt64 (a.Child ("rating").Value)));
		} else {
			mechs.Sort ((a, b) => string.Compare ((string)b.Child ("date").Value, (string)a.Child ("date").Value));
		}
		ShowPage ();
	}

	void LeftPage(){
		if (page > 0) {
			page--;
			ShowPage ();
		}
	}

	void RightPage(){
		if ((page + 1) * page_size < mechs.Count) {
			page++;
			ShowPage ();
		}
	}

	private void ShowPage(){
		for (int i = 0; i < list.childCount; i++) {
			Destroy (list.GetChild (i).gameObject);
		}

		for (int i = page * page_size; i < mechs.Count && i < (page + 1) * page_size; i++) {
			GameObject m_entry = Instantiate (entry);
			m_entry.transform.SetParent (list);
			m_entry.transform.localScale = Vector3.one;
			m_entry.transform.Find ("name").GetComponent<Text> ().text = mechs[i].Key;
			m_entry.transform.Find ("Text").GetComponent<Text> ().text = mechs[i].Child ("nick").Value + "  " + mechs[i].Child ("rating").Value;
			m_entry.SendMessage ("TakeTarget", "tempory_user_mech");
		}
	}

	void RatingPluse(string name){
		StartCoroutine (Rate (name, 1));
	}

	void RatingMinus(string name){
		StartCoroutine (Rate (name, -1));
	}

	/// <summary>
	/// One vote a device: a second one shows the "already" message instead.
	/// </summary>
	IEnumerator Rate(string name, int change){
		DatabaseReference mech_ref = mechs_ref.Child (name);
		System.Threading.Tasks.Task<DataSnapshot> task = mech_ref.GetValueAsync ();
		while (!task.IsCompleted) {
			yield return null;
		}

		if (task.Result.HasChild ("voters/" + SystemInfo.deviceUniqueIdentifier)) {
			already.SetActive (true);
		} else {
			mech_ref.Child ("voters/" + SystemInfo.deviceUniqueIdentifier).SetValueAsync (true);
			mech_ref.Child ("rating").SetValueAsync (System.Convert.ToInt64 (task.Result.Child ("rating").Value) + change);
			yield return StartCoroutine (Fetch ());
		}
	}

	void CloseAlreadyMess(){
		already.SetActive (false);
	}

	/// <summary>
	/// Writes the design for the entry's own load_button, whose Click listener loads it next.
	/// </summary>
	void LoadApparat(string name){
		DataSnapshot mech = mechs.Find (m => m.Key == name);
		File.WriteAllBytes (Application.persistentDataPath + "/saves1/tempory_user_mech.gn", System.Convert.FromBase64String ((string)mech.Child ("data").Value));
		window.SetActive (false);
	}

	void ClearData(){
		for (int i = 0; i < list.childCount; i++) {
			Destroy (list.GetChild (i).gameObject);
		}
		mechs.Clear ();
		window.SetActive (false);
	}
}
