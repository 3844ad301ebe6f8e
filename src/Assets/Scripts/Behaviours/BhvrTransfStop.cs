/*
 * Stops the iTween tweens on this object whose name equals m_targetID when the trigger id fires.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
/// <summary>
/// Stops the target from moving
/// </summary>
public class BhvrTransfStop : MonoBehaviour
{
	public string		m_id = "aniStop";
	public string		m_targetID;
	
	private TriggerBase	m_trigger;
	
	void Start()
	{
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,Stop);
	}
	
	void Stop()
	{
		iTween.StopByName(this.gameObject, m_targetID);
	}
}
