using UnityEngine;

// Toggle the active state of the gameobject this is attached to
[RequireComponent (typeof(TriggerBase))]
public class BhvrSetActive : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "setActive";
	// Action to perform
	public bool				m_setToActive = false;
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
		m_triggerBase.AddFireCallBack(m_id, SetActive);
	}
	
	// Set active to given value
	private void SetActive()
	{
		// Sets rather than toggles, so firing again with the same setting changes nothing.
		gameObject.SetActive(m_setToActive);
	}
	#endregion
}
