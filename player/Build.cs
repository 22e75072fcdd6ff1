/*
 * Builds scene objects: Obj makes a plain object at a local position, and Ui makes one with a
 * RectTransform placed by anchored position; the other helpers add components to these. Button and
 * Field wire their events as persistent listeners, stored as target, method name and argument
 * rather than delegates, so Instantiate copies them with the object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helpers that make scene objects the way the editor would: objects, UI elements, and the
/// inspector wiring of buttons as persistent listeners.
/// </summary>
static class Build
{
	public static GameObject Obj(string name, Transform parent, Vector3 position, string tag = null)
	{
		var g = new GameObject(name);
		if (tag != null) g.tag = tag;
		// Parenting comes before the position, so the position is read as local to the parent;
		// with no parent it is a world position.
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = position;
		return g;
	}

	public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		// set runs on the new component before it is returned, so callers can fill its fields
		// inline, as Prefabs does for collider centers.
		set?.Invoke(c);
		return c;
	}

	public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, bool active = true, string tag = null)
	{
		var g = new GameObject(name, typeof(RectTransform));
		if (tag != null) g.tag = tag;
		if (parent != null) g.transform.SetParent(parent, false);
		((RectTransform)g.transform).anchoredPosition = new Vector2(x, y);
		// The object is parented and placed before it is hidden, as the palette's lock is.
		if (!active) g.SetActive(false);
		return g;
	}

	public static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
	{
		Text t = Ui(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A button whose onClick calls each (target, method, argument) in order, as wired in the inspector.</summary>
	public static Button Button(string name, Transform parent, float x, float y, params (UnityEngine.Object target, string method, object arg)[] calls)
	{
		GameObject g = Ui(name, parent, x, y);
		g.AddComponent<Image>();
		Button b = g.AddComponent<Button>();
		// Calls are stored in the order given, and UnityEvent.Invoke runs them in that order,
		// skipping any target that is not a live Behaviour.
		foreach (var (target, method, arg) in calls) b.onClick.AddPersistentListener(target, method, arg);
		return b;
	}

	public static InputField Field(string name, Transform parent, float x, float y, UnityEngine.Object target = null, string method = null)
	{
		InputField f = Ui(name, parent, x, y).AddComponent<InputField>();
		// The listener is added only when a target is given, and the method is then called with no
		// argument.
		if (target != null) f.onEndEdit.AddPersistentListener(target, method);
		return f;
	}

	public static Sprite Sprite(string name) => new Sprite { name = name };
	public static AudioClip Clip(string name) => new AudioClip { name = name };

	/// <summary>Joints: small trigger spheres, facing out.</summary>
	public static void Joints(Transform block, params (Vector3 pos, Vector3 euler)[] joints)
	{
		foreach (var (pos, euler) in joints)
		{
			GameObject j = Obj("joint", block, pos);
			j.transform.localEulerAngles = euler;
			// Each joint is a trigger of radius 0.15, so it detects overlaps without pushing other
			// bodies.
			Add<SphereCollider>(j, c => { c.radius = 0.15f; c.isTrigger = true; });
		}
	}
}
