/*
 * Runs the game without a window, driven by text commands. Start resets the engine, applies
 * defaults and then command-line options, registers both scenes and loads scene 0. Main then
 * passes each standard-input line to Run until a command or the game asks to quit. Each command
 * simulates input by setting Input fields and advancing frames through Frames, which clears
 * one-frame input after every frame. Find resolves the slash paths that click, type, where, send,
 * show and tree take, and results are printed as lines tagged like "[click]".
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The Unity player's part: loads the scenes and turns typed commands (one a line on standard
/// input) into frames, touches, clicks and messages. Options: --data DIR, --lang English|Russian|Chinese,
/// --device ID, --editor, --musicbox.
/// </summary>
public static class Player
{
	static void Main(string[] args)
	{
		Start(args);
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
			if (!Run(line)) break;
	}

	public static void Start(params string[] args)
	{
		Engine.Reset();
		// Defaults are set on every Start, before the options are read, so options override them
		// and a repeated Start keeps nothing from the previous run.
		Application.persistentDataPath = Path.GetFullPath("data");
		Application.systemLanguage = SystemLanguage.English;
		Application.isEditor = false;
		Application.quitRequested = false;
		SystemInfo.deviceUniqueIdentifier = "device-1";
		Scenes.musicbox = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				// args[++i] consumes the option's value, so an option given last with no value
				// throws IndexOutOfRangeException.
				case "--data": Application.persistentDataPath = Path.GetFullPath(args[++i]); break;
				// Parsing ignores case, so "russian" is accepted; a name that is not a
				// SystemLanguage throws.
				case "--lang": Application.systemLanguage = Enum.Parse<SystemLanguage>(args[++i], true); break;
				case "--device": SystemInfo.deviceUniqueIdentifier = args[++i]; break;
				case "--editor": Application.isEditor = true; break;
				case "--musicbox": Scenes.musicbox = true; break;
				default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
		Directory.CreateDirectory(Application.persistentDataPath);
		Scenes.Register();
		// Scenes must be registered before scene 0 can be loaded.
		SceneManager.LoadNow(0);
	}

	/// <summary>Runs one command; false when the player should end.</summary>
	public static bool Run(string line)
	{
		// Everything from '#' on is a comment, so "tap 10 20 # corner" runs "tap 10 20".
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		// Repeated spaces are dropped, so a blank or comment-only line does nothing and returns
		// true.
		string[] a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		// Numbers use the invariant culture, so "0.5" parses the same on every locale. A missing
		// argument throws.
		Func<int, float> num = i => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a[0])
		{
			// Seconds become whole frames. For example, with a fixedDeltaTime of 0.02, "wait 1"
			// runs 50 frames.
			case "wait": Frames((int)Math.Round(num(1) / Time.fixedDeltaTime)); break;
			case "click": Click(a[1]); break;
			// The rest of the line is the text. Because empty entries were removed, runs of spaces
			// inside it collapse to single spaces.
			case "type": Type(a[1], string.Join(" ", a.Skip(2))); break;
			case "tap": Tap(num(1), num(2)); break;
			case "drag": Drag(new Vector2(num(1), num(2)), new Vector2(num(3), num(4)), num(5)); break;
			case "pinch": Pinch(num(1)); break;
			// The key counts as down for exactly one frame, because Frames clears keysDown
			// afterwards.
			case "key": Input.keysDown.Add(Enum.Parse<KeyCode>(a[1], true)); Frames(1); break;
			case "where": Console.WriteLine("[where] " + a[1] + " " + Where(a[1])); break;
			case "send": Send(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null); break;
			case "show": Show(a[1]); break;
			case "tree": Tree(a.Length > 1 ? Find(a[1]) : null); break;
			case "quit": return false;
			default: Console.WriteLine("[player] unknown command: " + a[0]); break;
		}
		// A command that made the game request quitting also ends the loop.
		return !Application.quitRequested;
	}

	/// <summary>
	/// An object by path: a root's name, then children ("GUI/constructor/build"), else first any object
	/// of that name; "name[i]" takes the i-th (from 0) of several of one name.
	/// </summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		Transform[] all = Engine.Roots().Select(r => r.transform).ToArray();
		// The first segment matches a root first. Failing that, it matches any object in any
		// hierarchy, inactive ones included.
		Transform t = Pick(all, parts[0]) ?? Pick(all.SelectMany(r => r.GetComponentsInChildren<Transform>(true)).ToArray(), parts[0]);
		for (int i = 1; i < parts.Length && t != null; i++)
			t = Pick(Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray(), parts[i]);
		return t?.gameObject;
	}

	static Transform Pick(Transform[] among, string part)
	{
		int index = 0, open = part.IndexOf('[');
		// The bracket must follow at least one character of name. For example, "buttons[2]" has
		// its '[' at 7, so Substring(8, 1) gives 2 and the name becomes "buttons".
		if (open > 0 && part.EndsWith("]"))
		{
			index = int.Parse(part.Substring(open + 1, part.Length - open - 2));
			part = part.Substring(0, open);
		}
		// An index past the last match gives null.
		return among.Where(t => t.name == part).Skip(index).FirstOrDefault();
	}

	public static void Frames(int n)
	{
		// Frames stops early once quit is requested.
		for (int i = 0; i < n && !Application.quitRequested; i++)
		{
			Engine.Frame();
			// Presses, releases, scroll, mouse delta and keys last a single frame. Position and
			// held buttons are not reset here.
			Input.mouseDown = new bool[3];
			Input.mouseUp = new bool[3];
			Input.mouseScrollDelta = Input.mouseDelta = Vector2.zero;
			Input.keysDown.Clear();
		}
	}

	static GameObject Needed(string path)
	{
		GameObject g = Find(path);
		if (g == null) Console.WriteLine("[player] nothing at " + path);
		return g;
	}

	static void Click(string path)
	{
		Button b = Needed(path)?.GetComponent<Button>();
		if (b == null) return;
		// Disabled or non-interactable buttons are reported and not invoked.
		if (!b.gameObject.activeInHierarchy || !b.interactable) { Console.WriteLine("[player] " + path + " is inactive"); return; }
		Console.WriteLine("[click] " + path);
		// A listener's exception is logged instead of thrown, so the command stream continues, and
		// one frame still runs.
		try { b.onClick.Invoke(); }
		catch (Exception e) { Debug.LogException(e); }
		Frames(1);
	}

	static void Type(string path, string text)
	{
		InputField f = Needed(path)?.GetComponent<InputField>();
		if (f == null) return;
		if (!f.gameObject.activeInHierarchy) { Console.WriteLine("[player] " + path + " is inactive"); return; }
		Console.WriteLine("[type] " + path + ": " + text);
		// The text is set directly, then the end-edit listeners run, as if typing had just
		// finished.
		f.text = text;
		try { f.onEndEdit.Invoke(); }
		catch (Exception e) { Debug.LogException(e); }
		Frames(1);
	}

	static void Touches(params Touch[] t)
	{
		// Touches exist for exactly one frame and are then cleared.
		Input.touches = t;
		Frames(1);
		Input.touches = new Touch[0];
	}

	static Touch Finger(int id, Vector2 at, Vector2 delta, TouchPhase phase) => new Touch { fingerId = id, position = at, deltaPosition = delta, phase = phase };

	static void Mouse(Vector2 at, bool down, bool held, bool up, Vector2 delta)
	{
		Input.mousePosition = at;
		Input.mouseDelta = delta;
		// Index 0 and 1 (left and right) act together; the middle button stays up.
		Input.mouseDown = new[] { down, down, false };
		Input.mouseHeld = new[] { held, held, false };
		Input.mouseUp = new[] { up, up, false };
		Frames(1);
	}

	static void Tap(float x, float y)
	{
		var at = new Vector2(x, y);
		// A tap takes two frames: press then release with the mouse, or Began then Ended with a
		// touch.
		if (Application.isEditor) { Mouse(at, true, true, false, Vector2.zero); Mouse(at, false, false, true, Vector2.zero); return; }
		Touches(Finger(0, at, Vector2.zero, TouchPhase.Began));
		Touches(Finger(0, at, Vector2.zero, TouchPhase.Ended));
	}

	/// <summary>One finger (with --editor, the left and right mouse buttons) from one point to another over S seconds.</summary>
	static void Drag(Vector2 from, Vector2 to, float seconds)
	{
		// For example, with a fixedDeltaTime of 0.02, a 0.1-second drag from (0,0) to (100,0)
		// moves in five steps of (20,0) and takes seven frames in total. Max keeps at least one
		// move for a zero duration.
		int n = Math.Max(1, (int)Math.Round(seconds / Time.fixedDeltaTime));
		Vector2 step = (to - from) * (1f / n);
		if (Application.isEditor) Mouse(from, true, true, false, Vector2.zero);
		else Touches(Finger(0, from, Vector2.zero, TouchPhase.Began));
		for (int i = 1; i <= n; i++)
		{
			Vector2 at = from + step * i;
			if (Application.isEditor) Mouse(at, false, true, false, step);
			else Touches(Finger(0, at, step, TouchPhase.Moved));
		}
		if (Application.isEditor) Mouse(to, false, false, true, Vector2.zero);
		else Touches(Finger(0, to, Vector2.zero, TouchPhase.Ended));
	}

	/// <summary>Two fingers spread by D pixels (closer when negative) over ten frames; with --editor a scroll of D/100.</summary>
	static void Pinch(float d)
	{
		// With --editor, only one frame of scroll is sent.
		if (Application.isEditor) { Input.mouseScrollDelta = new Vector2(0, d / 100); Frames(1); return; }
		var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
		for (int i = 0; i <= 10; i++)
		{
			// Each half-distance grows by d/20 per frame, so d = 200 takes the fingers from 200
			// apart to 400 apart over frames 0 to 10. The clamp keeps them at least 10 apart.
			float half = Math.Max(5, 100 + d * i / 20f);
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == 10 ? TouchPhase.Ended : TouchPhase.Moved;
			Touches(Finger(0, center - new Vector2(half, 0), Vector2.zero, phase), Finger(1, center + new Vector2(half, 0), Vector2.zero, phase));
		}
	}

	/// <summary>The screen point of an object: a UI element's from the canvas, a scene object's (its collider's centre) through the main camera.</summary>
	public static Vector2 ScreenPoint(GameObject g)
	{
		if (g.transform is RectTransform r) return r.screenPoint;
		Collider c = g.GetComponent<Collider>();
		// Camera.main is the camera object tagged "MainCamera".
		return Camera.main.WorldToScreenPoint(c != null ? c.bounds.center : g.transform.position);
	}

	static string Where(string path)
	{
		GameObject g = Needed(path);
		if (g == null) return "";
		Vector2 p = ScreenPoint(g);
		// For example, the output is "400 300", rounded and in the invariant culture.
		return p.x.ToString("F0", CultureInfo.InvariantCulture) + " " + p.y.ToString("F0", CultureInfo.InvariantCulture);
	}

	static void Send(string path, string message, string arg)
	{
		GameObject g = Needed(path);
		if (g == null) return;
		Console.WriteLine("[send] " + path + " " + message + (arg == null ? "" : " " + arg));
		// When no argument follows the message, null is sent.
		g.SendMessage(message, arg, SendMessageOptions.RequireReceiver);
	}

	static void Show(string path)
	{
		GameObject g = Needed(path);
		if (g == null) return;
		string s = "[show] " + path + " active=" + g.activeInHierarchy;
		Text text = g.GetComponent<Text>();
		// Newlines are escaped so each report stays on one output line.
		if (text != null) s += " text=\"" + text.text.Replace("\n", "\\n").Replace("\r", "") + "\" colour=" + text.color;
		InputField field = g.GetComponent<InputField>();
		if (field != null) s += " text=\"" + field.text + "\"";
		Image image = g.GetComponent<Image>();
		if (image != null) s += " sprite=" + (image.sprite == null ? "none" : image.sprite.name);
		Renderer renderer = g.GetComponent<Renderer>();
		if (renderer != null) s += " colour=" + renderer.material.color;
		LineRenderer line = g.GetComponent<LineRenderer>();
		if (line != null) s += " line=" + line.GetPosition(0) + "-" + line.GetPosition(1);
		Animator animator = g.GetComponent<Animator>();
		if (animator != null) s += " parameters={" + string.Join(",", animator.parameters.Select(p => p.Key + "=" + p.Value)) + "}";
		AudioSource audio = g.GetComponent<AudioSource>();
		if (audio != null) s += " volume=" + audio.volume.ToString("F2", CultureInfo.InvariantCulture) + " pitch=" + audio.pitch.ToString("F2", CultureInfo.InvariantCulture);
		Rigidbody body = g.GetComponent<Rigidbody>();
		if (body != null) s += " kinematic=" + body.isKinematic + " velocity=" + body.velocity;
		// UI elements report their screen point; other objects report world position and Euler
		// rotation.
		s += g.transform is RectTransform r ? " screen=" + r.screenPoint : " position=" + g.transform.position + " rotation=" + g.transform.eulerAngles;
		s += " components=" + string.Join(",", g.GetComponents<Component>().Select(c => c.GetType().Name));
		Console.WriteLine(s);
	}

	static void Tree(GameObject from)
	{
		foreach (GameObject r in from == null ? Engine.Roots() : new[] { from }) Tree(r.transform, 0);
	}

	static void Tree(Transform t, int depth)
	{
		// Each level indents two spaces, and "(inactive)" reflects the object's own flag, not its
		// parents'.
		Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
		for (int i = 0; i < t.childCount; i++) Tree(t.GetChild(i), depth + 1);
	}
}
