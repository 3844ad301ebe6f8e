/*
 * Each time the trigger fires its id, this calls Interrupt on the PushableBase and then passes
 * m_enable to its focus getter's SetEnableFocus.
 */
using UnityEngine;

// Attached on to the pushableObject
[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(PushableBase))]
public class BhvrSetPushable : MonoBehaviour
{
	#region Serialized Public
	public string m_id = "setPushable";
	/// <summary>
	/// Defaults to false, so an unconfigured component turns focus off.
	/// </summary>
	public bool	m_enable = false;
	#endregion
	
	#region Private
	private TriggerBase m_triggerBase;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, SetPushable);
	}	
	
	private void SetPushable()
	{
		PushableBase pb = GetComponent<PushableBase>();
		pb.Interrupt();
		pb.m_focusGetter.SetEnableFocus(m_enable);
	}
	#endregion
}
