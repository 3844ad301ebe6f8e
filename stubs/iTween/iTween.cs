// Stand-in for iTween (the game's customised copy of the tweening library; outside code that no registry serves).
// Written from the game's callers: each tween is an iTween component on its target that advances every frame
// (scaled time, or unscaled with "ignoretimescale"), eases its progress and applies it; paths are Catmull-Rom
// curves through their nodes. Hash keys are case-insensitive, numbers of any type count as floats, callbacks
// ("onupdate", "oncomplete") go by SendMessage to their target (default: the tweened object).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Launch copies the argument table with lower-cased keys onto a new iTween component, and Update
/// then counts down its delay in scaled or real time before calling Begin once. Begin records the
/// start values, and for every type except "value" it either drops the new tween when a running
/// tween of the same type and method has equal arguments, or disposes the other running ones of
/// that type and method. Begin takes the duration from "time", or from the tweened distance divided
/// by "speed". Each frame after that, Update turns elapsed run time into a percentage, reversed on
/// ping-pong passes, and Apply eases it and writes the transform, colours or "onupdate" value. At
/// the end of a cycle the tween disposes itself unless it loops, in which case it waits its delay
/// again; "oncomplete" is sent in both cases, and SetPercentage on a tween that has not begun is
/// held until Begin.
/// </summary>
public class iTween : MonoBehaviour
{
	// Order kept as in iTween, so that serialized values match.
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart,
		easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc,
		linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce,
		easeOutBack, easeInBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic,
		punch
	}

	public enum LoopType { none, loop, pingPong }

	public static class Defaults
	{
		public static float time = 1f;
		public static float delay = 0f;
		public static EaseType easeType = EaseType.easeOutExpo;
		public static LoopType loopType = LoopType.none;
		public static float lookAhead = 0.05f;
	}

	public string _name;

	public float Percentage { get { return m_percentage; } }

	private string m_type;		// move, rotate, scale, value, fade, look
	private string m_method;	// to, by
	private Hashtable m_args;
	private EaseType m_ease;
	private LoopType m_loop;
	private bool m_realTime;
	private bool m_local;
	private float m_time;
	private float m_delay;
	private float m_wait;
	private float m_runTime;
	private float m_percentage;
	private float m_pendingPercentage = -1f;
	private float m_lastRealTime;
	private bool m_running;
	private bool m_stopped;
	private bool m_reverse;

	private Vector3 m_from, m_to;
	private Color m_colorFrom, m_colorTo;
	private Quaternion m_startRotation;
	private Vector3[] m_controlPoints;
	private Renderer[] m_renderers;
	private Color[] m_rendererColors;

	// ---- Static API ----

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade", "to"); }
	public static void LookTo(GameObject target, Vector3 looktarget, float time) { LookTo(target, Hash("looktarget", looktarget, "time", time)); }
	public static void LookTo(GameObject target, Hashtable args) { Launch(target, args, "look", "to"); }

	// One step of a smooth turn toward the rotation, for callers that call it every frame (like iTween's update functions).
	public static void RotateUpdate(GameObject target, Vector3 rotation, float time)
	{
		Transform tr = target.transform;
		Vector3 current = tr.rotation.eulerAngles;
		float smoothTime = time * 0.05f;
		float moved = 1f;
		if (smoothTime > 0f)
		{
			// SmoothDampAngle from rest: the part of the gap that is left after one frame
			float x = 2f / smoothTime * Time.deltaTime;
			float left = (1f + x) / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
			moved = 1f - left;
		}
		tr.rotation = Quaternion.Euler(current.x + Mathf.DeltaAngle(current.x, rotation.x) * moved,
			current.y + Mathf.DeltaAngle(current.y, rotation.y) * moved,
			current.z + Mathf.DeltaAngle(current.z, rotation.z) * moved);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Dispose();
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		if (!includechildren)
		{
			Stop(target);
			return;
		}
		foreach (iTween tween in target.GetComponentsInChildren<iTween>(true))
			tween.Dispose();
	}

	// type: "move", "rotate", "scale", "value", "fade", "look", optionally followed by the method ("ValueTo", "ScaleTo", "RotateBy").
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if ((tween.m_type + tween.m_method).StartsWith(type, StringComparison.OrdinalIgnoreCase))
				tween.Dispose();
		}
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween._name == name)
				tween.Dispose();
		}
	}

	public static void Pause(GameObject target, bool includechildren)
	{
		foreach (iTween tween in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
			tween.enabled = false;
	}

	public static void Resume(GameObject target, bool includechildren)
	{
		foreach (iTween tween in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>())
		{
			tween.m_lastRealTime = Time.realtimeSinceStartup;
			tween.enabled = true;
		}
	}

	// Sets the progress (0..1) of the object's tweens; a tween still in its delay starts from there.
	public static void SetPercentage(GameObject target, float percentage)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if (tween.m_stopped)
				continue;
			if (!tween.m_running)
			{
				tween.m_pendingPercentage = percentage;
				continue;
			}
			tween.m_runTime = (tween.m_reverse ? 1f - percentage : percentage) * tween.m_time;
			tween.m_percentage = percentage;
			tween.Apply();
		}
	}

	public static void PutOnPath(GameObject target, Vector3[] path, float percent) { target.transform.position = PointOnPath(path, percent); }
	public static void PutOnPath(Transform target, Vector3[] path, float percent) { target.position = PointOnPath(path, percent); }

	public static Vector3 PointOnPath(Vector3[] path, float percent) { return Interp(ControlPoints(path), percent); }

	public static float PathLength(Vector3[] path)
	{
		Vector3[] points = GetSmoothPath(path, 20);
		float length = 0f;
		for (int i = 1; i < points.Length; i++)
			length += Vector3.Distance(points[i - 1], points[i]);
		return length;
	}

	// The curve through the nodes sampled at smoothAmount points per node (first and last node included).
	public static Vector3[] GetSmoothPath(Vector3[] path, int smoothAmount)
	{
		if (path.Length < 2 || smoothAmount < 1)
			return (Vector3[])path.Clone();
		Vector3[] controlPoints = ControlPoints(path);
		int steps = path.Length * smoothAmount;
		Vector3[] points = new Vector3[steps + 1];
		for (int i = 0; i <= steps; i++)
			points[i] = Interp(controlPoints, (float)i / steps);
		return points;
	}

	// Catmull-Rom control points: the nodes with the first and last one doubled.
	private static Vector3[] ControlPoints(Vector3[] path)
	{
		Vector3[] points = new Vector3[path.Length + 2];
		Array.Copy(path, 0, points, 1, path.Length);
		points[0] = path[0];
		points[points.Length - 1] = path[path.Length - 1];
		return points;
	}

	// Each section between two nodes takes an equal share of t; beyond 0..1 the end sections are extended.
	private static Vector3 Interp(Vector3[] points, float t)
	{
		int sections = points.Length - 3;
		if (sections < 1)
			return points[1];
		int i = Mathf.Clamp(Mathf.FloorToInt(t * sections), 0, sections - 1);
		float u = t * sections - i;
		Vector3 a = points[i], b = points[i + 1], c = points[i + 2], d = points[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (c - a) * u + 2f * b);
	}

	private static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		// copied: callers clear and reuse their tables right after the call
		Hashtable copy = new Hashtable();
		foreach (DictionaryEntry entry in args)
			copy[entry.Key.ToString().ToLowerInvariant()] = entry.Value;

		iTween tween = target.AddComponent<iTween>();
		tween.m_type = type;
		tween.m_method = method;
		tween.m_args = copy;
		tween._name = copy["name"] as string ?? "";
		tween.m_delay = tween.GetFloat("delay", Defaults.delay);
		tween.m_wait = tween.m_delay;
		tween.m_ease = ToEnum(copy["easetype"], Defaults.easeType);
		tween.m_loop = ToEnum(copy["looptype"], Defaults.loopType);
		tween.m_realTime = tween.GetBool("ignoretimescale", false);
		tween.m_local = tween.GetBool("islocal", false);
		tween.m_lastRealTime = Time.realtimeSinceStartup;
	}

	private static T ToEnum<T>(object value, T fallback) where T : struct
	{
		if (value == null)
			return fallback;
		if (value is T)
			return (T)value;
		if (value is string)
			return (T)Enum.Parse(typeof(T), (string)value, true);
		return (T)Enum.ToObject(typeof(T), Convert.ToInt32(value));
	}

	// ---- The running tween ----

	private void OnEnable()
	{
		m_lastRealTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		if (m_stopped || m_args == null)
			return;

		float dt = Time.deltaTime;
		if (m_realTime)
		{
			float now = Time.realtimeSinceStartup;
			dt = now - m_lastRealTime;
			m_lastRealTime = now;
		}

		if (m_wait > 0f)
		{
			m_wait -= dt;
			if (m_wait > 0f)
				return;
			dt = -m_wait;
			m_wait = 0f;
		}

		if (!m_running)
		{
			Begin();
			if (m_stopped)
				return;
		}

		m_runTime += dt;
		bool cycleDone = m_runTime >= m_time - 1e-5f;
		float progress = cycleDone ? 1f : m_runTime / m_time;
		m_percentage = m_reverse ? 1f - progress : progress;
		Apply();
		if (m_type != "value" && m_args.Contains("onupdate"))
			CallBack("onupdate", m_args["onupdateparams"]);

		if (!cycleDone)
			return;

		m_runTime = m_time > 0f ? Mathf.Max(0f, m_runTime - m_time) : 0f;
		if (m_loop == LoopType.none)
			Dispose();
		else
		{
			if (m_loop == LoopType.pingPong)
				m_reverse = !m_reverse;
			m_wait = m_delay;
		}
		CallBack("oncomplete", m_args["oncompleteparams"]);
	}

	// Start values are taken when the tween starts (after its delay), as iTween does.
	private void Begin()
	{
		m_running = true;
		if (m_type != "value")
		{
			foreach (iTween other in GetComponents<iTween>())
			{
				if (other == this || !other.m_running || other.m_stopped || other.m_type != m_type || other.m_method != m_method)
					continue;
				if (SameArgs(other))
				{
					// the same tween asked again: the running one goes on
					Dispose();
					return;
				}
				other.Dispose();
			}
		}

		Transform tr = transform;
		float distance = 0f;
		switch (m_type)
		{
			case "move":
			{
				Vector3 current = m_local ? tr.localPosition : tr.position;
				if (m_args.Contains("path"))
				{
					List<Vector3> nodes = new List<Vector3>();
					if (m_args["path"] is Transform[])
					{
						foreach (Transform node in (Transform[])m_args["path"])
							nodes.Add(node.position);
					}
					else
						nodes.AddRange((IEnumerable<Vector3>)m_args["path"]);
					if (GetBool("movetopath", true) && (nodes.Count == 0 || nodes[0] != current))
						nodes.Insert(0, current);
					m_controlPoints = ControlPoints(nodes.ToArray());
					distance = PathLength(nodes.ToArray());
				}
				else
				{
					m_from = current;
					m_to = Axes(GetVector("position", current, false));
					distance = Vector3.Distance(m_from, m_to);
				}
				break;
			}
			case "rotate":
			case "look":
			{
				m_startRotation = m_local ? tr.localRotation : tr.rotation;
				m_from = m_startRotation.eulerAngles;
				if (m_method == "by")
				{
					m_to = m_from + GetVector("amount", Vector3.zero, false) * 360f;
					distance = Vector3.Distance(m_from, m_to);
					break;
				}
				Vector3 target;
				if (m_type == "look")
				{
					m_local = false;
					m_from = tr.rotation.eulerAngles;
					Vector3 direction = GetVector("looktarget", tr.position, false) - tr.position;
					target = direction.sqrMagnitude > 0f ? Quaternion.LookRotation(direction).eulerAngles : m_from;
				}
				else
					target = Axes(GetVector("rotation", m_from, true));
				// the short way round on each axis
				m_to = new Vector3(m_from.x + Mathf.DeltaAngle(m_from.x, target.x), m_from.y + Mathf.DeltaAngle(m_from.y, target.y), m_from.z + Mathf.DeltaAngle(m_from.z, target.z));
				distance = Vector3.Distance(m_from, m_to);
				break;
			}
			case "scale":
				m_from = tr.localScale;
				m_to = Axes(GetVector("scale", m_from, false));
				distance = Vector3.Distance(m_from, m_to);
				break;
			case "value":
			{
				object from = m_args["from"], to = m_args["to"];
				if (from is Color)
				{
					m_colorFrom = (Color)from;
					m_colorTo = (Color)to;
					Color d = m_colorTo - m_colorFrom;
					distance = Mathf.Sqrt(d.r * d.r + d.g * d.g + d.b * d.b + d.a * d.a);
				}
				else
				{
					m_from = ToVector(from);
					m_to = ToVector(to);
					distance = Vector3.Distance(m_from, m_to);
				}
				break;
			}
			case "fade":
			{
				m_renderers = GetBool("includechildren", true) ? GetComponentsInChildren<Renderer>(true) : GetComponents<Renderer>();
				m_rendererColors = new Color[m_renderers.Length];
				for (int i = 0; i < m_renderers.Length; i++)
					m_rendererColors[i] = m_renderers[i].material.color;
				m_from.x = m_renderers.Length > 0 ? m_rendererColors[0].a : 0f;
				m_to.x = GetFloat("alpha", GetFloat("amount", 0f));
				distance = Mathf.Abs(m_to.x - m_from.x);
				break;
			}
		}

		if (m_args.Contains("speed"))
		{
			float speed = GetFloat("speed", 1f);
			m_time = speed > 0f ? distance / speed : 0f;
		}
		else
			m_time = GetFloat("time", Defaults.time);

		if (m_pendingPercentage >= 0f)
		{
			m_runTime = m_pendingPercentage * m_time;
			m_pendingPercentage = -1f;
		}
	}

	private void Apply()
	{
		float e = Ease(m_ease, m_percentage);
		Transform tr = transform;
		switch (m_type)
		{
			case "move":
			{
				Vector3 position = m_controlPoints != null ? Interp(m_controlPoints, e) : Vector3.LerpUnclamped(m_from, m_to, e);
				if (m_local)
					tr.localPosition = position;
				else
					tr.position = position;

				Vector3 look = Vector3.zero;
				bool hasLook = false;
				if (m_args.Contains("looktarget"))
				{
					look = GetVector("looktarget", tr.position, false);
					hasLook = true;
				}
				else if (GetBool("orienttopath", false))
				{
					float ahead = Mathf.Min(1f, e + GetFloat("lookahead", Defaults.lookAhead));
					look = m_controlPoints != null ? Interp(m_controlPoints, ahead) : Vector3.LerpUnclamped(m_from, m_to, ahead);
					if (m_local && tr.parent != null)
						look = tr.parent.TransformPoint(look);
					hasLook = true;
				}
				if (hasLook && (look - tr.position).sqrMagnitude > 1e-10f)
					tr.rotation = Quaternion.LookRotation(look - tr.position);
				break;
			}
			case "rotate":
			case "look":
			{
				Quaternion rotation = m_method == "by"
					? m_startRotation * Quaternion.Euler((m_to - m_from) * e)
					: Quaternion.Euler(Vector3.LerpUnclamped(m_from, m_to, e));
				if (m_local)
					tr.localRotation = rotation;
				else
					tr.rotation = rotation;
				break;
			}
			case "scale":
				tr.localScale = Vector3.LerpUnclamped(m_from, m_to, e);
				break;
			case "value":
			{
				object from = m_args["from"];
				object value;
				if (from is Color)
					value = m_colorFrom + (m_colorTo - m_colorFrom) * e;
				else
				{
					Vector3 v = Vector3.LerpUnclamped(m_from, m_to, e);
					if (from is Vector3)
						value = v;
					else if (from is Vector2)
						value = new Vector2(v.x, v.y);
					else
						value = v.x;
				}
				CallBack("onupdate", value);
				break;
			}
			case "fade":
			{
				float alpha = m_from.x + (m_to.x - m_from.x) * e;
				for (int i = 0; i < m_renderers.Length; i++)
				{
					if (m_renderers[i] == null)
						continue;
					Color c = m_rendererColors[i];
					c.a = alpha;
					m_renderers[i].material.color = c;
				}
				break;
			}
		}
	}

	private void CallBack(string key, object arg)
	{
		string method = m_args[key] as string;
		if (method == null)
			return;
		GameObject receiver = gameObject;
		if (m_args.Contains(key + "target"))
		{
			receiver = m_args[key + "target"] as GameObject;
			if (receiver == null)
				return;
		}
		receiver.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}

	private void Dispose()
	{
		m_stopped = true;
		Destroy(this);
	}

	private bool SameArgs(iTween other)
	{
		if (other.m_args.Count != m_args.Count)
			return false;
		foreach (DictionaryEntry entry in m_args)
		{
			if (!other.m_args.Contains(entry.Key) || !Equals(other.m_args[entry.Key], entry.Value))
				return false;
		}
		return true;
	}

	// "x", "y", "z" set single axes of the target
	private Vector3 Axes(Vector3 v)
	{
		v.x = GetFloat("x", v.x);
		v.y = GetFloat("y", v.y);
		v.z = GetFloat("z", v.z);
		return v;
	}

	private float GetFloat(string key, float fallback)
	{
		object value = m_args[key];
		return value == null ? fallback : Convert.ToSingle(value);
	}

	private bool GetBool(string key, bool fallback)
	{
		object value = m_args[key];
		return value == null ? fallback : Convert.ToBoolean(value);
	}

	// A Vector3, or a Transform's position (its rotation's angles for rotations)
	private Vector3 GetVector(string key, Vector3 fallback, bool rotation)
	{
		object value = m_args[key];
		if (value == null)
			return fallback;
		if (value is Transform)
			return rotation ? ((Transform)value).rotation.eulerAngles : ((Transform)value).position;
		if (value is Quaternion)
			return ((Quaternion)value).eulerAngles;
		return ToVector(value);
	}

	private static Vector3 ToVector(object value)
	{
		if (value is Vector3)
			return (Vector3)value;
		if (value is Vector2)
			return new Vector3(((Vector2)value).x, ((Vector2)value).y, 0f);
		return new Vector3(Convert.ToSingle(value), 0f, 0f);
	}

	// ---- Easing: eased progress for a linear progress t (0..1) ----

	private static float Ease(EaseType type, float t)
	{
		if (type == EaseType.linear || type == EaseType.punch)
			return t;
		if (type == EaseType.spring)
			return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));

		int i = (int)type;
		int family, mode;	// mode 0 in, 1 out, 2 in-out
		if (i < 21)
		{
			family = i / 3;
			mode = i % 3;
		}
		else if (i <= (int)EaseType.easeInOutBounce)
		{
			family = 7;
			mode = i - (int)EaseType.easeInBounce;
		}
		else if (i <= (int)EaseType.easeInOutBack)
		{
			family = 8;
			mode = type == EaseType.easeInBack ? 0 : (type == EaseType.easeOutBack ? 1 : 2);
		}
		else
		{
			family = 9;
			mode = i - (int)EaseType.easeInElastic;
		}

		if (mode == 0)
			return EaseIn(family, t);
		if (mode == 1)
			return 1f - EaseIn(family, 1f - t);
		return t < 0.5f ? EaseIn(family, 2f * t) * 0.5f : 1f - EaseIn(family, 2f - 2f * t) * 0.5f;
	}

	private static float EaseIn(int family, float t)
	{
		switch (family)
		{
			case 4: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case 5: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
			case 6: return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
			case 7: return 1f - BounceOut(1f - t);
			case 8: return t * t * (2.70158f * t - 1.70158f);
			case 9: return t <= 0f ? 0f : (t >= 1f ? 1f : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * (2f * Mathf.PI / 3f)));
			default: return Mathf.Pow(t, family + 2);	// quad, cubic, quart, quint
		}
	}

	private static float BounceOut(float t)
	{
		if (t < 1f / 2.75f)
			return 7.5625f * t * t;
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
