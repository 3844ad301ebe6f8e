using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Fades the screen out (MessageStartFadeout) or in (MessageStartFadein) over m_fadeDuration,
// through its renderer's material alpha if it has one, then calls the message's callback.
// Fades asked for while one runs wait their turn, so every callback is called.
// Runs on unscaled time: a fade also ends while the game is frozen (Time.timeScale 0).
public class ScreenFadeTransition : MonoBehaviour
{
	private class Fade
	{
		public float m_targetAlpha;
		public SystemConstants.CbNoParam m_cb;
		public bool m_bFadeAudio;
	}

	public float m_fadeDuration = Settings.DEFAULT_SCREEN_FADE_DURATION;

	// Fades asked for; the first one is running
	private Queue<Fade> m_fades = new Queue<Fade>();
	private float m_alpha;

	public bool IsFading
	{
		get { return m_fades.Count > 0; }
	}

	void Awake()
	{
		SetAlpha(0f);
	}

	void OnEnable()
	{
		Messenger.Listen(typeof(MessageStartFadeout), OnFadeout);
		Messenger.Listen(typeof(MessageStartFadein), OnFadein);
	}

	void OnDisable()
	{
		Messenger.Remove(typeof(MessageStartFadeout), OnFadeout);
		Messenger.Remove(typeof(MessageStartFadein), OnFadein);
	}

	// A level load clears the Messenger: listen again if this GUI persisted, and show the new scene.
	void OnLevelWasLoaded(int level)
	{
		OnEnable();
		SetAlpha(0f);
	}

	void OnFadeout(Message msg)
	{
		MessageStartFadeout fadeout = (MessageStartFadeout)msg;
		Add(1f, fadeout.CbAfterFadeout, fadeout.FadeAudio);
	}

	void OnFadein(Message msg)
	{
		MessageStartFadein fadein = (MessageStartFadein)msg;
		Add(0f, fadein.CbAfterFadeout, fadein.FadeAudio);
	}

	void Add(float targetAlpha, SystemConstants.CbNoParam cb, bool bFadeAudio)
	{
		Fade fade = new Fade();
		fade.m_targetAlpha = targetAlpha;
		fade.m_cb = cb;
		fade.m_bFadeAudio = bFadeAudio;
		m_fades.Enqueue(fade);

		if (m_fades.Count == 1)
		{
			StartCoroutine(DoFade());
		}
	}

	IEnumerator DoFade()
	{
		Fade fade = m_fades.Peek();
		if (fade.m_bFadeAudio)
		{
			if (fade.m_targetAlpha > 0f)
			{
				AudioManager.Instance.FadeOutAllLayers(m_fadeDuration);
			}
			else
			{
				AudioManager.Instance.FadeInAllLayers(m_fadeDuration);
			}
		}

		float startAlpha = m_alpha;
		float startTime = Time.realtimeSinceStartup;
		float progress = 0f;
		while (progress < 1f)
		{
			yield return null;
			progress = (m_fadeDuration > 0f) ? Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / m_fadeDuration) : 1f;
			SetAlpha(startAlpha + (fade.m_targetAlpha - startAlpha) * progress);
		}

		// Start the next fade before the callback, which may ask for another one
		m_fades.Dequeue();
		if (m_fades.Count > 0)
		{
			StartCoroutine(DoFade());
		}
		if (fade.m_cb != null)
		{
			fade.m_cb();
		}
	}

	void SetAlpha(float alpha)
	{
		m_alpha = alpha;
		if (renderer != null)
		{
			Color colour = renderer.material.color;
			colour.a = alpha;
			renderer.material.color = colour;
		}
	}
}
