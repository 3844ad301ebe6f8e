/*
 * Adds a break cue to switch audio. It fires m_triggerIdBreak when a one-use switch is made
 * unusable.
 */
using UnityEngine;

public class SwitchAudioOneUse : SwitchAudio
{
	#region editorProperties
	public string m_triggerIdBreak = "switchBreak";
	#endregion
	#region General Functions
	public void PlayBreakSound()
	{
		TriggerBase tb = gameObject.GetComponent<TriggerBase>();
		tb.Fire( new TriggerElement( m_triggerIdBreak ) );
	}
	#endregion
	#region Utility Functions
	#endregion
}
