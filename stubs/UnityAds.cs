// Stand-in for the Unity Ads SDK (not the SDK): ready after Initialize; Show prints the placement
// and reports the ad as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		static bool ready;
		internal static void Reset() => ready = false;

		public static void Initialize(string gameId)
		{
			Console.WriteLine("[ads] unity ads initialized");
			ready = true;
		}
		public static bool IsReady() => ready;
		public static void Show(string placementId, ShowOptions options)
		{
			Console.WriteLine("[ads] show " + placementId);
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
