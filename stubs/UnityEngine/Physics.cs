// Stand-in for Unity's physics and navigation (UnityEngine): rays hit the box/sphere colliders that exist (rotation ignored); trigger
// contacts by overlapping boxes; agents walk straight.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 direction { get => dir; set => dir = value.normalized; }
		public Vector3 GetPoint(float distance) => origin + dir * distance;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public int value;
		public static implicit operator int(LayerMask m) => m.value;
		public static implicit operator LayerMask(int v) => new LayerMask { value = v };
		// The project's user layers are unknown: each new name gets the next free layer from 8 on.
		public static int NameToLayer(string name)
		{
			if (string.IsNullOrEmpty(name)) return -1;
			int i = names.IndexOf(name);
			// Unity instead gives -1 for a name the project does not define, so here -1 comes back
			// only for a null or empty name or once all 32 layers are taken.
			if (i < 0) { if (names.Count >= 32) return -1; names.Add(name); i = names.Count - 1; }
			return i;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
		internal virtual bool Overlaps(Vector3 p, float r) => false;
		// The world box it fills (centre, half size; rotation ignored): what a contact compares.
		internal virtual Vector3 Box(out Vector3 half) { half = Vector3.zero; return transform.position; }
		// A sphere that reaches the box overlaps it.
		internal bool BoxOverlaps(Vector3 p, float r)
		{
			var c = Box(out var h);
			var q = new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
			return (q - p).sqrMagnitude <= r * r;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override bool Hit(Ray ray, out float distance)
		{
			var c = transform.TransformPoint(center); var h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = c[i] - Math.Abs(h[i]), hi = c[i] + Math.Abs(h[i]);
				if (Math.Abs(d) < 1e-8f) { if (o < lo || o > hi) { distance = 0; return false; } continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			// A ray that starts inside the box counts as a hit at distance 0 here, unlike Unity,
			// whose raycasts do not detect a collider the ray starts inside.
			distance = Math.Max(tmin, 0);
			return tmax >= tmin && tmax >= 0;
		}
		internal override bool Overlaps(Vector3 p, float r) => BoxOverlaps(p, r);
		internal override Vector3 Box(out Vector3 half) { half = Vector3.Scale(size, transform.lossyScale) * 0.5f; half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z)); return transform.TransformPoint(center); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
		internal override bool Hit(Ray ray, out float distance)
		{
			var c = transform.TransformPoint(center); var r = WorldRadius;
			var oc = ray.origin - c; float b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			distance = 0;
			if (disc < 0) return false;
			float s = (float)Math.Sqrt(disc), t = -b - s;
			if (t < 0) t = -b + s;
			if (t < 0) return false;
			// An origin inside the sphere (q <= 0) likewise gives a hit at distance 0, where Unity
			// reports no hit for that collider.
			distance = q <= 0 ? 0 : t;
			return true;
		}
		internal override bool Overlaps(Vector3 p, float r) { var wr = WorldRadius + r; return (transform.TransformPoint(center) - p).sqrMagnitude <= wr * wr; }
		internal override Vector3 Box(out Vector3 half) { half = Vector3.one * WorldRadius; return transform.TransformPoint(center); }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2f;
		public Vector3 center;
		internal override Vector3 Box(out Vector3 half) { half = new Vector3(radius, Math.Max(radius, height * 0.5f), radius); return transform.TransformPoint(center); }
		// Its capsule taken as its box.
		internal override bool Overlaps(Vector3 p, float r) => BoxOverlaps(p, r);
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static IEnumerable<Collider> Live(int mask) => Object.FindObjectsOfType<Collider>().Where(c => c.enabled && (mask & 1 << c.gameObject.layer) != 0);
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Raycast(ray.origin, ray.direction, out hit, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) => Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) => Raycast(origin, direction, out hit, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			var ray = new Ray(origin, direction);
			hit = default;
			bool any = false;
			foreach (var c in Live(layerMask))
				if (c.Hit(ray, out var d) && d <= maxDistance && (!any || d < hit.distance))
				{
					any = true;
					hit = new RaycastHit { collider = c, distance = d, point = ray.GetPoint(d) };
				}
			return any;
		}
		public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, -1);
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => Live(layerMask).Where(c => c.Overlaps(position, radius)).ToArray();

		// The frame's contacts: two live colliders of different objects whose boxes overlap, one a trigger or one moving (a
		// CharacterController or NavMeshAgent on it), send OnTriggerEnter(other) to each side's scripts the first frame; again only once they parted.
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static void Contacts()
		{
			var live = Live(-1).ToList();
			var takes = live.Select(c => c.isTrigger || c.gameObject.components.Any(m => m is CharacterController || m is NavMeshAgent)).ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!(takes[i] || takes[j]) || a.gameObject == b.gameObject) continue;
					if (a.GetHashCode() > b.GetHashCode()) (a, b) = (b, a);
					Vector3 ca = a.Box(out var ha), cb = b.Box(out var hb);
					if (Math.Abs(ca.x - cb.x) > ha.x + hb.x || Math.Abs(ca.y - cb.y) > ha.y + hb.y || Math.Abs(ca.z - cb.z) > ha.z + hb.z) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			touching = now;
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

	// Walks its transform straight to the destination at its speed, facing the way it goes, baseOffset above it; no navigation mesh.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, angularSpeed = 120f, stoppingDistance, radius = 0.5f, baseOffset;
		public int avoidancePriority = 50;
		public bool updateRotation = true;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public Vector3 velocity;
		bool pathSet, stopped;
		Vector3 target;
		public Vector3 destination { get => pathSet ? target : transform.position; set { target = value; pathSet = true; } }
		/// <summary>
		/// This always succeeds and sets the path at once, whereas in Unity it returns false when
		/// the agent is not on a navigation mesh.
		/// </summary>
		public bool SetDestination(Vector3 target) { destination = target; return true; }
		public bool hasPath => pathSet;
		public bool isStopped { get => stopped; set => stopped = value; }
		public void Stop() { stopped = true; velocity = Vector3.zero; }
		public void Stop(bool stopUpdates) => Stop();
		public void Resume() { stopped = false; }
		public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0f;
		public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

		// The transform stands baseOffset above the agent's place on the mesh (lift: the offset it stands at now).
		float lift;

		// Off the navigation mesh: the path and a Stop() are dropped (enabled again, the agent starts afresh); an object put
		// away stands on the mesh where it is put again.
		void OnDisable() { pathSet = false; stopped = false; velocity = Vector3.zero; if (!gameObject.activeInHierarchy) lift = 0f; }

		void Update()
		{
			if (lift != baseOffset) { transform.position += Vector3.up * (baseOffset - lift); lift = baseOffset; }
			if (!pathSet || stopped) return;
			var pos = transform.position; var goal = target + Vector3.up * lift; var to = goal - pos;
			if (to.magnitude <= stoppingDistance) { velocity = Vector3.zero; return; }
			var next = Vector3.MoveTowards(pos, goal, speed * Time.deltaTime);
			velocity = Time.deltaTime > 0 ? (next - pos) / Time.deltaTime : Vector3.zero;
			transform.position = next;
			var flat = new Vector3(to.x, 0, to.z);
			// The rotation snaps to face the move within one frame, so angularSpeed is never used,
			// whereas Unity's agent turns at most angularSpeed degrees per second.
			if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
}
