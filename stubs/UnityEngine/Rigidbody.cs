// Stand-in for UnityEngine's Rigidbody (Unity is not on this machine): integrated by Physics.Simulate each fixed step
// (gravity when useGravity and not kinematic, velocity, angular velocity, MovePosition); no collision response.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_velocity = Vector3.zero;
		Vector3 m_angularVelocity = Vector3.zero;
		bool m_isKinematic;
		bool m_useGravity = true;
		bool m_sleeping;
		bool m_hasMovePosition;
		Vector3 m_movePosition;

		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; m_sleeping = false; }
		}

		public Vector3 angularVelocity
		{
			get { return m_angularVelocity; }
			set { m_angularVelocity = value; m_sleeping = false; }
		}

		public bool isKinematic
		{
			get { return m_isKinematic; }
			set { m_isKinematic = value; m_sleeping = false; }
		}

		public bool useGravity
		{
			get { return m_useGravity; }
			set { m_useGravity = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		// Takes the body to the position in the next physics step, kinematic or not.
		public void MovePosition(Vector3 position)
		{
			m_movePosition = position;
			m_hasMovePosition = true;
			m_sleeping = false;
		}

		// As PhysX puts a body to sleep: it stops until something wakes it.
		public void Sleep()
		{
			m_sleeping = true;
			m_velocity = Vector3.zero;
			m_angularVelocity = Vector3.zero;
		}

		public void WakeUp()
		{
			m_sleeping = false;
		}

		internal void Integrate(float dt)
		{
			Transform t = transform;
			if (!m_isKinematic && !m_sleeping) {
				if (m_useGravity) {
					m_velocity += Physics.gravity * dt;
				}
			}
			if (m_hasMovePosition) {
				t.position = m_movePosition;
				m_hasMovePosition = false;
			}
			else if (!m_isKinematic && !m_sleeping && m_velocity != Vector3.zero) {
				t.position = t.position + m_velocity * dt;
			}
			if (!m_isKinematic && !m_sleeping && m_angularVelocity != Vector3.zero) {
				float radians = m_angularVelocity.magnitude * dt;
				t.rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, m_angularVelocity.normalized) * t.rotation;
			}
		}
	}
}
