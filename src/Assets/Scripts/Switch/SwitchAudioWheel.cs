/*
 * Adds turn-start and turn-stop cues for the wheel switch. Each fires its id on the sibling
 * TriggerBase, in addition to the inherited success and failure sets.
 */
using UnityEngine;

public class SwitchAudioWheel : SwitchAudio
{
	#region editorProperties
	public string m_idTurn = "switchTurn";
	public string m_idStop = "switchTurnStop";

	#endregion
	#region General Functions
	public void PlayTurning()
	{
		PlayByID( m_idTurn );
	}
	public void StopTurning()
	{
		PlayByID( m_idStop );
	}
	void PlayByID( string id )
	{
		TriggerBase tb = gameObject.GetComponent<TriggerBase>();
		tb.Fire( new TriggerElement(id) );
	}
	#endregion
	#region Utility Functions
	#endregion
}
