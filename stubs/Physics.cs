// Stand-in for the Unity engine's physics and camera (not Unity): sphere and box colliders that
// answer Raycast and OverlapSphere from the transforms, bodies and joints that keep their fields
// (no simulation), and a pinhole camera on a fixed screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) => origin + direction * d;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public Transform transform => collider?.transform;
	}

	public struct Bounds
	{
		public Vector3 center;
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
		internal abstract bool Cast(Ray ray, out float distance, out Vector3 normal);
		internal abstract Vector3 Closest(Vector3 p);
		internal abstract Vector3 center_ { get; }
		public Bounds bounds => new Bounds { center = center_ };
		internal float Scale { get { Vector3 s = transform.lossyScale; return Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 center_ => transform.TransformPoint(center);
		internal float R => radius * Scale;

		internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 oc = ray.origin - center_;
			float b = Vector3.Dot(oc, ray.direction), c = Vector3.Dot(oc, oc) - R * R, h = b * b - c;
			distance = 0; normal = Vector3.zero;
			if (h < 0) return false;
			float sq = (float)Math.Sqrt(h);
			// When the origin is inside the sphere, the far root is taken, so the ray hits the
			// surface where it leaves. Unity's Raycast does not report a collider whose inside
			// holds the origin.
			distance = -b - sq < 0 ? -b + sq : -b - sq;
			if (distance < 0) return false;
			normal = (ray.GetPoint(distance) - center_).normalized;
			return true;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Vector3 d = p - center_;
			return d.magnitude <= R ? p : center_ + d.normalized * R;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 center_ => transform.TransformPoint(center);
		Vector3 Half => Vector3.Scale(size, transform.lossyScale) * 0.5f;

		internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - center_), d = inv * ray.direction, h = Half;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, hs = { h.x, h.y, h.z };
			distance = 0; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1e-8f) { if (Math.Abs(os[i]) > hs[i]) return false; continue; }
				float t1 = (-hs[i] - os[i]) / ds[i], t2 = (hs[i] - os[i]) / ds[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
			}
			if (tmin > tmax || tmax < 0) return false;
			// An origin inside the box likewise gives tmax, a hit where the ray leaves the box,
			// which Unity would not report.
			distance = tmin >= 0 ? tmin : tmax;
			Vector3 n = axis == 0 ? Vector3.right : axis == 1 ? Vector3.up : Vector3.forward;
			if (ds[axis] > 0) n = -n;
			normal = transform.rotation * n;
			return true;
		}

		internal override Vector3 Closest(Vector3 p)
		{
			Quaternion rot = transform.rotation;
			Vector3 l = Quaternion.Inverse(rot) * (p - center_), h = Half;
			l = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return center_ + rot * l;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity, centerOfMass;
		public float maxAngularVelocity = 7;
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
		/// <summary>As on a body of unit mass.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			// With no mass, Force acts as Acceleration and Impulse acts as VelocityChange, whereas
			// Unity divides the first and third by the body's mass.
			velocity += force * (mode == ForceMode.Force || mode == ForceMode.Acceleration ? Time.fixedDeltaTime : 1);
		}
	}

	public class Joint : Component
	{
		public Vector3 connectedAnchor;
	}
	public class HingeJoint : Joint { }
	public class ConfigurableJoint : Joint { }

	public static class Physics
	{
		internal static List<Collider> Active() => Engine.Live().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.GetComponents<Collider>()).ToList();

		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
		{
			hit = default(RaycastHit);
			var ray = new Ray(origin, direction);
			if (ray.direction == Vector3.zero) return false;
			float best = maxDistance;
			foreach (Collider c in Active())
				if (c.Cast(ray, out float d, out Vector3 n) && d <= best)
				{
					best = d;
					hit = new RaycastHit { collider = c, point = ray.GetPoint(d), normal = n };
				}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) =>
			Active().Where(c => Vector3.Distance(c.Closest(position), position) <= radius).ToArray();

		internal static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider s) return Vector3.Distance(b.Closest(s.center_), s.center_) <= s.R;
			if (b is SphereCollider t) return Vector3.Distance(a.Closest(t.center_), t.center_) <= t.R;
			return Vector3.Distance(a.Closest(b.center_), b.center_) < 1e-3f || Vector3.Distance(b.Closest(a.center_), a.center_) < 1e-3f;
		}
	}

	public static class Screen
	{
		public static int width = 800, height = 600;
	}

	/// <summary>A pinhole camera with a vertical field of view; screen (0,0) is bottom left.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
		float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360);
		Vector3 Local(Vector3 sp) => new Vector3((sp.x - Screen.width / 2f) / (Screen.height / 2f) * Tan, (sp.y - Screen.height / 2f) / (Screen.height / 2f) * Tan, 1);

		public Ray ScreenPointToRay(Vector3 sp) => new Ray(transform.position, transform.rotation * Local(sp));
		public Vector3 ScreenToWorldPoint(Vector3 sp) => transform.position + transform.rotation * (Local(sp) * sp.z);
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float k = Screen.height / 2f / (l.z * Tan);
			return new Vector3(Screen.width / 2f + l.x * k, Screen.height / 2f + l.y * k, l.z);
		}
	}
}
