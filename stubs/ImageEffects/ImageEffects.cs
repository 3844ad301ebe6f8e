// Stand-in for the Standard Assets image effects (PostEffectsBase, BloomAndLensFlares, NoiseAndGrain; outside code
// that no registry serves): components holding the settings the game sets. Nothing is drawn on this machine.
using UnityEngine;

public class PostEffectsBase : MonoBehaviour
{
	protected bool isSupported = true;

	// An effect that cannot run turns itself off, as the Standard Assets base does.
	protected void Start()
	{
		if (!CheckResources())
			ReportAutoDisable();
	}

	public virtual bool CheckResources()
	{
		// Neither effect here overrides this, so it always returns true and nothing disables
		// itself. The Standard Assets effects test shader support here.
		return isSupported;
	}

	protected void ReportAutoDisable()
	{
		Debug.LogWarning("The image effect " + ToString() + " has been disabled as it's not supported on the current platform.");
		enabled = false;
	}
}

public class BloomAndLensFlares : PostEffectsBase
{
	public float bloomIntensity = 1f;
	public float bloomThreshhold = 0.5f;
}

public class NoiseAndGrain : PostEffectsBase
{
	public float intensityMultiplier = 0.25f;
	public float generalIntensity = 0.5f;
	public float blackIntensity = 1f;
	public float whiteIntensity = 1f;
	public float midGrey = 0.2f;
}
