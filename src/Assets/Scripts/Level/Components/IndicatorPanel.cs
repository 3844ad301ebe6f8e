/*
 * Cross-fades between a ready sign and a not-ready sign and blinks either one, playing a sound on
 * each blink when conditions allow. Every public Start method first stops all of this panel's
 * coroutines, so only the latest animation runs. This also means any of them cuts off a continuous
 * blink.
 */
using UnityEngine;
using System.Collections;

public class IndicatorPanel : MonoBehaviour {
	public GameObject m_notReady;
	public GameObject m_ready;
	public float m_fadeDuration = 0.5f;
	public iTween.EaseType m_easingFade = iTween.EaseType.easeInOutQuart;
	public int m_blinkTimes = 3;
	public float m_blinkDuration = 0.2f;
	public bool m_blinkWhenDone;
	/// <summary>
	/// An empty id registers no callback; a set id lets other triggers show ready or not ready.
	/// </summary>
	public string m_showReadyId = string.Empty;
	public string m_showNotReadyId = string.Empty;
	public string m_audioReadyId = "audioBlinkO";
	public string m_audioNotReadyId = "audioBlinkX";
	private bool m_bDoLockedBlink;
	private TriggerBase m_triggerBase;
	/// <summary>
	/// Built only when a TriggerBase is present. Blink checks them for null, which also keeps it
	/// from firing on a missing TriggerBase.
	/// </summary>
	private TriggerElement m_triggerAudioReady;
	private TriggerElement m_triggerAudioNotReady;
	private CameraMain m_camMain;
	
	// Use this for initialization
	void Start () {
		m_triggerBase = GetComponent<TriggerBase>();
		if (m_triggerBase != null) {
			if(m_showReadyId != string.Empty) {
				m_triggerBase.AddFireCallBack(m_showReadyId, StartTweenToReady); 
			}

			if(m_showNotReadyId != string.Empty) {
				m_triggerBase.AddFireCallBack(m_showNotReadyId, StartTweenToNotReady);
			}
			m_triggerAudioReady = new TriggerElement(m_audioReadyId);
			m_triggerAudioNotReady = new TriggerElement(m_audioNotReadyId);
		}

		// Needs the main camera to have a parent that carries CameraMain.
		m_camMain = Camera.main.transform.parent.GetComponent<CameraMain>();

		// The ready sign starts fully transparent; its renderer is left as it is.
		Color c = m_ready.renderer.material.color;
		c.a = 0f;
		m_ready.renderer.material.color = c;
	}

	private IEnumerator TweenToReady()
	{
		// The renderer is enabled and its alpha zeroed first, so the fade-in always starts from
		// invisible.
		m_ready.renderer.enabled = true;

		Color startColor = m_ready.renderer.material.color;
		startColor.a = 0f;
		m_ready.renderer.material.color = startColor;
		iTween.FadeTo (m_ready, iTween.Hash ("alpha", 1f, "time", m_fadeDuration, "easetype", m_easingFade));
		iTween.FadeTo (m_notReady, iTween.Hash ("alpha", 0f, "time", m_fadeDuration, "easetype", m_easingFade));
		yield return new WaitForSeconds (m_fadeDuration);
		// The other sign is disabled only after the fade, so both show during the cross-fade.
		m_notReady.renderer.enabled = false;

		if (m_blinkWhenDone) {
			StartReadyBlink();
		}
	}

	private IEnumerator TweenToNotReady()
	{
		m_notReady.renderer.enabled = true;
		
		Color startColor = m_notReady.renderer.material.color;
		startColor.a = 0f;
		m_notReady.renderer.material.color = startColor;
		iTween.FadeTo (m_notReady, iTween.Hash ("alpha", 1f, "time", m_fadeDuration, "easetype", m_easingFade));
		iTween.FadeTo (m_ready, iTween.Hash ("alpha", 0f, "time", m_fadeDuration, "easetype", m_easingFade));
		yield return new WaitForSeconds (m_fadeDuration);
		m_ready.renderer.enabled = false;

		if (m_blinkWhenDone) {
			StartLockedBlink ();
		}
	}

	private IEnumerator LockedBlink()
	{
		m_notReady.renderer.enabled = true;
		// Each Blink takes twice m_blinkDuration; with the defaults, 3 blinks of 0.4 s last 1.2 s.
		for (int i = 0; i < m_blinkTimes; i++) {
			yield return StartCoroutine(Blink (m_notReady.renderer));
		}
	}

	private IEnumerator ReadyBlink()
	{
		m_ready.renderer.enabled = true;
		for (int i = 0; i < m_blinkTimes; i++) {
			yield return StartCoroutine(Blink (m_ready.renderer));
		}
	}

	private IEnumerator LockedBlinkContinuous()
	{
		m_notReady.renderer.enabled = true;
		m_bDoLockedBlink = true;
		// Stopping only clears the flag, so the current blink finishes with the renderer shown
		// before the loop ends.
		while (m_bDoLockedBlink) {
			yield return StartCoroutine(Blink (m_notReady.renderer));
		}
	}

	public void StopLockedBlinkContinuous()
	{
		m_bDoLockedBlink = false;
	}

	public void StartTweenToReady()
	{
		StopAllCoroutines ();
		StartCoroutine (TweenToReady ());
	}
	
	public void StartTweenToNotReady()
	{
		StopAllCoroutines ();
		StartCoroutine (TweenToNotReady ());
	}

	public void StartReadyBlink()
	{
		StopAllCoroutines ();
		StartCoroutine (ReadyBlink ());
	}

	public void StartLockedBlink()
	{
		StopAllCoroutines ();
		StartCoroutine (LockedBlink ());
	}

	public void StartLockedBlinkContinuous()
	{
		StopAllCoroutines ();
		StartCoroutine (LockedBlinkContinuous ());
	}

	public void SetToReadyStateImmediate()
	{
		Color color = m_ready.renderer.material.color;
		color.a = 1f;
		m_ready.renderer.material.color = color;
		color = m_notReady.renderer.material.color;
		color.a = 0f;
		m_notReady.renderer.material.color = color;
		m_notReady.renderer.enabled = false;
		m_ready.renderer.enabled = true;
	}

	public void SetToNotReadyStateImmediate()
	{
		Color color = m_notReady.renderer.material.color;
		color.a = 1f;
		m_notReady.renderer.material.color = color;
		color = m_ready.renderer.material.color;
		color.a = 0f;
		m_ready.renderer.material.color = color;
		m_ready.renderer.enabled = false;
		m_notReady.renderer.enabled = true;
	}

	/// <summary>
	/// Hides the renderer for the middle of a cycle lasting twice m_blinkDuration and ends with it
	/// shown. The sound is skipped while the camera is in a menu or panning.
	/// </summary>
	private IEnumerator Blink(Renderer r)
	{
		yield return new WaitForSeconds (m_blinkDuration);
		r.enabled = false;
		if (m_camMain.IsInMenu == false && m_camMain.IsPanning == false) {
			if(r == m_ready.renderer && m_triggerAudioReady != null) {
				m_triggerBase.Fire(m_triggerAudioReady);
			}
			else if(r == m_notReady.renderer && m_triggerAudioNotReady != null) {
				m_triggerBase.Fire (m_triggerAudioNotReady);
			}
		}
		yield return new WaitForSeconds (m_blinkDuration);
		r.enabled = true;
	}
}
