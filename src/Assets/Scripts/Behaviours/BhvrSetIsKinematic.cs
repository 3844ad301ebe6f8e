/*
 * Sets, clears or flips isKinematic on a rigidbody when the trigger fires its id; Start registers
 * either the triggerer's rigidbody or this object's own, and both paths feed the Rigidbody
 * overload.
 */
using UnityEngine;

// Toggles the kinematic state of the rigidbody this is attached to
[RequireComponent (typeof(TriggerBase))]
public class BhvrSetIsKinematic : MonoBehaviour
{
	#region Enums
	public enum Mode
	{
		Toggle,
		TurnOn,
		TurnOff
	}
	#endregion
	
	#region Serialized Public
	public string 			m_id = "setKinematic";
	/// <summary>
	/// Defaults to TurnOff, so an unconfigured component makes the body non-kinematic.
	/// </summary>
	public Mode 		m_action = Mode.TurnOff;
	/// <summary>
	/// Read only in Start, so changing it later does not re-register the callback.
	/// </summary>
	public bool 		m_runOnTriggerer = false;
	#endregion
	
	#region Private
	// Trigger component
	private TriggerBase m_trigger;
	#endregion

	#region Private Functions
	// Use this for initialization
	void Start ()
	{
		m_trigger = GetComponent<TriggerBase>();
		if( m_runOnTriggerer )
		{
			m_trigger.AddFireWithTriggererCallBack(m_id, SetKinematicOnTriggerer);
		}
		else
		{
			m_trigger.AddFireCallBack(m_id, SetKinematic);
		}
	}
	
	// Applies the kinematic action to this object's rigidbody
	private void SetKinematic()
	{
		SetKinematic (rigidbody);
	}

	private void SetKinematicOnTriggerer(GameObject triggerer)
	{
		SetKinematic (triggerer.rigidbody);
	}

	private void SetKinematic(Rigidbody targetRigidbody)
	{
		switch(m_action)
		{
			case Mode.Toggle:
				targetRigidbody.isKinematic = !targetRigidbody.isKinematic;
				break;
			case Mode.TurnOff:
				targetRigidbody.isKinematic = false;
				break;
			case Mode.TurnOn:
				targetRigidbody.isKinematic = true;
				break;
		}
			
		// Any body left non-kinematic is woken so physics moves it at once.
		if ( !targetRigidbody.isKinematic)
		{
			targetRigidbody.WakeUp();
		}
	}
	#endregion
	
}
