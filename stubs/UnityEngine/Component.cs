// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (Unity is not on this machine): components of a
// GameObject, the script messages found by reflection, the serializer's defaults on new scripts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal Messages m_msgs;
		internal bool m_awoken, m_onEnabled, m_started;

		internal virtual bool EnabledSelf { get { return true; } }

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public override string name
		{
			get { return m_gameObject.name; }
			set { m_gameObject.name = value; }
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		internal override bool EnabledSelf { get { return m_enabled; } }

		public bool enabled
		{
			get { return m_enabled; }
			set {
				if (m_enabled == value || m_destroyed) {
					m_enabled = value;
					return;
				}
				m_enabled = value;
				if (value) {
					Host.Activate(this);
				} else {
					Host.Deactivate(this);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Scheduler.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null, false); }
		public Coroutine StartCoroutine(string methodName, object value) { return StartCoroutine(methodName, value, true); }

		Coroutine StartCoroutine(string methodName, object value, bool hasValue)
		{
			MethodInfo m = m_msgs.Pick(methodName, value, hasValue);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!m_gameObject.IsLive) {
				return Scheduler.Start(this, null, methodName);
			}
			IEnumerator routine;
			try {
				routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch (TargetInvocationException e) {
				Host.Report(e.InnerException ?? e);
				return null;
			}
			return Scheduler.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { Scheduler.Stop(this, c => c.m_methodName == methodName); }
		public void StopAllCoroutines() { Scheduler.StopOwner(this); }
	}

	internal enum Msg { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnLevelWasLoaded }

	// Per type: the script messages it declares (private or public, through base classes, the derived one hiding the base one).
	internal sealed class Messages
	{
		static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();
		static readonly string[] s_names = Enum.GetNames(typeof(Msg));

		readonly Type m_type;
		readonly Dictionary<string, MethodInfo[]> m_byName = new Dictionary<string, MethodInfo[]>();
		public readonly MethodInfo[] Lifecycle;
		public readonly bool Ticks, Updates;	// has Start or an update message; has an update message

		Messages(Type type)
		{
			m_type = type;
			Lifecycle = new MethodInfo[s_names.Length];
			for (int i = 0; i < s_names.Length; i++) {
				Lifecycle[i] = (Msg)i == Msg.OnLevelWasLoaded ? Pick(s_names[i], 0, true) : Pick(s_names[i], null, false);
			}
			Updates = Lifecycle[(int)Msg.FixedUpdate] != null || Lifecycle[(int)Msg.Update] != null || Lifecycle[(int)Msg.LateUpdate] != null;
			Ticks = Updates || Lifecycle[(int)Msg.Start] != null;
		}

		public static Messages Of(Type type)
		{
			Messages m;
			if (!s_cache.TryGetValue(type, out m)) {
				m = new Messages(type);
				s_cache[type] = m;
			}
			return m;
		}

		MethodInfo[] Find(string name)
		{
			MethodInfo[] found;
			if (m_byName.TryGetValue(name, out found)) {
				return found;
			}
			found = new MethodInfo[0];
			for (Type t = m_type; t != null && t != typeof(Object); t = t.BaseType) {
				List<MethodInfo> list = new List<MethodInfo>();
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && !m.IsGenericMethodDefinition) {
						list.Add(m);
					}
				}
				if (list.Count > 0) {
					found = list.ToArray();
					break;
				}
			}
			m_byName[name] = found;
			return found;
		}

		public bool Has(string name) { return Find(name).Length > 0; }

		// The method a message with (or without) a value calls: one taking that value, else one taking nothing.
		public MethodInfo Pick(string name, object value, bool hasValue)
		{
			MethodInfo none = null;
			foreach (MethodInfo m in Find(name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) {
					none = none ?? m;
				} else if (ps.Length == 1 && hasValue) {
					Type pt = ps[0].ParameterType;
					if (value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value)) {
						return m;
					}
				}
			}
			return none;
		}
	}

	// What Unity's serializer leaves in a new script: public and [SerializeField] strings "", arrays and Lists empty,
	// [Serializable] classes created.
	internal static class Serializer
	{
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		public static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t)
				&& !typeof(Delegate).IsAssignableFrom(t) && !t.IsArray && !IsFramework(t)
				&& t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		static bool IsFramework(Type t)
		{
			string asm = t.Assembly.GetName().Name;
			return t.Assembly == typeof(object).Assembly || asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm == "netstandard";
		}

		static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] fields;
			if (s_fields.TryGetValue(type, out fields)) {
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Type ft = f.FieldType;
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) {
						continue;
					}
					// This check accepts every one-dimensional array type and every List<>, so a
					// jagged array or a List of Lists is filled with an empty collection here.
					// Unity does not serialize such nested collections and leaves them null.
					if (ft == typeof(string) || (ft.IsArray && ft.GetArrayRank() == 1) || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) || IsSerializableClass(ft)) {
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			s_fields[type] = fields;
			return fields;
		}

		public static void Fill(object obj, int depth)
		{
			foreach (FieldInfo f in Fields(obj.GetType())) {
				if (f.GetValue(obj) != null) {
					continue;
				}
				Type ft = f.FieldType;
				object v;
				if (ft == typeof(string)) {
					v = "";
				} else if (ft.IsArray) {
					v = Array.CreateInstance(ft.GetElementType(), 0);
				} else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) {
					v = Activator.CreateInstance(ft);
				} else if (depth < 7) {
					v = Activator.CreateInstance(ft, true);
					Fill(v, depth + 1);
				} else {
					continue;
				}
				f.SetValue(obj, v);
			}
		}
	}
}
