// Stand-in for the Unity player loop (Unity is not on this machine): the host that tests and tools drive.
// It owns the world (objects and components), runs frames in Unity's order with simulated time, keys and scenes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Tests drive the whole world from here through static state: Reset clears it, SetSceneList
	/// and RegisterScene declare scenes, Build creates objects, and Step runs frames. Each frame
	/// runs in order: pending Starts, then as many fixed steps as scaled time allows (FixedUpdate,
	/// physics, fixed-update coroutines), then Update, frame coroutines, LateUpdate, end-of-frame
	/// coroutines, due destroys, and finally any pending level load. Every script call goes through
	/// Send and Invoke, which record exceptions in Exceptions and Log instead of stopping the
	/// frame. Any change to the component lists bumps s_version, which invalidates the per-type
	/// lists cached by All.
	/// </summary>
	public static class Host
	{
		public static float FrameTime = 1f / 60f;
		public static bool HasQuit;
		public static string PersistentDataPath = DefaultDataPath();
		public static Action<string> Log = Console.WriteLine;
		public static List<Exception> Exceptions = new List<Exception>();
		public static SystemLanguage SystemLanguage = SystemLanguage.English;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Component> s_components = new List<Component>();
		static readonly List<Component> s_updaters = new List<Component>();
		static readonly List<Component> s_pendingStart = new List<Component>();
		static readonly List<KeyValuePair<Object, double>> s_toDestroy = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
		internal static string[] s_scenes = new string[0];
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel;
		internal static string s_pendingLevel;
		internal static bool s_inFixed, s_inEndOfFrame;
		static bool s_building;	// while a scene builder runs: Awake / OnEnable wait until the scene is built (then go root by root, parents first)
		internal static int s_fixedSteps;

		static string DefaultDataPath()
		{
			string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
			return string.IsNullOrEmpty(path) ? Path.Combine(Path.GetTempPath(), "unity-standin-data") : path;
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) {
				if (!go.m_destroyed && go.transform.parent == null) {
					DestroyNow(go);
				}
			}
			foreach (Object asset in s_resources.Values) {
				asset.m_destroyed = true;
			}
			s_objects.Clear();
			s_version++;
			s_components.Clear();
			s_updaters.Clear();
			s_pendingStart.Clear();
			s_toDestroy.Clear();
			s_builders.Clear();
			s_resources.Clear();
			s_scenes = new string[0];
			s_loadedLevelName = "";
			s_loadedLevel = 0;
			s_pendingLevel = null;
			s_building = false;
			s_inFixed = s_inEndOfFrame = false;
			s_fixedSteps = 0;
			Scheduler.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			StateOnlyStandIns.Reset();
			HasQuit = false;
			SystemLanguage = SystemLanguage.English;
			Exceptions.Clear();
		}

		public static void SetSceneList(params string[] names) { s_scenes = (string[])names.Clone(); }
		public static void RegisterScene(string name, Action build) { s_builders[name] = build; }

		// A registered GameObject becomes an asset (a prefab): out of the world, not updated, kept across loads.
		public static void RegisterResource(string path, Object asset)
		{
			GameObject go = asset as GameObject ?? (asset is Component ? ((Component)asset).gameObject : null);
			if (go != null) {
				MakeAsset(go);
			}
			s_resources[path] = asset;
		}

		// Builds objects as a scene holds them: Awake and OnEnable wait until the builder is done (then root by root, parents first).
		public static void Build(Action build)
		{
			s_building = true;
			try {
				build();
			} catch (Exception e) {
				Report(e);
			}
			s_building = false;
			foreach (GameObject go in s_objects.ToArray()) {
				if (go.transform.m_parent == null && go.IsLive) {
					GameObject.LiveChanged(go, true, true);
				}
			}
		}

		public static void SetKeys(params KeyCode[] keys) { Input.SetNext(keys); }
		public static void SetAxis(string name, float value) { Input.s_axes[name] = value; }
		public static void SetJoystickNames(params string[] names) { Input.s_joysticks = (string[])names.Clone(); }

		// Lists by type, rebuilt (never changed in place) after components come or go.
		static int s_version;
		static readonly Dictionary<Type, KeyValuePair<int, object>> s_byType = new Dictionary<Type, KeyValuePair<int, object>>();

		internal static IEnumerable<T> All<T>() where T : Component
		{
			KeyValuePair<int, object> cached;
			if (s_byType.TryGetValue(typeof(T), out cached) && cached.Key == s_version) {
				return (List<T>)cached.Value;
			}
			List<T> list = new List<T>();
			foreach (Component c in s_components) {
				T t = c as T;
				if (t != null && !c.m_destroyed) {
					list.Add(t);
				}
			}
			s_byType[typeof(T)] = new KeyValuePair<int, object>(s_version, list);
			return list;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++) {
				Frame();
			}
		}

		static void Frame()
		{
			Time.BeginFrame(FrameTime);
			Input.BeginFrame();
			RunStarts();
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-9) {
				Time.s_fixedTime += Time.fixedDeltaTime;
				s_fixedSteps++;
				s_inFixed = true;
				Broadcast(Msg.FixedUpdate);
				try {
					Physics.Simulate();
				} catch (Exception e) {
					Report(e);
				}
				Scheduler.RunPhase(Scheduler.Wait.FixedUpdate);
				s_inFixed = false;
			}
			Broadcast(Msg.Update);
			Scheduler.RunPhase(Scheduler.Wait.Frame);
			Broadcast(Msg.LateUpdate);
			s_inEndOfFrame = true;
			Scheduler.RunPhase(Scheduler.Wait.EndOfFrame);
			s_inEndOfFrame = false;
			RunDestroys();
			if (s_pendingLevel != null) {
				LoadPendingLevel();
			}
		}

		static void RunStarts()
		{
			bool any = true;
			while (any && s_pendingStart.Count > 0) {
				any = false;
				Component[] pending = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (Component c in pending) {
					if (c.m_destroyed || c.m_started) {
						continue;
					}
					// Destroyed before its first frame (as in its Awake): it never starts.
					if (s_toDestroy.Exists(p => p.Value <= Time.s_time + 1e-6 && (p.Key == (Object)c || p.Key == (Object)c.m_gameObject))) {
						continue;
					}
					if (c.m_onEnabled) {
						c.m_started = true;
						any = true;
						Send(c, Msg.Start, null);
					} else {
						s_pendingStart.Add(c);
					}
				}
			}
		}

		// A behaviour enabled during the pass gets the message from the next frame, as in Unity.
		static void Broadcast(Msg msg)
		{
			List<Component> all = s_updaters.FindAll(c => c.m_onEnabled);
			foreach (Component c in all) {
				if (c.m_started && c.m_onEnabled && !c.m_destroyed && c.m_msgs.Lifecycle[(int)msg] != null) {
					Send(c, msg, null);
				}
			}
		}

		// Registers a new component of a world object; Start (and so Update) waits for its first frame.
		internal static void Register(Component c)
		{
			s_version++;
			s_components.Add(c);
			if (c.m_msgs.Ticks) {
				s_pendingStart.Add(c);
				if (c.m_msgs.Updates) {
					s_updaters.Add(c);
				}
			} else {
				c.m_started = true;
			}
		}

		internal static void MakeAsset(GameObject go)
		{
			if (!go.m_inWorld) {
				return;
			}
			go.transform.SetParent(null, true);
			s_version++;
			foreach (GameObject g in go.Tree()) {
				g.m_inWorld = false;
				s_objects.Remove(g);
				foreach (Component c in g.m_components) {
					s_components.Remove(c);
					s_updaters.Remove(c);
					s_pendingStart.Remove(c);
				}
				foreach (Component c in g.m_components) {
					c.m_onEnabled = false;
					if (c is MonoBehaviour) {
						Scheduler.StopOwner((MonoBehaviour)c);
					}
				}
			}
		}

		// Awake (once) then OnEnable when the component is on a live object and enabled.
		internal static void Activate(Component c)
		{
			if (s_building) {
				return;
			}
			GameObject go = c.m_gameObject;
			if (c.m_destroyed || !go.IsLive) {
				return;
			}
			if (!c.m_awoken) {
				c.m_awoken = true;
				Send(c, Msg.Awake, null);
				if (c.m_destroyed || !go.IsLive) {
					return;
				}
			}
			if (!c.m_onEnabled && c.EnabledSelf) {
				c.m_onEnabled = true;
				Send(c, Msg.OnEnable, null);
			}
		}

		internal static void Deactivate(Component c)
		{
			if (c.m_onEnabled) {
				c.m_onEnabled = false;
				Send(c, Msg.OnDisable, null);
			}
		}

		internal static void Send(Component c, Msg msg, object[] args)
		{
			MethodInfo m = c.m_msgs.Lifecycle[(int)msg];
			if (m != null) {
				Invoke(c, m, args);
			}
		}

		// Calls a script method as Unity does: exceptions are logged and the frame goes on; IEnumerator results run as coroutines.
		internal static object Invoke(Component c, MethodInfo m, object[] args)
		{
			object result;
			try {
				Func<object, object> fast = Fast(m);
				result = fast != null ? fast(c) : m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Report(e.InnerException ?? e);
				return null;
			} catch (Exception e) {
				Report(e);
				return null;
			}
			System.Collections.IEnumerator routine = result as System.Collections.IEnumerator;
			if (routine != null && c is MonoBehaviour) {
				((MonoBehaviour)c).StartCoroutine(routine);
			}
			return result;
		}

		// Parameterless messages (void or IEnumerator) run through a delegate: reflection calls are slow for every Update.
		static readonly Dictionary<MethodInfo, Func<object, object>> s_fast = new Dictionary<MethodInfo, Func<object, object>>();

		static Func<object, object> Fast(MethodInfo m)
		{
			Func<object, object> fast;
			if (!s_fast.TryGetValue(m, out fast)) {
				Type t = m.DeclaringType;
				if (m.GetParameters().Length == 0 && !t.IsValueType && (m.ReturnType == typeof(void) || m.ReturnType == typeof(System.Collections.IEnumerator))) {
					string wrap = m.ReturnType == typeof(void) ? "WrapAction" : "WrapFunc";
					Type delegateType = m.ReturnType == typeof(void) ? typeof(Action<>).MakeGenericType(t) : typeof(Func<,>).MakeGenericType(t, m.ReturnType);
					fast = (Func<object, object>)typeof(Host).GetMethod(wrap, BindingFlags.Static | BindingFlags.NonPublic).MakeGenericMethod(t).Invoke(null, new object[] { m.CreateDelegate(delegateType) });
				}
				s_fast[m] = fast;
			}
			return fast;
		}

		static Func<object, object> WrapAction<T>(Action<T> call) { return o => { call((T)o); return null; }; }
		static Func<object, object> WrapFunc<T>(Func<T, System.Collections.IEnumerator> call) { return o => call((T)o); }

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Log(e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void ScheduleDestroy(Object o, float t)
		{
			s_toDestroy.Add(new KeyValuePair<Object, double>(o, Time.s_time + t));
		}

		static void RunDestroys()
		{
			while (s_toDestroy.Count > 0) {
				Predicate<KeyValuePair<Object, double>> due = p => p.Value <= Time.s_time + 1e-6 || p.Key.m_destroyed;
				List<KeyValuePair<Object, double>> now = s_toDestroy.FindAll(due);
				if (now.Count == 0) {
					break;
				}
				s_toDestroy.RemoveAll(due);
				foreach (KeyValuePair<Object, double> pair in now) {
					DestroyNow(pair.Key);
				}
				Compact();
			}
		}

		// Destroys now: OnDisable on enabled behaviours, then OnDestroy on awoken ones; a GameObject takes its children along.
		internal static void DestroyNow(Object o)
		{
			if (o.m_destroyed) {
				return;
			}
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null) {
				List<GameObject> tree = go.Tree();
				List<Component> comps = new List<Component>();
				foreach (GameObject g in tree) {
					comps.AddRange(g.m_components);
				}
				foreach (Component c in comps) {
					Deactivate(c);
				}
				foreach (Component c in comps) {
					if (c.m_awoken && !c.m_destroyed) {
						Send(c, Msg.OnDestroy, null);
					}
				}
				foreach (Component c in comps) {
					Kill(c);
				}
				foreach (GameObject g in tree) {
					g.m_destroyed = true;
				}
				Transform parent = go.transform.m_parent;
				if (parent != null) {
					parent.m_children.Remove(go.transform);
					go.transform.m_parent = null;
				}
			} else if (comp != null) {
				if (comp is Transform) {
					// Destroying a Transform is silently ignored here, whereas Unity logs an error
					// saying the Transform cannot be destroyed and the GameObject should be
					// destroyed instead.
					return;
				}
				Deactivate(comp);
				if (comp.m_awoken) {
					Send(comp, Msg.OnDestroy, null);
				}
				Kill(comp);
				comp.m_gameObject.m_components.Remove(comp);
			} else {
				o.m_destroyed = true;
			}
		}

		static void Kill(Component c)
		{
			c.m_destroyed = true;
			c.m_onEnabled = false;
			if (c is MonoBehaviour) {
				Scheduler.StopOwner((MonoBehaviour)c);
			}
		}

		internal static void Compact()
		{
			s_version++;
			s_objects.RemoveAll(g => g.m_destroyed);
			s_components.RemoveAll(c => c.m_destroyed);
			s_updaters.RemoveAll(c => c.m_destroyed);
			s_pendingStart.RemoveAll(c => c.m_destroyed);
		}

		static void LoadPendingLevel()
		{
			string name = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in s_objects.ToArray()) {
				if (!go.m_destroyed && go.transform.m_parent == null && !go.m_dontDestroyOnLoad) {
					DestroyNow(go);
				}
			}
			Compact();
			s_loadedLevelName = name;
			s_loadedLevel = Array.IndexOf(s_scenes, name);
			Action build;
			if (s_builders.TryGetValue(name, out build)) {
				Build(build);
			}
			object[] args = { s_loadedLevel };
			foreach (Component c in s_components.ToArray()) {
				if (!c.m_destroyed && c.m_gameObject.IsLive) {
					Send(c, Msg.OnLevelWasLoaded, args);
				}
			}
		}
	}
}
