using UnityEngine;

/// <summary>
/// m_triggerBase is set only in Start, so the Play methods must not be called before this
/// component's Start has run.
/// </summary>
[RequireComponent(typeof(TriggerBase))]
public class DoorAudio : MonoBehaviour
{
	
#region HELPERS

	/// <summary>
	/// Reference to the main audio trigger.
	/// </summary>
	TriggerBase m_triggerBase;

	/// <summary>
	/// TriggerElement to fire for start-open.
	/// </summary>
	public TriggerElement m_triggerOpen = new TriggerElement("door_open");

	/// <summary>
	/// TriggerElement to fire for start-close.
	/// </summary>
	public TriggerElement m_triggerClose = new TriggerElement("door_close");

	/// <summary>
	/// TriggerElement to fire for stuck (wiggle).
	/// </summary>
	public TriggerElement m_triggerBlocked = new TriggerElement("door_blocked");

#endregion
	
	
#region PUBLIC

	/// <summary>
	/// Fires m_triggerOpen.
	/// </summary>
	public void PlayOpen()			{ m_triggerBase.Fire(m_triggerOpen); }
	
	/// <summary>
	/// Fires m_triggerClose.
	/// </summary>
	public void PlayClose()			{ m_triggerBase.Fire(m_triggerClose); }

	/// <summary>
	/// Fires m_triggerBlocked (when door is stuck).
	/// </summary>
	public void PlayBlocked()		{ m_triggerBase.Fire(m_triggerBlocked); }

#endregion


#region UNITY CALLBACKS

	/// <summary>
	/// Get things ready.
	/// </summary>
	void Start() { m_triggerBase = GetComponent<TriggerBase>(); }

#endregion

}
