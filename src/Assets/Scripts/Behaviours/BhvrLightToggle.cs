using UnityEngine;

// Immediately toggles the attached "Light"
[RequireComponent (typeof(Light))]
[RequireComponent (typeof(TriggerBase))]
public class BhvrLightToggle : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "light_toggle";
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
		m_trigger.AddFireCallBack(m_id, ToggleLight);
	}
	
	// Toggle light
	private void ToggleLight()
	{
		// Flips whatever state the light has now, including one left by another behaviour.
		light.enabled = !light.enabled;
	}
	#endregion
}
