// Stand-in for the Unity engine's platform side (not Unity): the clock, input state that the
// player sets, Application/SystemInfo/PlayerPrefs/Resources, and the rendering, animation and
// audio components, which keep their values and print what they would show or play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double clock;
		public static float timeScale = 1;
		public static int frameCount;
		/// <summary>Frames per second of game time; the frame step is its inverse (50: 0.02 s).</summary>
		public static int captureFramerate = 50;
		/// <summary>
		/// Here this is derived from captureFramerate, so it always equals the frame step. In
		/// Unity, fixedDeltaTime is its own setting, 0.02 s by default.
		/// </summary>
		public static float fixedDeltaTime => 1f / captureFramerate;
		public static float deltaTime => fixedDeltaTime * timeScale;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public enum KeyCode { None, Space, Return, Escape, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

	/// <summary>Input state: the player sets it before each frame.</summary>
	public static class Input
	{
		public static Touch[] touches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		public static bool[] mouseHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static Vector2 mouseDelta;
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int i) => touches[i];
		public static bool GetMouseButton(int b) => mouseHeld[b];
		public static bool GetMouseButtonDown(int b) => mouseDown[b];
		public static bool GetMouseButtonUp(int b) => mouseUp[b];
		public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
		/// <summary>
		/// Any other axis name gives 0 here. Unity reads the axes set up in its Input Manager and
		/// throws on a name that is not set up.
		/// </summary>
		public static float GetAxis(string axis) => axis == "Mouse X" ? mouseDelta.x * 0.1f : axis == "Mouse Y" ? mouseDelta.y * 0.1f : 0;

		public static void Clear()
		{
			touches = new Touch[0];
			mouseScrollDelta = mouseDelta = Vector2.zero;
			mouseHeld = new bool[3]; mouseDown = new bool[3]; mouseUp = new bool[3];
			keysDown.Clear();
		}
	}

	public enum SystemLanguage { English, Russian, Chinese, ChineseSimplified, ChineseTraditional, German, French, Spanish, Unknown }

	public static class Application
	{
		public static bool isEditor;
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "sandbox-data");
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>Set by Quit; the player ends when it sees it.</summary>
		public static bool quitRequested;

		public static void Quit()
		{
			quitRequested = true;
			Console.WriteLine("[app] quit");
		}
		public static void OpenURL(string url) => Console.WriteLine("[url] " + url);

		/// <summary>A PNG of the blank screen, superSize times the screen size, under persistentDataPath.</summary>
		public static void CaptureScreenshot(string file, int superSize)
		{
			var tex = new Texture2D(Screen.width * superSize, Screen.height * superSize);
			string path = Path.Combine(persistentDataPath, file);
			File.WriteAllBytes(path, tex.EncodeToPNG());
			Console.WriteLine("[screenshot] " + path);
		}
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = "device-1";
	}

	/// <summary>Kept in the file prefs.txt under persistentDataPath, one "key\tvalue" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string File_ => Path.Combine(Application.persistentDataPath, "prefs.txt");

		internal static void Reload() => values = null;
		static Dictionary<string, string> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, string>();
			if (File.Exists(File_))
				foreach (string line in File.ReadAllLines(File_))
				{
					string[] p = line.Split('\t', 2);
					if (p.Length == 2) values[p[0]] = p[1];
				}
			return values;
		}
		static void Set(string key, string v)
		{
			Values()[key] = v;
			Directory.CreateDirectory(Application.persistentDataPath);
			// Each set rewrites the whole file at once. Unity keeps changes in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllLines(File_, values.Select(p => p.Key + "\t" + p.Value));
		}

		public static bool HasKey(string key) => Values().ContainsKey(key);
		public static int GetInt(string key, int def = 0) => Values().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def;
		public static void SetInt(string key, int v) => Set(key, v.ToString(CultureInfo.InvariantCulture));
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
	}

	/// <summary>Reads the Resources folder beside the program.</summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, path + ".*").FirstOrDefault() : null;
			// Any file whose name matches comes back as a TextAsset of its raw bytes, whatever
			// kind of asset it is.
			return file == null ? null : new TextAsset { name = path, bytes = File.ReadAllBytes(file) };
		}
	}

	public static class Debug
	{
		internal static HashSet<string> seen = new HashSet<string>();
		/// <summary>Printed with "[log]"; a message seen before is collapsed, as the editor's console can.</summary>
		public static void Log(object message)
		{
			string line = "[log] " + (message is float f ? f.ToString(CultureInfo.InvariantCulture) : message);
			if (seen.Add(line)) Console.WriteLine(line);
		}
		public static void LogError(object message) => Console.WriteLine("[error] " + message);
		/// <summary>As Unity, an exception in a script is logged and the frame goes on.</summary>
		public static void LogException(Exception e)
		{
			string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
			LogError(e.GetType().Name + ": " + e.Message + " " + at);
		}
	}

	public class Sprite : Object { }

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 p) => positions[index] = p;
		public Vector3 GetPosition(int index) => positions[index];
	}

	public enum TextureFormat { RGB24, RGBA32, ARGB32 }

	/// <summary>Holds pixels for real; ReadPixels reads the blank screen (black).</summary>
	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }
		Color[] pixels;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false) => Resize(width, height);
		public bool Resize(int w, int h)
		{
			width = w; height = h;
			pixels = Enumerable.Repeat(Color.black, w * h).ToArray();
			return true;
		}
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height && y + destY < height; y++)
				for (int x = 0; x < (int)source.width && x + destX < width; x++) pixels[(y + destY) * width + x + destX] = Color.black;
		}
		/// <summary>
		/// This is empty, whereas Unity's Apply uploads changed pixels to the graphics card. Here
		/// GetPixels and the encoders read the pixel array itself.
		/// </summary>
		public void Apply() { }

		byte[] Rgb()
		{
			var data = new byte[width * height * 3];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int i = (y * width + x) * 3;
					data[i] = (byte)(Mathf.Clamp01(c.r) * 255); data[i + 1] = (byte)(Mathf.Clamp01(c.g) * 255); data[i + 2] = (byte)(Mathf.Clamp01(c.b) * 255);
				}
			return data;
		}
		public byte[] EncodeToJPG(int quality)
		{
			var ms = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(Rgb(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
			return ms.ToArray();
		}
		public byte[] EncodeToPNG()
		{
			var ms = new MemoryStream();
			// Alpha is dropped here, while Unity's EncodeToPNG keeps the alpha channel of a
			// texture that has one.
			new StbImageWriteSharp.ImageWriter().WritePng(Rgb(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms);
			return ms.ToArray();
		}
	}

	/// <summary>Keeps its parameters; no animation is played.</summary>
	public class Animator : Behaviour
	{
		public Dictionary<string, object> parameters = new Dictionary<string, object>();
		public void SetInteger(string n, int v) => parameters[n] = v;
		public int GetInteger(string n) => parameters.TryGetValue(n, out object v) ? (int)v : 0;
		public void SetBool(string n, bool v) => parameters[n] = v;
		public bool GetBool(string n) => parameters.TryGetValue(n, out object v) && (bool)v;
		/// <summary>
		/// The trigger stays true until something sets it otherwise, whereas Unity clears a trigger
		/// once a transition uses it.
		/// </summary>
		public void SetTrigger(string n) => parameters[n] = true;
	}
	public class Animation : Behaviour { }

	public class AudioClip : Object { }

	/// <summary>Plays its clip on awake unless playOnAwake is off; prints each play as "[audio] object: clip" and counts it.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool playOnAwake = true;
		public int plays;
		void Awake()
		{
			if (playOnAwake && clip != null) Play();
		}
		public void Play() => Played(clip);
		public void PlayOneShot(AudioClip c) => Played(c);
		/// <summary>
		/// volumeScale is ignored here.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale) => Played(c);
		void Played(AudioClip c)
		{
			plays++;
			Console.WriteLine("[audio] " + name + ": " + (c == null ? "(no clip)" : c.name));
		}
	}
}
