using UnityEngine;

// Sparks made of the particle systems on this object and its children
public class EffectSparks : MonoBehaviour
{
	public bool IsPlaying()
	{
		// Inactive children count too, so this is true while any one system plays.
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
		{
			if (particles.isPlaying)
			{
				return true;
			}
		}
		return false;
	}

	public void Run()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.Play();
		}
	}

	public void Stop()
	{
		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>(true))
		{
			particles.Stop();
		}
	}
}
