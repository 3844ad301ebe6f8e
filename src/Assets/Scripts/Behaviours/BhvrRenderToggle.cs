using UnityEngine;

// Toggles visibility of the renderer found on object
[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(Renderer))]
public class BhvrRenderToggle : MonoBehaviour
{
	#region Serialized Public
	// Listens for trigger
	public string 			m_id = "renderToggle";
	// Value of visibility desired
	public bool				m_setVisible = true;
	#endregion
	
	#region Private
	// Trigger
	private TriggerBase 		m_trigger;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start ()
	{
		m_trigger = GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, SetVisible);
	}
	
	// Sets the renderer component found on object to be visible or non-visible
	private void SetVisible()
	{
		renderer.enabled = m_setVisible;
	}
	#endregion
}
