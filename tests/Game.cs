using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the player, as a user would, and reads its objects.</summary>
static class Game
{
	static StringWriter output;
	public static string Data;

	/// <summary>A new run on a new data folder (or the given one), one second in: scene 1 is up.</summary>
	public static void Start(string data = null, params string[] options)
	{
		Data = data ?? Directory.CreateTempSubdirectory("sandbox").FullName;
		output = new StringWriter();
		Console.SetOut(output);
		Player.Start(options.Concat(new[] { "--data", Data }).ToArray());
		Do("wait 1");
	}

	/// <summary>A new run whose PlayerPrefs file already holds these "key\tvalue" lines.</summary>
	public static void StartWithPrefs(params string[] prefs)
	{
		string data = Directory.CreateTempSubdirectory("sandbox").FullName;
		File.WriteAllLines(Path.Combine(data, "prefs.txt"), prefs);
		Start(data);
	}

	public static void Do(params string[] commands)
	{
		foreach (string c in commands) Player.Run(c);
	}

	public static string Output => output.ToString();
	public static GameObject Find(string path) => Player.Find(path);
	public static T Get<T>(string path) => Find(path).GetComponent<T>();
	public static string Text(string path) => Get<Text>(path).text;
	public static bool Active(string path) => Find(path).activeInHierarchy;
	public static constructor Constructor => Get<constructor>("orbit_cam/camera");
	public static Transform Root => Find("root").transform;
	public static int Blocks => Root.GetComponentsInChildren<menu_image>().Length;

	/// <summary>Taps the screen point of an object, as `where` gives it.</summary>
	public static void TapOn(string path)
	{
		Vector2 p = Player.ScreenPoint(Find(path));
		Do($"tap {p.x.ToString(System.Globalization.CultureInfo.InvariantCulture)} {p.y.ToString(System.Globalization.CultureInfo.InvariantCulture)}", "wait 0.1");
	}

	/// <summary>Clears the bundled default design (made on another device) through the notice it raises.</summary>
	public static void StartEmpty(params string[] options)
	{
		Start(null, options);
		TapOn(Find("root/joint[3]") != null ? "root/joint[3]" : "root/joint[0]");
		Do("click GUI/build_natif/delete_all", "wait 0.1");
		Assert.Equal(0, Blocks);
	}
}
