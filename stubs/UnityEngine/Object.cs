// Stand-in for UnityEngine.Object (Unity is not on this machine): names, instance ids, "destroyed equals null",
// Destroy at the end of the frame, DontDestroyOnLoad, and Instantiate cloning a hierarchy with its field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		internal int m_id = NextId();
		internal string m_name = "";
		internal bool m_destroyed;

		internal static int NextId() { return ++s_nextId; }

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_id; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o == null) {
				return false;
			}
			return this == o;
		}

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) {
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj)) {
				Host.ScheduleDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj)) {
				Host.DestroyNow(obj);
				Host.Compact();
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) {
				go.m_dontDestroyOnLoad = true;	// kept on load while it is a root, as Unity
			}
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, true, position, rotation);
		}

		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) {
				// An Object that is neither a GameObject nor a Component is copied member by
				// member here, so the arrays and other objects it refers to stay shared, unlike
				// Unity, which copies its serialized data.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_id = NextId();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Cloner cloner = new Cloner();
			GameObject root = cloner.CloneTree(go);
			cloner.CopyFields();
			root.m_name = go.m_name + "(Clone)";
			Transform t = root.transform;
			t.m_localPosition = placed ? position : go.transform.position;
			t.m_localRotation = placed ? rotation : go.transform.rotation;
			t.m_localScale = go.transform.m_localScale;
			if (root.IsLive) {
				GameObject.LiveChanged(root, true, true);
			}
			return ReferenceEquals(go, original) ? root : (Object)cloner.Map(original);
		}
	}

	// Copies a hierarchy: components of the same types, every instance field copied below the engine's own classes;
	// references into the hierarchy point at the copies, arrays, Lists and [Serializable] objects are copied deeply.
	internal sealed class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> s_deep = new Dictionary<Type, bool>();
		readonly Dictionary<object, object> m_map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
		readonly List<Component> m_pairs = new List<Component>();

		public object Map(object o)
		{
			object copy;
			return m_map.TryGetValue(o, out copy) ? copy : o;
		}

		public GameObject CloneTree(GameObject src)
		{
			GameObject go = new GameObject(src.m_name);
			go.m_activeSelf = src.m_activeSelf;
			go.m_tag = src.m_tag;
			go.m_layer = src.m_layer;
			m_map[src] = go;
			m_map[src.transform] = go.transform;
			Transform st = src.transform, t = go.transform;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			foreach (Component c in src.m_components) {
				if (c is Transform) {
					continue;
				}
				Component copy = go.AddComponentRaw(c.GetType());
				if (c is Behaviour) {
					((Behaviour)copy).m_enabled = ((Behaviour)c).m_enabled;
				}
				m_map[c] = copy;
				m_pairs.Add(c);
			}
			foreach (Transform child in st.m_children) {
				GameObject childCopy = CloneTree(child.gameObject);
				childCopy.transform.m_parent = t;
				t.m_children.Add(childCopy.transform);
			}
			return go;
		}

		public void CopyFields()
		{
			foreach (Component c in m_pairs) {
				object copy = m_map[c];
				// Every instance field below the engine classes is copied here, private and
				// unserialized ones too, and referenced objects that are not arrays, Lists or
				// [Serializable] classes stay shared (see Copy); Unity copies only serialized
				// fields and leaves the others at their initial values.
				foreach (FieldInfo f in FieldsOf(c.GetType(), typeof(Component))) {
					f.SetValue(copy, Copy(f.GetValue(c)));
				}
			}
		}

		// Instance fields declared below the engine's own base classes (those keep the engine's bookkeeping).
		static FieldInfo[] FieldsOf(Type type, Type stop)
		{
			FieldInfo[] fields;
			if (s_fields.TryGetValue(type, out fields)) {
				return fields;
			}
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != stop && !IsCore(t); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) {
						list.Add(f);
					}
				}
			}
			fields = list.ToArray();
			s_fields[type] = fields;
			return fields;
		}

		static bool IsCore(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		// Whether a value of this type may hold references that need copying.
		static bool Deep(Type t)
		{
			bool deep;
			if (s_deep.TryGetValue(t, out deep)) {
				return deep;
			}
			s_deep[t] = false;
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) {
				deep = false;
			} else if (!t.IsValueType) {
				deep = true;
			} else {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.FieldType != t && Deep(f.FieldType)) {
						deep = true;
					}
				}
			}
			s_deep[t] = deep;
			return deep;
		}

		object Copy(object v)
		{
			if (v == null) {
				return null;
			}
			Type t = v.GetType();
			if (!Deep(t)) {
				return v;
			}
			Object o = v as Object;
			if (o != null) {
				return Map(o);
			}
			if (t.IsValueType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					f.SetValue(v, Copy(f.GetValue(v)));
				}
				return v;
			}
			object done;
			if (m_map.TryGetValue(v, out done)) {
				return done;
			}
			Array array = v as Array;
			if (array != null) {
				Array a = (Array)array.Clone();
				m_map[v] = a;
				if (array.Rank == 1 && Deep(t.GetElementType())) {
					for (int i = 0; i < a.Length; i++) {
						a.SetValue(Copy(array.GetValue(i)), i);
					}
				}
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList src = (IList)v;
				IList list = (IList)Activator.CreateInstance(t, src.Count);
				m_map[v] = list;
				foreach (object e in src) {
					list.Add(Copy(e));
				}
				return list;
			}
			if (Serializer.IsSerializableClass(t)) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				m_map[v] = copy;
				foreach (FieldInfo f in FieldsOf(t, typeof(object))) {
					f.SetValue(copy, Copy(f.GetValue(v)));
				}
				return copy;
			}
			return v;
		}
	}
}
