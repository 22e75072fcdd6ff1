/*
 * Keeps one object alive across scenes that loads an interstitial ad at startup and shows it when
 * scene 1 loads again. It skips ads while the ads PlayerPrefs key holds the value billing writes
 * after a purchase. After each close it clears the ready flag and requests a new ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ads_manager : MonoBehaviour {
	bool ads_ready;
	bool first;
	void Awake()
	{
		DontDestroyOnLoad (gameObject);
		SceneManager.sceneLoaded += LevelLoaded;

		AndroidAdMob.Client.OnInterstitialLoaded += OnInterstisialsLoaded;
		AndroidAdMob.Client.OnInterstitialOpened += OnInterstisialsOpen;
		AndroidAdMob.Client.OnInterstitialClosed += OnInterstisialsClosed;

		if (PlayerPrefs.GetInt ("ads") != 56879)
		{
			AndroidAdMob.Client.Init ("ca-app-pub-0000000000000000~0000000000");
			AndroidAdMob.Client.SetInterstisialsUnitID ("ca-app-pub-0000000000000000/0000000000");
			AndroidAdMob.Client.LoadInterstitialAd ();
		}
	}

	void LevelLoaded(Scene s, LoadSceneMode mode)
	{
		print ("loaded");
		if (s.buildIndex == 1) {
			// first is false only on the first load of scene 1, so no ad shows on that first
			// entry.
			if (first) 
			{
				if (PlayerPrefs.GetInt ("ads") != 56879) {

					if (ads_ready) {
						AndroidAdMob.Client.ShowInterstitialAd ();
					} else {
						AndroidAdMob.Client.LoadInterstitialAd ();
					}
				}
			}

			first = true;

		}
	}


	private void OnInterstisialsLoaded()
	{
		print ("loaded ads");
		ads_ready = true;
	}

	void  OnInterstisialsOpen()
	{
		print ("ixvitor OPEN");
	}

	void  OnInterstisialsClosed()
	{
		print ("Ixvitor closed");
		ads_ready = false;
		AndroidAdMob.Client.LoadInterstitialAd ();
	}

}
