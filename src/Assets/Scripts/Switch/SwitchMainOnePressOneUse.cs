/*
 * Press switch that locks itself after its first successful use. It plays the break cue and drains
 * the bar over m_cooldown. The level-restore handler does nothing, so only Reset makes it usable
 * again.
 */
using UnityEngine;

public class SwitchMainOnePressOneUse : SwitchMainOnePress
{
	#region General Functions
	public void Reset()
	{
		m_bLocked = false;

		m_input.Reset();
		m_bIsPaused = false;
		m_cooldownCtr = 0.0f;
		m_cooldownBar.SetToPercentage( 1.0f );
	}
	public void SetUnusable()
	{
		m_bLocked = true;
		m_input.SetUnusable();
		( (SwitchAudioOneUse)m_input.m_switchAudio ).PlayBreakSound();

		// Empties the bar when the switch is made unusable outside a use.
		m_cooldownBar.SetToPercentage( 0.0f );
	}
	#endregion
	#region Utility Functions
	override protected void FireSwitch( bool bIsReady )
	{
		if ( bIsReady )
		{
			TriggerBase tb = gameObject.GetComponent<TriggerBase>();
			tb.Fire( new TriggerElement( m_senderId ) );

			SetUnusable();
			// During a use this starts at full right after SetUnusable emptied the bar, and drains
			// to 0 over m_cooldown.
			m_cooldownBar.StartCooldown( m_cooldown, false );
		}
	}
	override protected void OnLevelRestore( Message m )
	{
	}
	#endregion
}
