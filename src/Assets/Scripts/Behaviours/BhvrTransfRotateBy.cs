/*
 * Each firing of the trigger id starts a relative iTween rotation by m_amount, using the
 * configured delay, duration, easing and loop type. ResetToStartRotation snaps back to the world
 * rotation captured in Start.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
/// <summary>
/// Rotates the the target by the specified amount
/// </summary>
public class BhvrTransfRotateBy : MonoBehaviour
{
	public string m_id = "aniRotateBy";	
	public Vector3 m_amount = Vector3.zero;
	public float m_delay;
	public float m_duration;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;
	public iTween.LoopType m_loopType;
	
	private TriggerBase m_trigger;
	private Quaternion m_startRotation;
	
	void Start ()
    {
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,Rotate);
        // Store the value of game object's current rotation
		m_startRotation = this.transform.rotation;
	}
	
	public void Rotate()
	{
		iTween.RotateBy(this.gameObject, iTween.Hash("name", m_id,
									    "delay",	m_delay,
						    			"amount",   m_amount,
						    			"time", 	m_duration,
						    			"easetype", m_easeType,
						    			"looptype", m_loopType
						    			));
	}
	
	public void ResetToStartRotation()
	{
		// Only the rotation is set here, so a running RotateBy tween keeps going from the restored
		// rotation.
		this.transform.rotation = m_startRotation;
	}
}
