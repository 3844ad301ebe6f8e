// Stand-in for UnityEngine's Physics, RaycastHit and Collision (Unity is not on this machine): plain physics.
// Rays hit the colliders' world boxes (spheres as spheres), nearest first. Each fixed step Simulate() integrates the
// rigidbodies (no collision response) and sends OnTriggerEnter/Stay/Exit and OnCollisionEnter from the overlaps of the world boxes.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct RaycastHit
	{
		Collider m_collider;
		Vector3 m_point;
		Vector3 m_normal;
		float m_distance;

		internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
		{
			m_collider = collider;
			m_point = point;
			m_normal = normal;
			m_distance = distance;
		}

		public Collider collider { get { return m_collider; } }
		public Vector3 point { get { return m_point; } set { m_point = value; } }
		public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
		public float distance { get { return m_distance; } set { m_distance = value; } }
	}

	// What a collider's object is told in OnCollisionEnter: the other side.
	public class Collision
	{
		Collider m_collider;
		Rigidbody m_rigidbody;
		Vector3 m_relativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity)
		{
			m_collider = other;
			m_rigidbody = other.attachedRigidbody;
			m_relativeVelocity = relativeVelocity;
		}

		public Collider collider { get { return m_collider; } }
		public GameObject gameObject { get { return m_rigidbody != null ? m_rigidbody.gameObject : m_collider.gameObject; } }
	}

	public class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		// Boxes must overlap by more than this to touch, so boxes side by side on the grid do not.
		const float kTouchEpsilon = 1e-4f;

		static Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity
		{
			get { return s_gravity; }
			set { s_gravity = value; }
		}

		// ---------------------------------------------------------------- queries

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit hitInfo;
			return Cast(origin, direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, maxDistance, layerMask, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			Vector3 delta = end - start;
			return Cast(start, delta, delta.magnitude, layerMask, out hitInfo);
		}

		// The nearest hit among enabled colliders on active objects whose layer is in the mask (triggers too).
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length <= 0f || maxDistance <= 0f) {
				return false;
			}
			direction = direction / length;
			bool found = false;
			foreach (Collider collider in Host.All<Collider>()) {
				if ((layerMask & (1 << collider.gameObject.layer)) == 0 || !collider.IsLive) {
					continue;
				}
				RaycastHit hit;
				if (collider.RaycastShape(origin, direction, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance)) {
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		// ---------------------------------------------------------------- simulation

		class Contact
		{
			public Collider a, b;
			public Rigidbody ra, rb;
			public bool trigger;
		}

		struct PairKey
		{
			public Collider a, b;
		}

		class PairKeyComparer : IEqualityComparer<PairKey>
		{
			public bool Equals(PairKey x, PairKey y)
			{
				return ReferenceEquals(x.a, y.a) && ReferenceEquals(x.b, y.b);
			}

			public int GetHashCode(PairKey k)
			{
				return RuntimeHelpers.GetHashCode(k.a) * 31 + RuntimeHelpers.GetHashCode(k.b);
			}
		}

		static readonly PairKeyComparer s_comparer = new PairKeyComparer();
		static Dictionary<PairKey, Contact> s_contacts = new Dictionary<PairKey, Contact>(s_comparer);

		// Called by the engine core once per fixed step, after FixedUpdate.
		internal static void Simulate()
		{
			float dt = Time.fixedDeltaTime;
			foreach (Rigidbody body in new List<Rigidbody>(Host.All<Rigidbody>())) {
				if (body != null && body.gameObject.activeInHierarchy) {
					body.Integrate(dt);
				}
			}

			// The physics scene: enabled colliders on active objects, their bodies and world boxes.
			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Vector3> mins = new List<Vector3>();
			List<Vector3> maxs = new List<Vector3>();
			foreach (Collider collider in Host.All<Collider>()) {
				if (!collider.IsLive) {
					continue;
				}
				Vector3 min, max;
				collider.GetWorldBox(out min, out max);
				colliders.Add(collider);
				bodies.Add(collider.attachedRigidbody);
				mins.Add(min);
				maxs.Add(max);
			}

			// Overlapping pairs where at least one side has a Rigidbody, not on the same body or object.
			Dictionary<PairKey, Contact> current = new Dictionary<PairKey, Contact>(s_comparer);
			for (int i = 0; i < colliders.Count; i++) {
				if (bodies[i] == null) {
					continue;
				}
				for (int j = 0; j < colliders.Count; j++) {
					if (j == i || (bodies[j] != null && j < i) || ReferenceEquals(bodies[i], bodies[j])
						|| ReferenceEquals(colliders[i].gameObject, colliders[j].gameObject)
						|| !Overlap(mins[i], maxs[i], mins[j], maxs[j])) {
						continue;
					}
					Collider a = colliders[i], b = colliders[j];
					if (a.GetInstanceID() > b.GetInstanceID()) {
						Collider tmp = a; a = b; b = tmp;
					}
					PairKey key = new PairKey { a = a, b = b };
					current[key] = new Contact { a = a, b = b, ra = a.attachedRigidbody, rb = b.attachedRigidbody, trigger = a.isTrigger || b.isTrigger };
				}
			}

			Dictionary<PairKey, Contact> previous = s_contacts;
			s_contacts = current;
			foreach (KeyValuePair<PairKey, Contact> pair in previous) {
				Contact now;
				if (pair.Value.trigger && (!current.TryGetValue(pair.Key, out now) || !now.trigger)) {
					SendBoth("OnTriggerExit", pair.Value);
				}
			}
			foreach (KeyValuePair<PairKey, Contact> pair in current) {
				Contact contact = pair.Value, before;
				// A side that gained a Rigidbody is a new actor: the pair enters again
				bool kept = previous.TryGetValue(pair.Key, out before) && before.trigger == contact.trigger
					&& (before.ra != null || contact.ra == null) && (before.rb != null || contact.rb == null);
				if (contact.trigger) {
					SendBoth(kept ? "OnTriggerStay" : "OnTriggerEnter", contact);
				}
				else if (!kept) {
					Vector3 va = Velocity(contact.a), vb = Velocity(contact.b);
					Send(contact.a, "OnCollisionEnter", new Collision(contact.b, vb - va));
					Send(contact.b, "OnCollisionEnter", new Collision(contact.a, va - vb));
				}
			}
		}

		static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
		{
			return minA.x < maxB.x - kTouchEpsilon && minB.x < maxA.x - kTouchEpsilon
				&& minA.y < maxB.y - kTouchEpsilon && minB.y < maxA.y - kTouchEpsilon
				&& minA.z < maxB.z - kTouchEpsilon && minB.z < maxA.z - kTouchEpsilon;
		}

		static Vector3 Velocity(Collider collider)
		{
			Rigidbody body = collider != null ? collider.attachedRigidbody : null;
			return body != null ? body.velocity : Vector3.zero;
		}

		static void SendBoth(string message, Contact contact)
		{
			Send(contact.a, message, contact.b);
			Send(contact.b, message, contact.a);
		}

		// To the collider's object and to its Rigidbody's object when that is another one; never to a destroyed one.
		static void Send(Collider self, string message, object arg)
		{
			if (self == null) {
				return;
			}
			GameObject target = self.gameObject;
			target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, target)) {
				body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
