// Stand-in for UnityEngine's AudioSource, AudioClip, AudioListener and AudioLowPassFilter (Unity is not on this machine):
// state only, no sound. A source plays for clip.length / pitch seconds of scaled time (Time.time) unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;

		public AudioClip() { }
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioSource : Behaviour
	{
		float m_pitch = 1f;
		bool m_playing;
		float m_position;				// seconds into the clip at m_stamp
		float m_stamp;
		float m_oneShotsEnd = float.NegativeInfinity;

		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;

		public AudioClip lastOneShot { get; private set; }

		public float pitch
		{
			get { return m_pitch; }
			set
			{
				if (m_playing)
				{
					m_position = Position();
					m_stamp = Time.time;
				}
				m_pitch = value;
			}
		}

		float Position() { return m_playing ? m_position + (Time.time - m_stamp) * m_pitch : m_position; }
		float Length { get { return clip != null ? clip.length : 0f; } }

		bool MainPlaying
		{
			get
			{
				if (!m_playing) return false;
				if (clip == null) return false;
				if (loop) return true;
				if (Position() < Length) return true;
				m_playing = false;
				m_position = 0f;
				return false;
			}
		}

		public bool isPlaying { get { return MainPlaying || Time.time < m_oneShotsEnd; } }

		public float time
		{
			get
			{
				if (!MainPlaying) return m_position;
				float p = Position();
				return loop && Length > 0f ? p % Length : p;
			}
			set
			{
				m_position = value;
				m_stamp = Time.time;
			}
		}

		// Play restarts a playing clip; else it goes on from time (0 after Stop or the end, kept by Pause).
		public void Play()
		{
			if (clip == null) return;
			if (MainPlaying) m_position = 0f;
			m_playing = true;
			m_stamp = Time.time;
		}
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null) return;
			lastOneShot = clip;
			if (m_pitch > 0f) m_oneShotsEnd = Mathf.Max(m_oneShotsEnd, Time.time + clip.length / m_pitch);
		}
		public void Pause()
		{
			if (!MainPlaying) return;
			m_position = Position();
			m_playing = false;
		}
		public void Stop()
		{
			m_playing = false;
			m_position = 0f;
			m_oneShotsEnd = float.NegativeInfinity;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;

		internal static void ResetState() { volume = 1f; }
	}

	public class AudioLowPassFilter : Behaviour
	{
		public float cutoffFrequency = 5000f;
	}
}
