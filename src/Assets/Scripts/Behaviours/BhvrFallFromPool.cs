using UnityEngine;

/// <summary>
/// Drops the falling physics pool to a target position when fired.
/// </summary>
[RequireComponent (typeof(TriggerBase))]
public class BhvrFallFromPool : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "fall";
	// Transform to go to when fallen
	public Transform 		m_fallTargetTransform;
	#endregion
	
	#region Private
	// Trigger component
	private TriggerBase m_triggerBase;
	#endregion

	#region Private Functions
	// Use this for initialization
	void Start () 
	{	
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, Fall);
	}
	
	// Tells "FallingPhysicsPool" to drop to the fall position
	private void Fall()
	{
		// The target's position is read at fire time, not at Start.
		FallingPhysicsPool.Instance.StartFall(m_fallTargetTransform.position);
	}
	#endregion
}
