// Stand-in for UnityEngine's Plane (Unity is not on this machine): a normal and a distance from the origin.
namespace UnityEngine
{
	public struct Plane
	{
		Vector3 m_normal;
		float m_distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_normal = inNormal.normalized;
			m_distance = -Vector3.Dot(m_normal, inPoint);
		}

		public Vector3 normal { get { return m_normal; } set { m_normal = value; } }

		public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(m_normal, point) + m_distance; }

		public override string ToString() { return "(normal:" + m_normal + ", distance:" + m_distance.ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + ")"; }
	}
}
