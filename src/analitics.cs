/*
 * Persists across scenes and forwards event names received through SendMessage to the Firebase
 * analytics wrapper; the category set by SetCat is only stored.
 */
using UnityEngine;
using SA.AndroidNative.Firebase;
using UnityEngine.SceneManagement;
public class analitics : MonoBehaviour
{

	string cat;

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		SceneManager.sceneLoaded += LoadLevel;

		Debug.Log("Analitics Start");

		Analytics.Init();
		Analytics.SetEnabled(true);
	}

	void SetCat(string s)
	{
		cat = s;
	}

	void SendEvent(string m)
	{
			Analytics.LogEvent(m); 
	}

	void LoadLevel(Scene l, LoadSceneMode mode)
	{
		
	}
}
