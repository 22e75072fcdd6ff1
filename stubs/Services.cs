// Stand-in helper (no real service): resets the static state of the Unity Ads, AdMob and billing
// stand-ins of this folder between runs in one process.
namespace UnityEngine
{
	internal static class Services
	{
		internal static void Reset()
		{
			UnityEngine.Advertisements.Advertisement.Reset();
			AndroidAdMob.Client.Reset();
			AndroidInAppPurchaseManager.Reset();
		}
	}
}
