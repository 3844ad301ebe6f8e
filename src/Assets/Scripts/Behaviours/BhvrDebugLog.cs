using UnityEngine;

// Debugs out a message
[RequireComponent (typeof(TriggerBase))]
public class BhvrDebugLog : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "debug";
	// String to print out
	public string 			m_textToPrint = "Hello World!";
	// Dictates whether it uses the triggerer back callback
	public bool m_runOnTriggerer = false;
	#endregion
	
	#region Private
	// Reference to trigger base
	private TriggerBase 		m_trigger;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start ()
	{
		m_trigger = GetComponent<TriggerBase>();
		// The callback is chosen once in Start; changing m_runOnTriggerer later has no effect.
		if( m_runOnTriggerer )
		{
			m_trigger.AddFireWithTriggererCallBack(m_id, OutputOnTriggerer);
		}
		else
		{
			m_trigger.AddFireCallBack(m_id, Output);
		}
	}
	
	// Called when the trigger is fired
	// Outputs to the console
	private void Output()
	{
		DoOutput(gameObject.name);	
	}
	
	// Called when the trigger is fired, passing the triggerer
	// Outputs to the console
	private void OutputOnTriggerer(GameObject triggerer)
	{
		DoOutput(triggerer.name);
	}
	
	/// <summary>
	/// Shared by both callbacks; only the printed name differs, this object's or the triggerer's.
	/// </summary>
	private void DoOutput(string objName)
	{
		Debug.Log(objName + " says \"" + m_textToPrint + "\"");
	}
	#endregion
}
