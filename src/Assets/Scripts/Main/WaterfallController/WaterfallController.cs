/*
 * Cross-fades the renderers of this object's children one after another, either in order or at
 * random. Each StartCrossFade run fades one renderer in, holds it, then launches the next run
 * before fading its own renderer out, so consecutive renderers overlap for m_crossFadeDuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterfallController : MonoBehaviour 
{
	public bool m_random = true;
	public float m_minDuration = 1f;
	public float m_maxDuration = 2f;
	public float m_crossFadeDuration = 0.5f;
	private List<Renderer> m_renderers = new List<Renderer>();
	private List<float> m_maxAlpha = new List<float>();

	private void Start()
	{
		foreach (Transform t in transform)
		{
			if (t.renderer != null)
			{
				m_renderers.Add(t.renderer);
				// The red channel is stored as the peak level because SetAlpha writes the same
				// value to all four channels.
				m_maxAlpha.Add(t.renderer.material.color.r);
				SetAlpha(t.renderer, 0f);
			}
		}

		StartCoroutine(StartCrossFade(m_random ? UnityEngine.Random.Range(0, m_renderers.Count) : 0));
	}

	private IEnumerator StartCrossFade(int index)
	{
		float ctr = 0f;
		float playDuration = UnityEngine.Random.Range(m_minDuration, m_maxDuration);

		// Example: with playDuration 1.4 and a cross-fade of 0.5, the renderer fades in over 0 to
		// 0.5, holds until 0.9, then fades out for 0.5, so it lasts 1.4 in all.
		while (ctr < playDuration - m_crossFadeDuration)
		{
			// start fading in
			if (m_renderers[index].material.color.a < m_maxAlpha[index])
			{
				SetAlpha(m_renderers[index], ctr / m_crossFadeDuration * m_maxAlpha[index]);
			}
			else
			{
				SetAlpha(m_renderers[index], m_maxAlpha[index]);
			}

			yield return 0;
			ctr += Time.deltaTime;
		}

		// starting logic for next fade
		int newIndex = (index + 1) % m_renderers.Count;

		if (m_random)
		{
			// get a random index for us to lerp to
			int randIndex = UnityEngine.Random.Range(0, m_renderers.Count);
			// A random pick equal to the current index falls back to the sequential index + 1.
			if (randIndex != index)
			{
				newIndex = randIndex;
			}
		}

		// start next state
		StartCoroutine(StartCrossFade(newIndex));

		// cont with the fade out for current one
		ctr = 0f;
		while (ctr < m_crossFadeDuration)
		{
			SetAlpha(m_renderers[index], (1f - ctr / m_crossFadeDuration) * m_maxAlpha[index]);
			yield return 0;
			ctr += Time.deltaTime;
		}

		// end fade out, set to 0
		SetAlpha(m_renderers[index], 0f);
	}

	private void SetAlpha(Renderer r, float alpha)
	{
		Color c = r.material.color;
		c.r = c.g = c.b = c.a = alpha;
		r.material.color = c;
	}
}
