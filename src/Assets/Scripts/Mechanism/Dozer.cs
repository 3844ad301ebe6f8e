/*
 * Runs a list of panels, up to three reachable by trigger, that extend along x to m_endX while a
 * child cylinder stretches in z, then retract to their own start x and scale. Trigger callbacks
 * start and reset panels. Active panels move as a group: an extended panel waits until every
 * active panel has reached this object's trigger, and a retracted one waits until every active
 * panel has finished retracting. iTween completion callbacks drive these handoffs. Checkpoint and
 * level-restore messages save and reapply which panels are active, and extend, retract and halt
 * sounds are fired through the TriggerBase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dozer : MonoBehaviour
{
	private TriggerBase m_triggerBase;

	public string m_idStartTop = "startTop";
	public string m_idStartMid = "startMid";
	public string m_idStartBtm = "startBtm";

	public string m_idResetTop = "resetTop";
	public string m_idResetMid = "resetMid";
	public string m_idResetBtm = "resetBtm";

	public string m_idAudioExtend = "audioExtend";
	public string m_idAudioRetract = "audioRetract";
	public string m_idAudioHalt = "audioHalt";
	private TriggerElement m_triggerElementAudioExtend;
	private TriggerElement m_triggerElementAudioRetract;
	private TriggerElement m_triggerElementAudioHalt;
	
	public float m_goSpeed = 3f;
	public float m_returnSpeed = 3f;
	public float m_goScaleSpeed = 10f;
	public float m_returnScaleSpeed = 10f;
	public float m_goWaitInterval = 1f;
	public float m_returnWaitInterval = 1f;
	/// <summary>
	/// Indexed like m_movingPanels; StartTop, StartMid and StartBtm use indices 0, 1 and 2.
	/// </summary>
	public float[] m_startX = {6.5f, 7.0f, 7.5f};
	public float m_endX = 10f;
	public float m_endScale = 23f;
	public iTween.EaseType m_tweenGo = iTween.EaseType.easeOutQuad;
	public iTween.EaseType m_tweenReturn = iTween.EaseType.easeOutQuad;
	
	public List<GameObject> m_movingPanels = new List<GameObject>(3);
	/// <summary>
	/// Per-panel flags filled in Start, one entry per panel. A waiting flag marks a panel that has
	/// finished its current half-cycle and is holding for the others.
	/// </summary>
	private List<bool> m_isActive = new List<bool>();
	private List<bool> m_isWaitingToGo = new List<bool>();
	private List<bool> m_isWaitingToReturn = new List<bool>();
	
	/// <summary>
	/// Snapshot of m_isActive taken at the last checkpoint and read by OnLevelRestore.
	/// </summary>
	private List<bool> m_isActiveWhenSaved = new List<bool>();
	
	/// <summary>
	/// Start z scale of each panel's cylinder, recorded in Start and used as the retract target.
	/// </summary>
	private List<float> m_startScale = new List<float>();
	private List<GameObject> m_cylinders = new List<GameObject>();

	void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Listen(typeof(MessageCheckpointReached), OnCheckpointReached);
	}

	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Remove(typeof(MessageCheckpointReached), OnCheckpointReached);
	}

	void OnLevelRestore(Message m)
	{
		for (int i=0; i<m_movingPanels.Count; i++)
		{
			// Snaps cylinder and panel back to their start values and stops their tweens before
			// deciding, so a restore from any point of the cycle begins from rest.
			Vector3 scale = m_cylinders[i].transform.localScale;
			scale.z = m_startScale[i];
			m_cylinders[i].transform.localScale = scale;
			
			Vector3 position = m_movingPanels[i].transform.position;
			position.x = m_startX[i];
			m_movingPanels[i].transform.position = position;
			
			iTween.Stop(m_cylinders[i]);
			iTween.Stop(m_movingPanels[i]);
			// Panels active at the checkpoint restart extending at once; the others are retracted
			// and left inactive.
			if (m_isActiveWhenSaved[i])
			{
				m_isWaitingToReturn[i] = false;
				StartPanel(i);
			}
			else
			{
				ResetPanel(i);
			}
		}
	}
	
	void OnCheckpointReached(Message m)
	{
		m_isActiveWhenSaved.Clear();
		foreach (bool isActive in m_isActive)
		{
			m_isActiveWhenSaved.Add(isActive);
		}
	}
	
	void Start () 
	{
		for (int i=0; i<m_movingPanels.Count; i++)
		{
			m_isActive.Add(false);
			m_isWaitingToGo.Add(false);
			m_isWaitingToReturn.Add(false);
			// Each panel needs a child with exactly this name, and that cylinder's current z scale
			// becomes the retract target.
			m_cylinders.Add(m_movingPanels[i].transform.Find("Cylinder C 0").gameObject);
			m_startScale.Add(m_cylinders[i].transform.localScale.z);
		}
		
		
		m_triggerBase = GetComponent<TriggerBase>();
		
		m_triggerBase.AddFireCallBack(m_idStartTop, StartTop);
		m_triggerBase.AddFireCallBack(m_idStartMid, StartMid);
		m_triggerBase.AddFireCallBack(m_idStartBtm, StartBtm);
		
		m_triggerBase.AddFireCallBack(m_idResetTop, ResetTop);
		m_triggerBase.AddFireCallBack(m_idResetMid, ResetMid);
		m_triggerBase.AddFireCallBack(m_idResetBtm, ResetBtm);
		
		m_triggerElementAudioExtend = new TriggerElement(m_idAudioExtend);
		m_triggerElementAudioRetract = new TriggerElement(m_idAudioRetract);
		m_triggerElementAudioHalt = new TriggerElement(m_idAudioHalt);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		// Only world-layer colliders count, and only when the collider is one of the panels
		// themselves; any other object entering is ignored.
		if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_WORLD_ONLY))
		{
			for (int i=0; i<m_movingPanels.Count; i++)
			{
				if (other.gameObject == m_movingPanels[i])
				{
					// An active panel holds here, and once every active panel holds, all of them
					// retract together after m_returnWaitInterval. Example: panels 0 and 2 are
					// active; 0 arrives and waits, then 2 arrives and both retract.
					if (m_isActive[i])
					{			
						m_isWaitingToReturn[i] = true;
						if (AllPanelsAreWaitingToReturn())
						{
							// then return all panels
							for (int j=0; j<m_movingPanels.Count; j++)
							{
								if (m_isActive[j] && m_isWaitingToReturn[j])
								{
									PanelReturn(j, m_returnWaitInterval);
									m_isWaitingToReturn[j] = false;
								}
							}
						}
						break;
					}
					else
					{
						// An inactive panel reaching the trigger retracts at once without waiting
						// for the others.
						m_isWaitingToReturn[i] = false;
						PanelReturn(i, 0f);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps y and z and moves only x to m_endX. The completion callback is attached to the
	/// cylinder scale tween, so the halt sound fires when the stretch finishes.
	/// </summary>
	private void PanelGo(int index, float delay)
	{
		// position
 		Vector3 endPosition = m_movingPanels[index].transform.position;
		endPosition.x = m_endX;
		Hashtable param = iTween.Hash("position", endPosition, "speed", m_goSpeed, "delay", delay, "orienttopath", false, "easetype", m_tweenGo);
		iTween.MoveTo(m_movingPanels[index], param);
		
		// cylinder scale
		Vector3 endScale = m_cylinders[index].transform.localScale;
		endScale.z =  m_endScale;
		param = iTween.Hash("scale", endScale, "speed", m_goScaleSpeed, "delay", delay, "easetype", m_tweenGo, "oncomplete", "OnGoComplete", "oncompletetarget", gameObject);
		iTween.ScaleTo(m_cylinders[index], param);
		
		StartCoroutine(PlayAudioDelayed(delay, m_triggerElementAudioExtend));
	}
	
	/// <summary>
	/// The panel index travels in oncompleteparams so OnReturnComplete knows which panel finished.
	/// Unlike in PanelGo, the completion callback is attached to the position tween.
	/// </summary>
	private void PanelReturn(int index, float delay)
	{
		Hashtable tableParams = new Hashtable();
		tableParams.Add("index", index);
		
		// position
 		Vector3 endPosition = m_movingPanels[index].transform.position;
		endPosition.x = m_startX[index];
		Hashtable param = iTween.Hash("position", endPosition, "speed", m_returnSpeed, "delay", delay, "orienttopath", false, "easetype", m_tweenReturn, "oncomplete", "OnReturnComplete", "oncompletetarget", gameObject, "oncompleteparams", tableParams);
		iTween.MoveTo(m_movingPanels[index], param);
			
		// cylinder scale
		Vector3 endScale = m_cylinders[index].transform.localScale;
		endScale.z = m_startScale[index];
		param = iTween.Hash("scale", endScale, "speed", m_returnScaleSpeed, "delay", delay, "easetype", m_tweenReturn);
		iTween.ScaleTo(m_cylinders[index], param);
		
		StartCoroutine(PlayAudioDelayed(delay, m_triggerElementAudioRetract));
	}
	
	void OnGoComplete()
	{
		m_triggerBase.Fire(m_triggerElementAudioHalt);
	}
	
	void OnReturnComplete(Hashtable tableParams)
	{
		int index = (int)tableParams["index"];
		
		// A finished retraction of an active panel holds until all active panels have retracted,
		// then all extend together after m_goWaitInterval; an inactive panel just stays retracted.
		if (m_isActive[index])
		{
			m_isWaitingToGo[index] = true;
			if (AllPanelsAreWaitingToGo())
			{
				// then go with all panels
				for (int j=0; j<m_movingPanels.Count; j++)
				{
					if (m_isActive[j])
					{
						PanelGo(j, m_goWaitInterval);
						m_isWaitingToGo[j] = false;
					}
				}
			}
		}
		
		m_triggerBase.Fire(m_triggerElementAudioHalt);
	}
	
	/// <summary>
	/// Inactive panels are skipped, so with no active panel this returns true.
	/// </summary>
	private bool AllPanelsAreWaitingToReturn()
	{
		for (int i=0; i<m_movingPanels.Count; i++)
		{
			if (m_isActive[i] && (m_isWaitingToReturn[i] == false))
			{
				return false;
			}
		}
		
		return true;
	}
	
	private bool AllPanelsAreWaitingToGo()
	{
		for (int i=0; i<m_movingPanels.Count; i++)
		{
			if (m_isActive[i] && (m_isWaitingToGo[i] == false))
			{
				return false;
			}
		}	
		
		return true;
	}
	
	void StartTop()
	{
		StartPanel(0);
	}
	
	void StartMid()
	{
		StartPanel(1);
	}
	
	void StartBtm()
	{
		StartPanel(2);
	}
	
	void ResetTop()
	{
		ResetPanel(0);
	}
	
	void ResetMid()
	{
		ResetPanel(1);
	}
	
	void ResetBtm()
	{
		ResetPanel(2);
	}

	void StartPanel(int index)
	{
		// Stops pending delayed extend or retract sounds for every panel, not only this one.
		StopAllCoroutines();
		
		m_isActive[index] = true;
		// The flag stays set while this first extension runs, so AllPanelsAreWaitingToGo counts
		// this panel as ready until a group extend clears it.
		m_isWaitingToGo[index] = true;
		PanelGo(index, 0f);
	}
	
	void ResetPanel(int index)
	{
		StopAllCoroutines();
		
		PanelReturn(index, 0f);
		// Cleared after PanelReturn is started, so its later OnReturnComplete sees an inactive
		// panel and only fires the halt sound.
		m_isActive[index] = false;
		m_isWaitingToGo[index] = false;
		m_isWaitingToReturn[index] = false;
	}
	
	IEnumerator PlayAudioDelayed(float delay, TriggerElement triggerAudio)
	{
		yield return new WaitForSeconds(delay);
		
		m_triggerBase.Fire(triggerAudio);	
	}
}
