// Stand-in for Unity's UI and scene management (not Unity): Text, Image, Button with persistent
// (scene-wired) and added listeners, InputField, ScrollRect; SceneManager building each scene with
// the builder that a program registered for its index.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>Persistent listeners (scene data) are copied by Instantiate and run first; added ones are not copied.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public object arg;
	}

	public class UnityEvent
	{
		public List<PersistentCall> persistent = new List<PersistentCall>();
		[NonSerialized] List<UnityAction> added = new List<UnityAction>();

		public void AddPersistentListener(Object target, string method, object arg = null) => persistent.Add(new PersistentCall { target = target, method = method, arg = arg });
		public void AddListener(UnityAction a) => added.Add(a);
		public void Invoke()
		{
			foreach (PersistentCall call in persistent.ToList())
			{
				if (!(call.target is Behaviour b) || !b) continue;
				var m = Engine.FindMethod(b.GetType(), call.method, call.arg);
				if (m == null) Debug.LogError("Missing listener " + b.GetType().Name + "." + call.method);
				else Engine.Invoke(b, m, call.arg);
			}
			foreach (UnityAction a in added.ToList()) a();
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		string shown = "";
		/// <summary>Given null, keeps "", as Unity's Text does.</summary>
		public string text { get => shown; set => shown = value ?? ""; }
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
		public void Select() => Console.WriteLine("[ui] selected " + name);
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent { }
		public string text = "";
		/// <summary>Raised when the user ends editing (the player's "type").</summary>
		public SubmitEvent onEndEdit = new SubmitEvent();
	}

	public class ScrollRect : Behaviour
	{
		public float horizontalNormalizedPosition, verticalNormalizedPosition;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public int buildIndex;
		public string name;
	}

	public static class SceneManager
	{
		static Dictionary<int, (string name, Action build)> builders = new Dictionary<int, (string, Action)>();
		static Scene active;
		static int? pending;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>The program registers how each scene of the build is made.</summary>
		public static void Register(int index, string name, Action build) => builders[index] = (name, build);

		internal static void Reset()
		{
			sceneLoaded = null;
			pending = null;
			active = default(Scene);
		}

		public static Scene GetActiveScene() => active;

		/// <summary>Takes effect at the end of the frame, as in Unity.</summary>
		public static void LoadScene(int index) => pending = index;
		public static void LoadScene(string name) => pending = builders.First(b => b.Value.name == name).Key;

		/// <summary>Loads at once: the player's first scene.</summary>
		public static void LoadNow(int index)
		{
			pending = index;
			LoadPending();
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			int index = pending.Value;
			pending = null;
			foreach (GameObject g in Engine.Live().Where(o => o.transform.parent == null && !o.keep)) Engine.DestroyNow(g);
			Engine.coroutines.RemoveAll(c => c.owner.destroyed);
			active = new Scene { buildIndex = index, name = builders[index].name };
			var before = new HashSet<GameObject>(Engine.objects);
			Engine.building = true;
			try { builders[index].build(); }
			finally { Engine.building = false; }
			Console.WriteLine("[scene] loaded " + index + " " + active.name);
			foreach (GameObject g in Engine.Live().Where(o => !before.Contains(o) && o.transform.parent == null)) Engine.Wake(g);
			foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
			{
				try { handler(active, LoadSceneMode.Single); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
