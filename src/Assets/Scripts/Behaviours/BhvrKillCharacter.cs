/*
 * Kills the active character when the trigger fires its id, by sending a death message unless the
 * character's light handler already reports it dead.
 */
using UnityEngine;

[RequireComponent (typeof(TriggerBase))]
public class BhvrKillCharacter : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "killPlayer";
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
		m_trigger.AddFireCallBack(m_id, KillPlayer);
	}
	
	// Kills the player
	private void KillPlayer()
	{
		CharacterLightHandler charLightHandler = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterLightHandler>();
		// The isDead check stops repeated fires from sending the message twice.
		if (!charLightHandler.isDead)
		{
			new MessageCharacterDies(charLightHandler.gameObject);
		}
	}
	#endregion
}
