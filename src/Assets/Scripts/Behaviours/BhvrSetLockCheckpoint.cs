using UnityEngine;
using System.Collections;

/// <summary>
/// Locks, unlocks or toggles the checkpoint on this object when fired.
/// </summary>
[RequireComponent (typeof(Checkpoint))]
[RequireComponent (typeof(TriggerBase))]
public class BhvrSetLockCheckpoint : MonoBehaviour
{
	#region Enums
	public enum Action
	{
		Lock,// Lock 
		Unlock, // Unlock
		Toggle // Either on or off
	}
	#endregion
	
	#region Serialized Public
	public string m_id 				= "setCheckpoint";
	public Action m_setTo	= Action.Unlock;
	#endregion
	
	#region Private
	// Trigger
	private TriggerBase m_trigger;
	// Checkpoint
	private Checkpoint m_checkpointToModify;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start ()
	{
		m_trigger = GetComponent<TriggerBase>();
		m_checkpointToModify = GetComponent<Checkpoint>();
		m_trigger.AddFireCallBack(m_id, ModifyCheckpoint);
	}
	
	// Modifies the checkpoint lock state
	private void ModifyCheckpoint()
	{
		switch(m_setTo)
		{
			case Action.Lock:
				m_checkpointToModify.m_locked = true;
				break;
			case Action.Unlock:
				m_checkpointToModify.m_locked = false;
				break;
			case Action.Toggle:
				m_checkpointToModify.m_locked = !m_checkpointToModify.m_locked;
				break;
		}

		// Runs on any fire that leaves it unlocked, including Unlock on a checkpoint that is
		// already unlocked.
		if(!m_checkpointToModify.m_locked)
		{
			StartCoroutine(DoUnlock());
		}
	}

	// Briefly gives the checkpoint a kinematic rigidbody for one frame (unless it has its own), then removes it
	private IEnumerator DoUnlock()
	{
		// Records whether the rigidbody is added here, so only a temporary one is destroyed and a
		// rigidbody the checkpoint already had is kept.
		bool bTemporary = m_checkpointToModify.rigidbody == null;
		if (bTemporary)
		{
			m_checkpointToModify.gameObject.AddComponent<Rigidbody>();
			m_checkpointToModify.rigidbody.isKinematic = true;
		}

		m_checkpointToModify.rigidbody.position += Vector3.zero;
		
		yield return 0;
		
		if (bTemporary)
		{
			Destroy(m_checkpointToModify.rigidbody);
		}
	}
	#endregion
}
