// Stand-in for UnityEngine's Rigidbody (Unity is not on this machine): integrated by Physics.Simulate each fixed step
// (gravity when useGravity and not kinematic, velocity, drag, angular velocity, MovePosition/MoveRotation); no collision response.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		Vector3 m_velocity = Vector3.zero;
		Vector3 m_angularVelocity = Vector3.zero;
		bool m_isKinematic;
		bool m_useGravity = true;
		float m_mass = 1f;
		float m_drag;
		bool m_sleeping;
		bool m_hasMovePosition;
		Vector3 m_movePosition;
		bool m_hasMoveRotation;
		Quaternion m_moveRotation;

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

		public float mass
		{
			get { return m_mass; }
			set { m_mass = value; }
		}

		public float drag
		{
			get { return m_drag; }
			set { m_drag = value; }
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		// Takes the body to the position in the next physics step, kinematic or not.
		public void MovePosition(Vector3 position)
		{
			m_movePosition = position;
			m_hasMovePosition = true;
			m_sleeping = false;
		}

		public void MoveRotation(Quaternion rot)
		{
			m_moveRotation = rot;
			m_hasMoveRotation = true;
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
				if (m_drag > 0f) {
					m_velocity = m_velocity * (1f / (1f + m_drag * dt));
				}
			}
			if (m_hasMovePosition) {
				t.position = m_movePosition;
				m_hasMovePosition = false;
			}
			else if (!m_isKinematic && !m_sleeping && m_velocity != Vector3.zero) {
				t.position = t.position + m_velocity * dt;
			}
			if (m_hasMoveRotation) {
				t.rotation = m_moveRotation;
				m_hasMoveRotation = false;
			}
			else if (!m_isKinematic && !m_sleeping && m_angularVelocity != Vector3.zero) {
				float radians = m_angularVelocity.magnitude * dt;
				t.rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, m_angularVelocity.normalized) * t.rotation;
			}
		}
	}
}
