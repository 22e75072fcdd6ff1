// Stand-in for the Unity engine's object model (not Unity): objects that compare equal to null
// once destroyed, GameObjects with components, the script messages (Awake, OnEnable, Start,
// Update, OnDisable), SendMessage/BroadcastMessage, coroutines and the frame loop on a fixed clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	/// <summary>
	/// Only Self is defined here; Unity's Space also has World.
	/// </summary>
	public enum Space { Self }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		public virtual string name { get; set; }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
		public static bool operator ==(Object a, Object b)
		{
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && !Alive(this);
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Gives just the name; Unity's Object.ToString adds the type in parentheses after it.
		/// </summary>
		public override string ToString() => name;

		/// <summary>Deferred to the end of the frame, as in Unity.</summary>
		public static void Destroy(Object o)
		{
			if (Alive(o)) Engine.destroyQueue.Add(o);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

		public static void DontDestroyOnLoad(Object o)
		{
			GameObject g = o as GameObject ?? (o as Component)?.gameObject;
			// A child object here marks its whole root as kept; Unity accepts only root objects,
			// or components on them, and warns for others without keeping them.
			if (g != null) g.transform.root.gameObject.keep = true;
		}
	}

	public class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool keep, asset;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			Attach(transform);
			asset = Engine.buildingAssets;
			if (!asset) Engine.objects.Add(this);
			foreach (Type t in types)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool InScene => !asset && !destroyed;

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!InScene || Engine.building) return;
			if (!was && activeInHierarchy) Engine.Wake(this);
			else if (was && !activeInHierarchy) Engine.Sleep(this);
		}

		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (InScene && !Engine.building && activeInHierarchy && c is Behaviour b) Engine.WakeBehaviour(b);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, found, includeInactive, true);
			return found.ToArray();
		}
		static void Collect<T>(GameObject g, List<T> found, bool inactive, bool first)
		{
			if (!inactive && (first ? !g.activeInHierarchy : !g.activeSelf)) return;
			found.AddRange(g.GetComponents<T>());
			foreach (Transform c in g.transform.children.ToArray()) Collect(c.gameObject, found, inactive, false);
		}
		public T GetComponentInParent<T>()
		{
			// Inactive ancestors are searched too, unlike Unity's GetComponentInParent, which by
			// default skips inactive objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string method, SendMessageOptions options) => SendMessage(method, null, options);
		public void SendMessage(string method, object value) => SendMessage(method, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			if (!Engine.Deliver(this, method, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}

		public void BroadcastMessage(string method, SendMessageOptions options) => BroadcastMessage(method, null, options);
		public void BroadcastMessage(string method, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			bool any = false;
			foreach (GameObject g in Engine.Subtree(this).ToList())
				if (g.activeInHierarchy) any |= Engine.Deliver(g, method, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + method + " has no receiver!");
		}

		/// <summary>Active scene objects only.</summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		/// <summary>
		/// Any tag string is accepted, and a tag that is not defined simply finds nothing; Unity
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] GameObject owner;
		public GameObject gameObject { get => owner; internal set => owner = value; }
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public string tag => owner.tag;
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string method, SendMessageOptions options) => owner.SendMessage(method, options);
		public void SendMessage(string method, object value, SendMessageOptions options) => owner.SendMessage(method, value, options);
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken, started;
		public bool enabled = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class Coroutine
	{
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal double wakeAt;
		internal int frame;
		internal bool endOfFrame, done;
		internal Coroutine waitFor;
	}

	public class YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForEndOfFrame : YieldInstruction { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, null);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			Engine.Step(co);
			return co;
		}
		public static void print(object message) => Debug.Log(message);
	}

	/// <summary>The frame loop, the scene list and the message rules.</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building, buildingAssets;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>Forgets every object and service state: a new run in the same process.</summary>
		public static void Reset()
		{
			objects.Clear(); destroyQueue.Clear(); coroutines.Clear(); touching.Clear();
			Time.clock = 0; Time.timeScale = 1; Time.captureFramerate = 50; Time.frameCount = 0;
			Input.Clear();
			SceneManager.Reset();
			PlayerPrefs.Reload();
			Debug.seen.Clear();
			Services.Reset();
		}

		/// <summary>Objects built between these calls are prefabs: not in the scene, never woken.</summary>
		public static void BeginAssets() => buildingAssets = true;
		public static void EndAssets() => buildingAssets = false;

		internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.destroyed).ToList();
		/// <summary>The scene's root objects, inactive ones too (what the editor's hierarchy shows).</summary>
		public static GameObject[] Roots() => Live().Where(o => o.transform.parent == null).ToArray();

		internal static IEnumerable<GameObject> Subtree(GameObject g)
		{
			yield return g;
			foreach (Transform c in g.transform.children.ToList())
				foreach (GameObject d in Subtree(c.gameObject)) yield return d;
		}

		internal static MethodInfo FindMethod(Type t, string name, object value)
		{
			var all = new List<MethodInfo>();
			for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				all.AddRange(k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
			if (all.Count == 0) return null;
			MethodInfo exact = all.FirstOrDefault(m => m.GetParameters().Length == 1 && value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			if (exact != null) return exact;
			// A string argument may be parsed here into an enum or primitive parameter; Unity's
			// SendMessage does no such parsing.
			MethodInfo convertible = all.FirstOrDefault(m => m.GetParameters().Length == 1 && value is string s && Convert(s, m.GetParameters()[0].ParameterType, out _));
			if (convertible != null) return convertible;
			return all.FirstOrDefault(m => m.GetParameters().Length == 0) ?? all.FirstOrDefault(m => value == null);
		}

		static bool Convert(string s, Type t, out object result)
		{
			result = null;
			try
			{
				if (t.IsEnum) result = Enum.Parse(t, s, true);
				else if (t.IsPrimitive) result = System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
				return result != null;
			}
			catch (Exception) { return false; }
		}

		internal static object Invoke(Behaviour b, MethodInfo m, object value)
		{
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type p = m.GetParameters()[0].ParameterType;
				object arg = value;
				if (value is string s && !p.IsInstanceOfType(s)) Convert(s, p, out arg);
				if (arg == null && p.IsValueType) arg = Activator.CreateInstance(p);
				args = new[] { arg };
			}
			try
			{
				return m.Invoke(b, args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>Calls the method on every script of the object; an IEnumerator result runs as a coroutine.</summary>
		internal static bool Deliver(GameObject g, string method, object value)
		{
			bool found = false;
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList())
			{
				MethodInfo m = FindMethod(b.GetType(), method, value);
				if (m == null) continue;
				found = true;
				try
				{
					object r = Invoke(b, m, value);
					if (r is IEnumerator e) b.StartCoroutine(e);
				}
				catch (Exception e) { Debug.LogException(e); }
			}
			return found;
		}

		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>A script message without an argument (Awake, Update...); the lookup is kept per type, as it runs every frame.</summary>
		internal static void Call(Behaviour b, string method)
		{
			if (!messages.TryGetValue((b.GetType(), method), out MethodInfo m))
			{
				m = FindMethod(b.GetType(), method, null);
				messages[(b.GetType(), method)] = m = m != null && m.GetParameters().Length == 0 ? m : null;
			}
			if (m == null) return;
			try
			{
				object r = Invoke(b, m, null);
				if (r is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void WakeBehaviour(Behaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		/// <summary>Awake (the first time) and OnEnable for every newly active object under g.</summary>
		internal static void Wake(GameObject g)
		{
			if (!g.activeSelf || g.destroyed) return;
			foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
				if (g.activeInHierarchy) WakeBehaviour(b);
			foreach (Transform c in g.transform.children.ToList()) Wake(c.gameObject);
		}

		/// <summary>OnDisable for every script under g that was active; g itself may already be turned off by SetActive.</summary>
		internal static void Sleep(GameObject g, bool top = true)
		{
			if (!top && !g.activeSelf) return;
			foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
			{
				if (b.awoken && b.enabled) Call(b, "OnDisable");
				foreach (Coroutine c in coroutines.Where(c => c.owner == b)) c.done = true;
			}
			foreach (Transform c in g.transform.children.ToList()) Sleep(c.gameObject, false);
		}

		/// <summary>Runs a coroutine until its next wait.</summary>
		internal static void Step(Coroutine co)
		{
			co.endOfFrame = false;
			co.wakeAt = 0;
			co.waitFor = null;
			co.frame = Time.frameCount;
			while (co.stack.Count > 0)
			{
				if (co.done || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
				IEnumerator top = co.stack.Peek();
				try
				{
					if (!top.MoveNext()) { co.stack.Pop(); continue; }
				}
				catch (Exception e) { Debug.LogException(e); co.done = true; return; }
				object y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				if (y is WaitForSeconds w) co.wakeAt = Time.clock + w.seconds;
				else if (y is WaitForEndOfFrame) co.endOfFrame = true;
				else if (y is Coroutine other) co.waitFor = other;
				return;
			}
			co.done = true;
		}

		static IEnumerable<Behaviour> Running() => Live().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<Behaviour>()).Where(b => b.enabled && b.awoken && !b.destroyed).ToList();

		/// <summary>One frame: Start, triggers (physics runs before Update, as in Unity), Update, coroutines, end-of-frame coroutines, destroys, scene loads.</summary>
		public static void Frame()
		{
			// This frame loop never calls FixedUpdate or LateUpdate, unlike Unity.
			Time.frameCount++;
			Time.clock += Time.deltaTime;
			foreach (Behaviour b in Running())
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Call(b, "Start"); }
			Triggers();
			foreach (Behaviour b in Running())
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update");
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && !co.endOfFrame && co.frame < Time.frameCount && (co.waitFor == null ? co.wakeAt <= Time.clock + 1e-4 : co.waitFor.done)) Step(co);
			foreach (Coroutine co in coroutines.ToList())
				if (!co.done && co.endOfFrame) Step(co);
			coroutines.RemoveAll(c => c.done);
			DestroyQueued();
			SceneManager.LoadPending();
		}

		static void Triggers()
		{
			List<Collider> all = Physics.Active();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb) continue;
					if (!Physics.Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					// Only OnTriggerEnter is sent; Unity also sends OnTriggerStay, OnTriggerExit
					// and the collision messages, which this stub never raises.
					Deliver(a.gameObject, "OnTriggerEnter", b);
					Deliver(b.gameObject, "OnTriggerEnter", a);
				}
			touching = now;
		}

		static void DestroyQueued()
		{
			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject g)
			{
				if (g.activeInHierarchy && g.InScene) Sleep(g);
				foreach (GameObject d in Subtree(g).ToList())
				{
					// OnDestroy goes to every script here, even one that was never awoken; Unity
					// calls it only on objects that were active before.
					foreach (Component c in d.components) { c.destroyed = true; if (c is Behaviour b) Call(b, "OnDestroy"); }
					d.destroyed = true;
				}
				g.transform.SetParent(null, false);
				objects.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				if (c is Behaviour b && b.awoken && b.enabled && c.gameObject.activeInHierarchy) Call(b, "OnDisable");
				// A component destroyed on its own gets no OnDestroy here, unlike Unity.
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else o.destroyed = true;
		}

		// ---- Instantiate: the hierarchy with every serialized field, references inside it pointed at the copies.

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a component is returned as it is, not
			// copied, whereas Unity's Instantiate clones such objects.
			if (src == null) return original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			bool wasBuilding = buildingAssets;
			buildingAssets = false;
			GameObject copy = CopyTree(src, null, map);
			buildingAssets = wasBuilding;
			foreach (var pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			foreach (var pair in map.ToList())
				if (pair.Key is Transform t) ((Transform)pair.Value).CopyPose(t);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			if (!building && copy.activeInHierarchy) Wake(copy);
			return original is Component oc ? (Object)map[oc] : copy;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			g.tag = src.tag;
			if (!src.activeSelf) g.SetActive(false);
			map[src] = g;
			map[src.transform] = g.transform;
			if (parent != null) g.transform.SetParent(parent, false);
			foreach (Component c in src.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.children) CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (Type k = t; k != null && k != typeof(Object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					bool engine = k.Assembly == typeof(Object).Assembly;
					if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
				}
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType && !v.GetType().IsGenericType) return v;
			if (v is Object) return map.TryGetValue(v, out object m) ? m : v;
			// A plain object reached twice is copied once and shared in the clone, and a null
			// field stays null; Unity's serializer gives each field its own copy and fills a null
			// serializable field with a new instance.
			if (map.TryGetValue(v, out object done)) return done;
			Type t = v.GetType();
			if (v is Array a)
			{
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				map[v] = n;
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
				return n;
			}
			if (v is IList list && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				map[v] = n;
				foreach (object item in list) n.Add(CopyValue(item, map));
				return n;
			}
			if (t.IsSerializable || t.Assembly == typeof(Object).Assembly)
			{
				object n = Activator.CreateInstance(t, true);
				map[v] = n;
				CopyFields(v, n, map);
				return n;
			}
			return v;
		}
	}
}
