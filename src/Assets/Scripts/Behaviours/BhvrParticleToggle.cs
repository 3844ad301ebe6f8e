using UnityEngine;

// Toggles the ParticleSystem found on this object
[RequireComponent (typeof(ParticleSystem))]
[RequireComponent (typeof(TriggerBase))]
public class BhvrParticleToggle : MonoBehaviour
{
	#region Serialized Public
	/// <summary>
	/// Id to listen to, and whether firing turns emission on or off.
	/// </summary>
	public string 			m_id = "particleToggle";
	public bool				m_emit = true;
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
		m_trigger.AddFireCallBack(m_id, SetEmit);
	}
	
	// Set particle emit
	private void SetEmit()
	{
		particleSystem.enableEmission = m_emit;
		// Play is called only when enabling.
		if(particleSystem.enableEmission)
		{
			particleSystem.Play();
		}
	}
	#endregion
}
