// Stand-in for the AdMob Android plug-in (not the plug-in): Load raises Loaded; Show prints and
// raises Opened then Closed.
using System;

public static class AndroidAdMob
{
	public static class Client
	{
		public static event Action OnInterstitialLoaded, OnInterstitialOpened, OnInterstitialClosed;
		internal static void Reset() => OnInterstitialLoaded = OnInterstitialOpened = OnInterstitialClosed = null;

		public static void Init(string appId) => Console.WriteLine("[ads] admob init");
		public static void SetInterstisialsUnitID(string id) { }
		public static void LoadInterstitialAd()
		{
			Console.WriteLine("[ads] interstitial loaded");
			OnInterstitialLoaded?.Invoke();
		}
		public static void ShowInterstitialAd()
		{
			Console.WriteLine("[ads] interstitial shown");
			OnInterstitialOpened?.Invoke();
			OnInterstitialClosed?.Invoke();
		}
	}
}
