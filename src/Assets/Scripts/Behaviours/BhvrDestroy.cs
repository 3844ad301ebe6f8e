using UnityEngine;

// Destroy the specified game object when the trigger is fired
[RequireComponent(typeof(TriggerBase))]
public class BhvrDestroy : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "destroy";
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
		m_trigger = gameObject.GetComponent<TriggerBase>();
		// Registration is fixed in Start, so flipping m_runOnTriggerer at runtime changes nothing.
		if( m_runOnTriggerer == false )
		{
			m_trigger.AddFireCallBack(m_id, DoDestroy);
		}
		else
		{
			m_trigger.AddFireWithTriggererCallBack(m_id, DoDestroyOnTriggerer);
		}
	}
	
	// Destroy the object
	private void DoDestroy()
	{
		Destroy(gameObject);
	}

	/// <summary>
	/// Destroys the object that set off the trigger and leaves this one in place.
	/// </summary>
	private void DoDestroyOnTriggerer(GameObject triggerer)
	{
		Destroy(triggerer);
	}
	#endregion
}
