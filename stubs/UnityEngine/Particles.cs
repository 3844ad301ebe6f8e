// Stand-in for UnityEngine's ParticleSystem (Unity is not on this machine): play state only, no particles.
// Play, Stop and Clear act on the child systems too, as Unity's withChildren default.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		bool m_playing;

		public bool enableEmission = true;
		public bool isPlaying { get { return m_playing; } }

		public void Play()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = true;
		}
		public void Stop()
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = false;
		}
		// There are no particles to remove.
		public void Clear() { }
	}
}
