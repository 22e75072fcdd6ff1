// Stand-in for the Firebase analytics Android plug-in (not the plug-in): prints each event.
using System;

namespace SA.AndroidNative.Firebase
{
	public static class Analytics
	{
		public static void Init() => Console.WriteLine("[analytics] started");
		public static void SetEnabled(bool enabled) { }
		public static void LogEvent(string name) => Console.WriteLine("[analytics] " + name);
	}
}
