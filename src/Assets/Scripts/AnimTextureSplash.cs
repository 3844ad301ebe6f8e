/*
 * Plays a frame animation on this object's material by stepping its "_Frame" value one frame at a
 * time, every m_frameDuration seconds, from m_firstFrame to m_lastFrame. It starts when enabled if
 * m_playOnEnable is set, or when StartPlayAnim is called.
 */
using UnityEngine;
using System.Collections;

public class AnimTextureSplash : MonoBehaviour 
{
	public int m_firstFrame = 8;
	public int m_lastFrame = -1;
	public float m_frameDuration = 0.04f;
	public bool m_playOnEnable = true;
	
    private int m_frameStepDirection = 0;

    private void Start()
    {
        m_frameStepDirection = m_lastFrame - m_firstFrame;
        // Reduces the difference to a step of +1 or -1. With the defaults, -1 - 8 = -9, and -9 / 9
        // = -1, so the frames count down.
        m_frameStepDirection = m_frameStepDirection / Mathf.Abs(m_frameStepDirection);

    }

	void OnEnable()
	{
		if (m_playOnEnable)
        {
			StartPlayAnim();
		}
    }
    
	public void StartPlayAnim()
	{
		StartCoroutine(PlayAnim());
	}
	
	IEnumerator PlayAnim()
	{
		float ctr = 0;
		int currFrame = m_firstFrame;
		renderer.material.SetFloat("_Frame", (float) currFrame);
		// The loop stops only on an exact match with m_lastFrame. The coroutine yields before its
		// first step, so by then Start has set the step direction.
		while (currFrame != m_lastFrame)
		{
			yield return 0;
			
			ctr += Time.deltaTime;
			if (ctr > m_frameDuration)
			{
				ctr = 0;
				currFrame += m_frameStepDirection;
				renderer.material.SetFloat("_Frame", (float) currFrame);
			}
		}
	}
}
