// Stand-in for UnityEngine's Animation, AnimationState and AnimationClip (Unity is not on this machine): state only.
// A state plays for clip.length / speed seconds of scaled time (Time.time); nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }

	public class AnimationClip : Object
	{
		public float length;

		public AnimationClip() { }
		public AnimationClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	[Serializable]
	public class AnimationState
	{
		bool m_on;
		float m_time;			// time at m_stamp
		float m_stamp;			// Time.time from which the state runs (later for a queued state)
		float m_speed = 1f;

		public string name;
		public AnimationClip clip;
		internal string source;	// the state a queued clone was made from

		AnimationState() { }
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
			source = name;
		}

		public float length { get { return clip != null ? clip.length : 0f; } }
		float Raw() { return m_on ? m_time + Mathf.Max(0f, Time.time - m_stamp) * m_speed : m_time; }

		// A non-looping state that has run its length stops and rewinds, as Unity.
		void Settle()
		{
			if (!m_on) return;
			float raw = Raw();
			if ((m_speed > 0f && raw >= length) || (m_speed < 0f && raw <= 0f))
			{
				m_on = false;
				m_time = 0f;
			}
		}
		void Fold()
		{
			if (m_on && Time.time > m_stamp)
			{
				m_time = Raw();
				m_stamp = Time.time;
			}
		}

		internal bool Playing { get { Settle(); return m_on && Time.time >= m_stamp; } }
		internal void Start(float at)
		{
			Settle();
			if (m_on) return;
			m_on = true;
			m_stamp = at;
		}
		internal void Stop()
		{
			m_on = false;
			m_time = 0f;
		}
		// When this state would end if left alone.
		internal float EndTime
		{
			get
			{
				if (m_speed <= 0f) return float.PositiveInfinity;
				return Mathf.Max(m_stamp, Time.time) + (length - Raw()) / m_speed;
			}
		}

		public bool enabled
		{
			get { Settle(); return m_on; }
			set { if (value) Start(Time.time); else { m_time = Raw(); m_on = false; } }
		}
		public float speed
		{
			get { return m_speed; }
			set { Settle(); Fold(); m_speed = value; }
		}
		public float time
		{
			get
			{
				Settle();
				return Raw();
			}
			set
			{
				Settle();
				m_time = value;
				if (m_on && Time.time > m_stamp) m_stamp = Time.time;
			}
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_states = new List<AnimationState>();
		List<AnimationState> m_queued = new List<AnimationState>();

		public AnimationClip clip;

		public AnimationState this[string name]
		{
			get
			{
				foreach (AnimationState s in m_states) if (s.name == name) return s;
				return null;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState state = this[newName];
			if (state != null)
				state.clip = clip;
			else
				m_states.Add(new AnimationState(newName, clip));
			if (this.clip == null) this.clip = clip;
		}
		public int GetClipCount() { return m_states.Count; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_states).GetEnumerator(); }

		IEnumerable<AnimationState> All()
		{
			m_queued.RemoveAll(s => !s.enabled);
			List<AnimationState> all = new List<AnimationState>(m_states);
			all.AddRange(m_queued);
			return all;
		}
		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in All()) if (s.Playing) return true;
				return false;
			}
		}
		public bool IsPlaying(string name)
		{
			foreach (AnimationState s in All()) if (s.source == name && s.Playing) return true;
			return false;
		}

		AnimationState Find(string name)
		{
			AnimationState state = this[name];
			if (state == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return state;
		}
		// The default clip's state (added if the clip has none).
		AnimationState DefaultState()
		{
			if (clip == null) return null;
			foreach (AnimationState s in m_states) if (s.clip == clip) return s;
			AnimationState state = this[clip.name];
			if (state == null)
			{
				AddClip(clip, clip.name);
				state = this[clip.name];
			}
			return state;
		}
		// There is one layer, so StopSameLayer and StopAll both stop every other state.
		void StopOthers(AnimationState keep)
		{
			foreach (AnimationState s in All()) if (s != keep) s.Stop();
			m_queued.Clear();
		}
		bool Start(AnimationState state)
		{
			if (state == null) return false;
			StopOthers(state);
			state.Start(Time.time);
			return true;
		}

		public bool Play() { return Start(DefaultState()); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) { return Start(Find(animation)); }
		// The fade is not simulated: the state starts at once and the others stop.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Start(Find(animation)); }
		// A clone of the state plays now, or once every playing state has ended.
		public AnimationState CrossFadeQueued(string animation, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = Find(animation);
			if (state == null) return null;
			AnimationState clone = new AnimationState(state.name + " - Queued Clone", state.clip);
			clone.source = state.name;
			clone.speed = state.speed;
			float at = Time.time;
			if (queue == QueueMode.PlayNow)
				StopOthers(null);
			else
				foreach (AnimationState s in All()) if (s.enabled) at = Mathf.Max(at, s.EndTime);
			m_queued.Add(clone);
			clone.Start(at);
			return clone;
		}
	}
}
