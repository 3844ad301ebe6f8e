using UnityEngine;

// Sets the movable property of the character's move script.
// Will make character stop if set to false.
[RequireComponent (typeof(TriggerBase))]
public class BhvrCharMoveSet : MonoBehaviour
{
	#region Enums
	// Possible actions on the character's movement
	public enum Mode
	{
		Toggle,// Either on or off
		TurnOn,// Just on
		TurnOff// Just off
	}
	#endregion

	#region Serialized Public
	// Id to listen to
	public string 			m_id = "setCharMove";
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
		// Looked up on every fire, so a character made active after Start is still the one
		// affected.
		m_trigger = GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, SetCharMove);
	}
	
	// Toggles the character's move
	private void SetCharMove()
	{
		CharacterMove moveScript = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>();
		
		switch(m_action)
		{
		case Mode.Toggle:
			moveScript.movable = !moveScript.movable;
			break;
		case Mode.TurnOff:
			moveScript.movable = false;
			break;
		case Mode.TurnOn:
			moveScript.movable = true;
			break;
		}
		
		// Checked after the switch so a Toggle that ends at false also stops the character, not
		// only TurnOff.
		if( moveScript.movable == false )
		{
			moveScript.StopDead();
		}
	}
	#endregion
}
