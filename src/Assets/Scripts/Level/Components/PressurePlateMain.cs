/*
 * Turns colliders resting on the plate into start and stop triggers after a hold time.
 * OnTriggerEnter and OnTriggerExit keep a list of solid colliders on the masked layers. The first
 * arrival starts a coroutine that counts m_ctr up to m_durationToActivate, and the last departure
 * starts one that counts it back to 0. Each coroutine replaces the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PressurePlateMain : MonoBehaviour {
	public float m_durationToActivate = 0.3f;
	public LayerMask m_mask = Settings.LAYERMASK_WORLD_ONLY | Settings.LAYERMASK_CHARACTER_ONLY;
	/// <summary>
	/// Distinct solid colliders on the plate; the Contains checks keep repeated enter or exit
	/// events from miscounting.
	/// </summary>
	private List<Collider> m_listCollider = new List<Collider>();
	public string m_idStart = "senderStart";
	public string m_idStop = "senderStop";
	public PressurePlateAnim m_anim;
	public PressurePlateAudio m_audio;
	private TriggerElement m_triggerStart;
	private TriggerElement m_triggerStop;
	private float m_ctr;
	private bool m_bIsPressed;

	void Start()
	{
		m_triggerStart = new TriggerElement(m_idStart);
		m_triggerStop = new TriggerElement(m_idStop);
	}

	void OnTriggerEnter(Collider other)
	{
		if (Utility.isObjectInLayer (other.gameObject, m_mask) && !other.isTrigger && !m_listCollider.Contains (other)) {
			if (m_listCollider.Count == 0) {
				StopAllCoroutines();
				m_audio.PlaySwitchActivate();
				StartCoroutine(UpdateIncreasing());
			}
			m_listCollider.Add (other);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if (Utility.isObjectInLayer (other.gameObject, m_mask) && !other.isTrigger && m_listCollider.Contains (other)) {
			m_listCollider.Remove (other);
			if (m_listCollider.Count == 0) {
				StopAllCoroutines();
				m_audio.PlaySwitchDeactivate();
				StartCoroutine (UpdateDecreasing ());
			}
		}
	}

	private IEnumerator UpdateIncreasing()
	{
		// The counter resumes from wherever a decrease left it. The yield comes before the add, so
		// the first frame adds nothing.
		while (m_ctr < m_durationToActivate) {
			yield return 0;
			m_ctr += Time.deltaTime;
		}

		m_ctr = m_durationToActivate;
		m_anim.IsPlaying = true;
		// m_bIsPressed makes start and stop alternate. A 0.2 s touch under the default 0.3 s
		// counts up to 0.2 and back down without firing either.
		if (m_bIsPressed == false) {
			GetComponent<TriggerBase>().Fire(m_triggerStart);
			PlaySwitchFeedback();
			m_bIsPressed = true;
		}
	}

	private IEnumerator UpdateDecreasing()
	{
		while (m_ctr > 0f) {
			yield return 0;
			m_ctr -= Time.deltaTime;
		}
		
		m_ctr = 0f;
		m_anim.IsPlaying = false;
		if (m_bIsPressed == true) {
			GetComponent<TriggerBase>().Fire(m_triggerStop);
			PlaySwitchFeedback();
			m_bIsPressed = false;
		}
	}

	private void PlaySwitchFeedback()
	{
		m_anim.PlaySwitchFeedback ();
		m_audio.PlaySwitchFeedback ();
	}
}
