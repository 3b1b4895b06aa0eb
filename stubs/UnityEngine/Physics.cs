// Stand-in for the Unity engine (UnityEngine): colliders as world-space boxes, raycasts against them, trigger messages, layers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger;
		/// <summary>
		/// Always null in this stub, unlike Unity, which gives the Rigidbody the collider is
		/// attached to.
		/// </summary>
		public Rigidbody attachedRigidbody => null;
		// The world-space box that holds the collider.
		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
		internal bool Live => !destroyed && m_Enabled && go.activeInHierarchy;

		// The box LOCAL_EXTENTS around LOCAL_CENTER, carried to the world.
		internal Bounds WorldBox(Vector3 localCenter, Vector3 localExtents)
		{
			Bounds b = new Bounds(transform.TransformPoint(localCenter), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -localExtents.x : localExtents.x, (i & 2) == 0 ? -localExtents.y : localExtents.y, (i & 4) == 0 ? -localExtents.z : localExtents.z);
				b.Encapsulate(transform.TransformPoint(localCenter + corner));
			}
			return b;
		}

		internal static Vector3 CapsuleExtents(float radius, float height, int direction)
		{
			Vector3 e = new Vector3(radius, radius, radius);
			e[direction] = Math.Max(height * 0.5f, radius);
			return e;
		}
	}

	public class Rigidbody : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds => WorldBox(center, size * 0.5f);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), new Vector3(r, r, r) * 2f);
			}
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		public override Bounds bounds => WorldBox(center, CapsuleExtents(radius, height, direction));
	}

	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	// Never grounded; Move moves the transform as asked.
	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public float slopeLimit = 45f;
		public float stepOffset = 0.3f;
		public bool isGrounded => false;
		public Vector3 velocity { get; private set; }
		public override Bounds bounds => WorldBox(center, CapsuleExtents(radius, height, 1));
		public CollisionFlags Move(Vector3 motion)
		{
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			// Always None here, unlike Unity, whose Move collides, slides along what it meets and
			// reports the sides, top or bottom it touched.
			return CollisionFlags.None;
		}
		/// <summary>
		/// Moves by the full speed, y included, with no gravity, and returns false. Unity's
		/// SimpleMove ignores the y speed, adds gravity and returns whether the controller is
		/// grounded.
		/// </summary>
		public bool SimpleMove(Vector3 speed) { Move(speed * Time.deltaTime); return false; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public struct LayerMask
	{
		static readonly string[] names = new string[32];
		static LayerMask()
		{
			string[] table = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Ground", "Object", "Obstacle", "Obstacle2", "ShutOut", "MovePoint", "MovePointSwim" };
			Array.Copy(table, names, table.Length);
		}
		public int value { get; set; }
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int mask) => new LayerMask { value = mask };
		public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? names[layer] ?? "" : "";
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
			return mask;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out RaycastHit _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default;
			return hits.Length > 0;
		}

		// Ray against the world boxes of the live colliders in the mask, triggers too, nearest first; a ray that starts inside a box does not hit it.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits.ToArray();
			foreach (Component c in Engine.components)
			{
				if (!(c is Collider col) || !col.Live || (layerMask & (1 << col.gameObject.layer)) == 0) continue;
				Bounds b = col.bounds;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (dir[i] == 0f)
					{
						miss = origin[i] < b.min[i] || origin[i] > b.max[i];
						continue;
					}
					float t1 = (b.min[i] - origin[i]) / dir[i], t2 = (b.max[i] - origin[i]) / dir[i];
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Math.Min(exit, t2);
				}
				if (miss || axis < 0 || enter > exit || enter < 0f || enter > maxDistance) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = dir[axis] > 0 ? -1f : 1f;
				hits.Add(new RaycastHit { point = origin + dir * enter, normal = normal, distance = enter, collider = col });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();

		// Trigger messages for every pair of live colliders on different objects, one a trigger, one on a body that moves (under a
		// Rigidbody or a CharacterController), whose boxes overlap: two pieces of scenery send none, as in Unity.
		internal static void Step()
		{
			List<Collider> cols = new List<Collider>();
			List<Bounds> boxes = new List<Bounds>();
			List<bool> moving = new List<bool>();
			foreach (Component c in Engine.components)
				if (c is Collider col && col.Live)
				{
					cols.Add(col);
					boxes.Add(col.bounds);
					moving.Add(col.GetComponentInParent<CharacterController>() != null || col.GetComponentInParent<Rigidbody>() != null);
				}
			List<(Collider, Collider)> now = new List<(Collider, Collider)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider a = cols[i], b = cols[j];
					if ((a.isTrigger || b.isTrigger) && (moving[i] || moving[j]) && a.gameObject != b.gameObject && boxes[i].Intersects(boxes[j])) now.Add((a, b));
				}
			HashSet<(Collider, Collider)> before = new HashSet<(Collider, Collider)>(touching);
			foreach ((Collider a, Collider b) in now) Notify(a, b, before.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
			HashSet<(Collider, Collider)> after = new HashSet<(Collider, Collider)>(now);
			foreach ((Collider a, Collider b) in touching) if (!after.Contains((a, b)) && a.Live && b.Live) Notify(a, b, "OnTriggerExit");
			touching = now;
		}

		static void Notify(Collider a, Collider b, string message)
		{
			if (a.Live && b.Live) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			if (a.Live && b.Live) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
