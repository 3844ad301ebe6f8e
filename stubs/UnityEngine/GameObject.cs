// Stand-in for UnityEngine.GameObject (Unity is not on this machine): components, activation, tags and layers,
// Find, SendMessage / BroadcastMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// GameObjects are listed in Host.s_objects from construction, and each starts with a Transform
	/// attached without messages. AddComponent first adds the types named by RequireComponent,
	/// guarding against cycles with s_adding. It then attaches the component, fills serialized
	/// defaults for scripts and asks the host for Awake and OnEnable. SetActive and LiveChanged
	/// walk the hierarchy to send OnEnable or OnDisable, and to stop coroutines when an object
	/// stops being live. Lookups skip destroyed components, and Find, tag search and SendMessage
	/// skip inactive objects.
	/// </summary>
	public sealed class GameObject : Object
	{
		static readonly System.Collections.Generic.HashSet<Type> s_adding = new System.Collections.Generic.HashSet<Type>();
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_inWorld = true;
		internal bool m_dontDestroyOnLoad;
		internal string m_tag = "Untagged";
		internal int m_layer;

		public GameObject(string name)
		{
			m_name = name;
			Host.s_objects.Add(this);
			m_transform = (Transform)AddComponentRaw(typeof(Transform));
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is stored. Unity, by contrast, throws when the tag is not defined in its tag
		/// manager.
		/// </summary>
		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		/// <summary>
		/// Any int is stored. Unity instead logs an error and leaves the layer unchanged when the
		/// value is outside 0 to 31.
		/// </summary>
		public int layer
		{
			get { return m_layer; }
			set { m_layer = value; }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get {
				for (Transform t = m_transform; t != null; t = t.m_parent) {
					if (!t.m_gameObject.m_activeSelf) {
						return false;
					}
				}
				return true;
			}
		}

		// In the world (not an asset, not destroyed) and active: messages run.
		internal bool IsLive { get { return m_inWorld && !m_destroyed && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) {
				return;
			}
			bool was = IsLive;
			m_activeSelf = value;
			if (IsLive != was) {
				LiveChanged(this, !was, true);
			}
		}

		// The objects below (and including) this one whose messages start or stop with this one's.
		internal static void LiveChanged(GameObject go, bool live, bool root)
		{
			if (!root && !go.m_activeSelf) {
				return;
			}
			foreach (Component c in go.m_components.ToArray()) {
				if (live) {
					Host.Activate(c);
				} else {
					Host.Deactivate(c);
					if (c is MonoBehaviour) {
						Scheduler.StopOwner((MonoBehaviour)c);
					}
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray()) {
				LiveChanged(child.m_gameObject, live, false);
			}
		}

		// This object and every descendant, depth first.
		internal List<GameObject> Tree()
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(m_transform, list);
			return list;
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_gameObject);
			foreach (Transform child in t.m_children) {
				AddTree(child, list);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			s_adding.Add(componentType);
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true)) {
				Type t = req.m_Type0;
				if (!t.IsAbstract && t != typeof(Collider) && t != typeof(Renderer) && !s_adding.Contains(t) && GetComponent(t) == null) {
					AddComponent(t);
				}
			}
			s_adding.Remove(componentType);
			if (componentType == typeof(Transform)) {
				return m_transform;
			}
			Component c = AddComponentRaw(componentType);
			if (c is MonoBehaviour) {
				Serializer.Fill(c, 0);
			}
			Host.Activate(c);
			return c;
		}

		// Creates and attaches a component, no messages.
		internal Component AddComponentRaw(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			c.m_msgs = Messages.Of(type);
			m_components.Add(c);
			if (m_inWorld) {
				Host.Register(c);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) {
				if (c is T && !c.m_destroyed) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) {
				if (type.IsInstanceOfType(c) && !c.m_destroyed) {
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			Collect(this, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list)
		{
			foreach (Component c in go.m_components) {
				if (c is T && !c.m_destroyed) {
					list.Add((T)(object)c);
				}
			}
		}

		// Depth first from this object, active objects only.
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) {
				return default(T);
			}
			T found = GetComponent<T>();
			if (found != null) {
				return found;
			}
			foreach (Transform child in m_transform.m_children) {
				found = child.m_gameObject.GetComponentInChildren<T>();
				if (found != null) {
					return found;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Tree()) {
				if (includeInactive || go.activeInHierarchy) {
					Collect(go, list);
				}
			}
			return list.ToArray();
		}

		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0) {
				foreach (GameObject go in Host.s_objects) {
					if (go.m_name == name && !go.m_destroyed && go.activeInHierarchy) {
						return go;
					}
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = fromRoot ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in Host.s_objects) {
				if (go.m_name != first || go.m_destroyed || (fromRoot && go.m_transform.m_parent != null)) {
					continue;
				}
				Transform found = go.m_transform.Find(rest);
				if (found != null && found.m_gameObject.activeInHierarchy) {
					return found.m_gameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// An undefined tag gives an empty array in this stub, whereas Unity throws for a tag that
		/// is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Host.s_objects) {
				if (go.m_tag == tag && !go.m_destroyed && go.activeInHierarchy) {
					list.Add(go);
				}
			}
			return list.ToArray();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) { SendMessage(methodName, value, true, options); }

		void SendMessage(string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if (!Deliver(methodName, value, hasValue) && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// Calls the method on every script of this object that has it (inactive objects get nothing).
		bool Deliver(string methodName, object value, bool hasValue)
		{
			if (m_destroyed || !activeInHierarchy) {
				return false;
			}
			bool received = false;
			object[] args = { value };
			foreach (Component c in m_components.ToArray()) {
				if (c.m_destroyed || !c.m_msgs.Has(methodName)) {
					continue;
				}
				MethodInfo m = c.m_msgs.Pick(methodName, value, hasValue);
				if (m == null) {
					Debug.LogError("Failed to call function " + methodName + " of class " + c.GetType().Name);
					continue;
				}
				received = true;
				Host.Invoke(c, m, m.GetParameters().Length == 0 ? null : args);
			}
			return received;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}
}
