// Stand-in for the Unity engine's physics queries (UnityEngine): colliders as axis-aligned boxes and Physics.Raycast against them.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;

		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		// Nearest enabled collider of an active object, on the mask's layers, whose bounds the ray meets within distance.
		// A ray that starts inside a collider hits it at distance 0.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool lHit = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider)))
			{
				float d;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0)
					continue;
				if (c.bounds.IntersectRay(ray, out d) && d <= distance && (!lHit || d < hitInfo.distance))
				{
					hitInfo.collider = c;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
					lHit = true;
				}
			}
			return lHit;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		// Trigger messages, once a frame: a trigger collider and another enabled collider whose boxes overlap
		// in x and y (the game is 2D), one of them on an object with a Rigidbody, get OnTriggerEnter when they
		// start to, OnTriggerExit when they stop.
		static List<Collider[]> sTouching = new List<Collider[]>();

		internal static void Step()
		{
			Collider[] all = (Collider[])Object.FindObjectsOfType(typeof(Collider));
			List<Collider[]> touching = new List<Collider[]>();
			for (int i = 0; i < all.Length; ++i)
				for (int j = 0; j < all.Length; ++j)
				{
					Collider t = all[i], o = all[j];
					if (t.isTrigger && t.enabled && o.enabled && t.gameObject != o.gameObject && !(o.isTrigger && j < i)
						&& (t.GetComponent<Rigidbody>() != null || o.GetComponent<Rigidbody>() != null) && Overlap(t.bounds, o.bounds))
						touching.Add(new Collider[] { t, o });
				}
			foreach (Collider[] pair in touching)
				if (!sTouching.Exists(p => p[0] == pair[0] && p[1] == pair[1]))
					Send(pair, "OnTriggerEnter");
			foreach (Collider[] pair in sTouching)
				if (pair[0] && pair[1] && !touching.Exists(p => p[0] == pair[0] && p[1] == pair[1]))
					Send(pair, "OnTriggerExit");
			sTouching = touching;
		}

		internal static void Reset() { sTouching.Clear(); }

		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
		}

		static void Send(Collider[] pair, string message)
		{
			pair[0].gameObject.SendMessage(message, pair[1], SendMessageOptions.DontRequireReceiver);
			pair[1].gameObject.SendMessage(message, pair[0], SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The local box (center, size) placed by the transform's position and scale.
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				Vector3 p = transform.position;
				return new Bounds(new Vector3(p.x + center.x * s.x, p.y + center.y * s.y, p.z + center.z * s.z),
					new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
			}
		}
	}

	// Only compared by type by the scripts.
	public class SphereCollider : Collider { }

	// Scene content only: what makes a collider sense triggers.
	public class Rigidbody : Component { }
}
