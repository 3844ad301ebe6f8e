using UnityEngine;

// Toggles the plane animation found on same object
[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(PlaneAnimTex))]
public class BhvrPlaneAnimToggle : MonoBehaviour
{
	#region Serialized Public
	// Listens for trigger
	public string 			m_id = "animToggle";
	#endregion
	
	#region Private
	// Trigger
	private TriggerBase 		m_trigger;
	// Plane animation
	private PlaneAnimTex m_planAnim;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_trigger = GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, ToggleAnim);
		m_planAnim = GetComponent<PlaneAnimTex>();
	}
	
	// Toggles PlaneAnimTex
	private void ToggleAnim()
	{
		m_planAnim.m_enabled = !m_planAnim.m_enabled;
	}
	#endregion
}
