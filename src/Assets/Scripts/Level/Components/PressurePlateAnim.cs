/*
 * Slides four groups of bars around the plate in a repeating stroke while pressed, and passes
 * switch feedback on to its TriggerBase. Start records each bar's home position, and Update
 * offsets every bar from home by one shared counter. PressurePlateMain turns the stroke on and off
 * through IsPlaying.
 */
using UnityEngine;
using System.Collections.Generic;

public class PressurePlateAnim : MonoBehaviour {
	public float m_animSpeed = 1f;
	public float m_barTravelAmount = 0.75f / 2f;
	public List<Transform> m_uiBarsTop = new List<Transform>();
	public List<Transform> m_uiBarsRight = new List<Transform>();
	public List<Transform> m_uiBarsBtm = new List<Transform>();
	public List<Transform> m_uiBarsLeft = new List<Transform>();
	private bool m_bIsPlaying;
	private float m_ctr;
	private List<Vector3> m_startPosTop = new List<Vector3>();
	private List<Vector3> m_startPosRight = new List<Vector3>();
	private List<Vector3> m_startPosBtm = new List<Vector3>();
	private List<Vector3> m_startPosLeft = new List<Vector3>();
	public string m_idSwitchFeedback = "switchFeedback";
	private TriggerElement m_triggerSwitchFeedback;
	
	// Use this for initialization
	void Start () {
		// The loop runs over the top list's count, so the other three lists need at least as many
		// entries.
		for (int i = 0; i < m_uiBarsTop.Count; i++) {
			m_startPosTop.Add (m_uiBarsTop[i].transform.localPosition);
			m_startPosRight.Add (m_uiBarsRight[i].transform.localPosition);
			m_startPosBtm.Add (m_uiBarsBtm[i].transform.localPosition);
			m_startPosLeft.Add (m_uiBarsLeft[i].transform.localPosition);

		}
		m_triggerSwitchFeedback = new TriggerElement (m_idSwitchFeedback);
	}
	
	// Update is called once per frame
	void Update () {
		// After IsPlaying goes false, a nonzero counter keeps running until it wraps to 0, so the
		// bars finish their stroke and land home. With the defaults a stroke is 0.375 units long
		// and takes 0.375 s.
		if (m_bIsPlaying || m_ctr > 0f) {
			m_ctr += m_animSpeed * Time.deltaTime;
			if (m_ctr > m_barTravelAmount) {
				m_ctr = 0f;
			}
			for (int i = 0; i < m_uiBarsTop.Count; i++) {
				// Top bars move right, right bars back, bottom bars left and left bars forward, so
				// each group circulates around the plate.
				m_uiBarsTop[i].transform.localPosition = m_startPosTop[i] + Vector3.right * m_ctr;
				m_uiBarsRight[i].transform.localPosition = m_startPosRight[i] + Vector3.back * m_ctr;
				m_uiBarsBtm[i].transform.localPosition = m_startPosBtm[i] + Vector3.left * m_ctr;
				m_uiBarsLeft[i].transform.localPosition = m_startPosLeft[i] + Vector3.forward * m_ctr;
			}
		}
	}

	public bool IsPlaying {
		set {
			m_bIsPlaying = value;
		}
	}

	public void PlaySwitchFeedback()
	{
		GetComponent<TriggerBase> ().Fire (m_triggerSwitchFeedback);
	}
}
