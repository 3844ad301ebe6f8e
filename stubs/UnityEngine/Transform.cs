// Stand-in for UnityEngine.Transform (Unity is not on this machine): the hierarchy with local position, rotation
// and scale, world values through the parents, directions, Translate / Rotate and Find.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A hierarchy of transforms where world position, rotation and scale are worked out on each
	/// read by composing the local values up through the parent chain.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent != null && parent.m_destroyed) {
				parent = null;
			}
			if (parent == m_parent) {
				return;
			}
			for (Transform t = parent; t != null; t = t.m_parent) {
				if (t == this) {
					return;
				}
			}
			bool wasLive = m_gameObject.IsLive;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (m_parent != null) {
				m_parent.m_children.Remove(this);
			}
			m_parent = parent;
			if (parent != null) {
				parent.m_children.Add(this);
			}
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
				m_localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
			}
			if (m_gameObject.IsLive != wasLive) {
				GameObject.LiveChanged(m_gameObject, !wasLive, true);
			}
		}

		public Transform root
		{
			get {
				Transform t = this;
				while (t.m_parent != null) {
					t = t.m_parent;
				}
				return t;
			}
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_children.Count; i++) {
				yield return m_children[i];
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_parent) {
				if (t == parent) {
					return true;
				}
			}
			return false;
		}

		// A child by name, or a path of names "a/b/c" (inactive children too).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0) {
					continue;
				}
				Transform next = null;
				foreach (Transform child in t.m_children) {
					if (child.m_gameObject.m_name == part) {
						next = child;
						break;
					}
				}
				if (next == null) {
					return null;
				}
				t = next;
			}
			return t;
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
			return m_parent == null ? q : m_parent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(m_localRotation) * (q - m_localPosition), m_localScale);
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public void Translate(Vector3 translation)
		{
			position = position + TransformDirection(translation);
		}

		// Around the axis in local space, as Unity's default Space.Self.
		public void Rotate(Vector3 axis, float angle)
		{
			rotation = Quaternion.AngleAxis(angle, TransformDirection(axis)) * rotation;
		}
	}
}
