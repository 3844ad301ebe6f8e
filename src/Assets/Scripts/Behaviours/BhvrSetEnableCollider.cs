using UnityEngine;

// Toggles the enable state of the collider this is attached to
[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(Collider))]
public class BhvrSetEnableCollider : MonoBehaviour
{
	#region Enums
	// Possible actions on the collider
	public enum Mode
	{
		Toggle,// Either on or off
		TurnOn,// Just on
		TurnOff// Just off
	}
	#endregion

	#region Serialized Public
	// Id to listen to
	public string 			m_id = "setEnableCollider";
	// Action to perform
	public Mode 			m_action = Mode.TurnOff;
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
		m_trigger.AddFireCallBack(m_id, SetEnable);
	}
	
	// Toggles the collider's enable state
	private void SetEnable()
	{
		// Toggle flips the current state; TurnOn and TurnOff set it regardless.
		switch(m_action)
		{
		case Mode.Toggle:
			collider.enabled = !collider.enabled;
			break;
		case Mode.TurnOff:
			collider.enabled = false;
			break;
		case Mode.TurnOn:
			collider.enabled = true;
			break;
		}
			
		// Runs only when the collider ends up enabled and a rigidbody is present; MovePosition to
		// the current position puts the body through the next physics step without moving it.
		if (collider.enabled && rigidbody != null)
		{
			rigidbody.MovePosition(rigidbody.position);
		}
	}
	#endregion
}
