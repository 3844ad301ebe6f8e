// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and MeshCollider (Unity is not on this machine):
// a collider is its world box (the AABB of its rotated, scaled shape); a SphereCollider is a real sphere for rays.
namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_enabled = true;
		bool m_isTrigger;

		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_isTrigger; }
			set { m_isTrigger = value; }
		}

		// The nearest Rigidbody on this object or a parent.
		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody body = t.gameObject.GetComponent<Rigidbody>();
					if (body != null) {
						return body;
					}
				}
				return null;
			}
		}

		public Bounds bounds
		{
			get {
				Vector3 min, max;
				GetWorldBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// In the physics scene: enabled, on an object active in the hierarchy, not destroyed.
		internal bool IsLive
		{
			get { return this != null && m_enabled && gameObject.activeInHierarchy; }
		}

		// The world AABB. A plain Collider is the transform's unit cube.
		internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			BoxOfLocalBox(Vector3.zero, Vector3.one, out min, out max);
		}

		// The world AABB of a local box: its world centre plus, per axis, the sum of the absolute world half-edges.
		protected void BoxOfLocalBox(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 c = t.TransformPoint(center);
			Vector3 ex = t.TransformPoint(center + new Vector3(size.x * 0.5f, 0f, 0f)) - c;
			Vector3 ey = t.TransformPoint(center + new Vector3(0f, size.y * 0.5f, 0f)) - c;
			Vector3 ez = t.TransformPoint(center + new Vector3(0f, 0f, size.z * 0.5f)) - c;
			Vector3 half = new Vector3(
				Mathf.Abs(ex.x) + Mathf.Abs(ey.x) + Mathf.Abs(ez.x),
				Mathf.Abs(ex.y) + Mathf.Abs(ey.y) + Mathf.Abs(ez.y),
				Mathf.Abs(ex.z) + Mathf.Abs(ey.z) + Mathf.Abs(ez.z));
			min = c - half;
			max = c + half;
		}

		internal static void Encapsulate(Vector3 p, ref Vector3 min, ref Vector3 max)
		{
			min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
			max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
		}

		// Collider.Raycast: this collider only, any layer; a ray starting inside does not hit.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!IsLive) {
				return false;
			}
			Vector3 direction = ray.direction.normalized;
			if (direction == Vector3.zero) {
				return false;
			}
			return RaycastShape(ray.origin, direction, maxDistance, out hitInfo);
		}

		// Ray against the shape; direction is normalized.
		internal virtual bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 min, max;
			GetWorldBox(out min, out max);
			float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
			int axis = -1;
			float sign = 0f;
			if (!Slab(0, origin.x, direction.x, min.x, max.x, ref tEnter, ref tExit, ref axis, ref sign)
				|| !Slab(1, origin.y, direction.y, min.y, max.y, ref tEnter, ref tExit, ref axis, ref sign)
				|| !Slab(2, origin.z, direction.z, min.z, max.z, ref tEnter, ref tExit, ref axis, ref sign)) {
				return false;
			}
			// Starting inside (or past the box) is no hit, as in Unity.
			if (axis < 0 || tEnter < 0f || tEnter > tExit || tEnter > maxDistance) {
				return false;
			}
			Vector3 normal = Vector3.zero;
			if (axis == 0) {
				normal.x = sign;
			}
			else if (axis == 1) {
				normal.y = sign;
			}
			else {
				normal.z = sign;
			}
			hit = new RaycastHit(this, origin + direction * tEnter, normal, tEnter);
			return true;
		}

		static bool Slab(int i, float o, float d, float lo, float hi, ref float tEnter, ref float tExit, ref int axis, ref float sign)
		{
			if (d == 0f) {
				return o >= lo && o <= hi;
			}
			float t1 = (lo - o) / d;
			float t2 = (hi - o) / d;
			float faceSign = -1f;
			if (t1 > t2) {
				float tmp = t1; t1 = t2; t2 = tmp;
				faceSign = 1f;
			}
			if (t1 > tEnter) {
				tEnter = t1;
				axis = i;
				sign = faceSign;
			}
			if (t2 < tExit) {
				tExit = t2;
			}
			return true;
		}

		internal float MaxAbsScale()
		{
			Vector3 scale = transform.lossyScale;
			return Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		Vector3 m_size = Vector3.one;

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public Vector3 size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			BoxOfLocalBox(m_center, m_size, out min, out max);
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 m_center = Vector3.zero;
		float m_radius = 0.5f;

		public Vector3 center
		{
			get { return m_center; }
			set { m_center = value; }
		}

		public float radius
		{
			get { return m_radius; }
			set { m_radius = value; }
		}

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(m_center); }
		}

		internal float WorldRadius
		{
			get { return m_radius * MaxAbsScale(); }
		}

		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 extent = new Vector3(r, r, r);
			min = c - extent;
			max = c + extent;
		}

		internal override bool RaycastShape(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 m = origin - c;
			float cc = Vector3.Dot(m, m) - r * r;
			if (cc <= 0f) {
				return false; // starts inside
			}
			float b = Vector3.Dot(m, direction);
			float disc = b * b - cc;
			if (b > 0f || disc < 0f) {
				return false;
			}
			float t = -b - Mathf.Sqrt(disc);
			if (t > maxDistance) {
				return false;
			}
			Vector3 point = origin + direction * t;
			hit = new RaycastHit(this, point, (point - c).normalized, t);
			return true;
		}
	}

	public class MeshCollider : Collider
	{
		Mesh m_sharedMesh;

		public Mesh sharedMesh
		{
			get { return m_sharedMesh; }
			set { m_sharedMesh = value; }
		}

		// The box of the mesh vertices in world space; without vertices, the transform's unit cube.
		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3[] vertices = m_sharedMesh != null ? m_sharedMesh.vertices : null;
			if (vertices == null || vertices.Length == 0) {
				BoxOfLocalBox(Vector3.zero, Vector3.one, out min, out max);
				return;
			}
			min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			max = -min;
			foreach (Vector3 v in vertices) {
				Encapsulate(transform.TransformPoint(v), ref min, ref max);
			}
		}
	}
}
