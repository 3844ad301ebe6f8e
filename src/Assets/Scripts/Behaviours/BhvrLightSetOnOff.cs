using UnityEngine;

// Set lights on or off
[RequireComponent (typeof(Light))]
[RequireComponent (typeof(TriggerBase))]
public class BhvrLightSetOnOff : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "light_set_on";
	// To turn on or off
	public bool				m_setTo = true;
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
		m_trigger.AddFireCallBack(m_id, SetLight);
	}
	
	// Set light
	private void SetLight()
	{
		// A flicker on the same object follows the setting: started when turning on, stopped when
		// turning off.
		BhvrLightFlicker flicker = GetComponent<BhvrLightFlicker>();
		if(flicker != null)
		{
			if( m_setTo == true )
			{
				flicker.StartFlicker();
			}
			else
			{
				flicker.StopFlicker();
			}
		}
		// The flicker's first key is applied before this line, so this value holds until the
		// flicker's later keys.
		light.enabled = m_setTo;
	}
	#endregion
}
