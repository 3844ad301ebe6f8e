/*
 * Turns plate events into named audio triggers on this object's TriggerBase, building each
 * TriggerElement once in Start.
 */
using UnityEngine;

public class PressurePlateAudio : MonoBehaviour {
	public string m_idAudioActivate = "audioActivate";
	public string m_idAudioDeactivate = "audioDeactivate";
	public string m_idAudioLoopStart = "audioLoopStart";
	public string m_idAudioLoopStop = "audioLoopStop";
	public string m_idAudioSwitchFeedback = "audioFeedback";
	private CameraMain m_camMain;
	private TriggerElement m_triggerActivate;
	private TriggerElement m_triggerDeactivate;
	private TriggerElement m_triggerLoopStart;
	private TriggerElement m_triggerLoopStop;
	private TriggerElement m_triggerFeedback;

	void Start()
	{
		m_camMain = Camera.main.transform.parent.GetComponent<CameraMain>();
		m_triggerActivate = new TriggerElement(m_idAudioActivate);
		m_triggerDeactivate = new TriggerElement (m_idAudioDeactivate);
		m_triggerLoopStart = new TriggerElement (m_idAudioLoopStart);
		m_triggerLoopStop = new TriggerElement (m_idAudioLoopStop);
		m_triggerFeedback = new TriggerElement (m_idAudioSwitchFeedback);
	}

	public void PlaySwitchActivate()
	{
		// Only the one-shot activation sound is muted while the camera is in a menu or panning;
		// the loop start fires regardless.
		if (m_camMain.IsInMenu == false && m_camMain.IsPanning == false) {
			GetComponent<TriggerBase> ().Fire (m_triggerActivate);
		}
		GetComponent<TriggerBase> ().Fire (m_triggerLoopStart);
	}
	
	public void PlaySwitchDeactivate()
	{
		// Deactivation and loop stop both fire regardless of the camera, unlike activation.
		GetComponent<TriggerBase> ().Fire (m_triggerDeactivate);
		GetComponent<TriggerBase>().Fire(m_triggerLoopStop);
	}

	public void PlaySwitchFeedback()
	{
		GetComponent<TriggerBase> ().Fire (m_triggerFeedback);
	}
}
