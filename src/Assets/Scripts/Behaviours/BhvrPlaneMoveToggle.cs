using UnityEngine;

// Toggles the plane movement for objects like water
[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(PlaneMoveTex))]
public class BhvrPlaneMoveToggle : MonoBehaviour
{
	#region Serialized Public
	// Listens for trigger
	public string 			m_id = "moveToggle";
	#endregion
	
	#region Private
	// Trigger
	private TriggerBase m_trigger;
	// Move Tex script
	private PlaneMoveTex m_planeMove;
	#endregion

	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_trigger = GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, ToggleMove);
		m_planeMove = GetComponent<PlaneMoveTex>();
	}
	
	// Toggles PlaneMoveTex
	private void ToggleMove()
	{
		// Toggles rather than sets, so the outcome depends on the flag's state when fired; two
		// fires cancel out.
		m_planeMove.m_enabled = !m_planeMove.m_enabled;
	}
	#endregion
}
