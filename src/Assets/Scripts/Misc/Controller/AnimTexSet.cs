// One animation of a PlaneAnimTex: frames startFrame..endFrame (from 1) at SPF seconds per frame,
// then a delay (fixed or random) and a scale (fixed or random) for the set.
[System.Serializable]
public class AnimTexSet
{
	public int startFrame = 1;
	public int endFrame = 1;
	public int index;
	public float SPF;
	public float delay;
	public float minDelay;
	public float maxDelay;
	public float scale = 1f;
	public float minScale = 1f;
	public float maxScale = 1f;
	public bool randDelay;
	public bool randScale;
}
