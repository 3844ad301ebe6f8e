/*
 * Hold switch that locks itself after its first completed hold. Reset unlocks it, and the
 * level-restore handler does nothing.
 */
using UnityEngine;

public class SwitchMainHoldOneUse : SwitchMainHold
{
	#region MonoCallbacks
	void OnEnable()
	{
		Messenger.Listen( typeof( MessageLevelRestore ), OnLevelRestore );
	}
	void OnDisable()
	{
		Messenger.Remove( typeof( MessageLevelRestore ), OnLevelRestore );
	}
	#endregion
	#region General Functions
	/// <summary>
	/// Unlocks, resets the input and shows a full bar. SwitchMainHold.Update rewrites the bar from
	/// progress on each frame.
	/// </summary>
	public void Reset()
	{
		m_bLocked = false;

		m_input.Reset();
		m_cooldownBar.SetToPercentage( 1.0f );
	}
	public void SetUnusable()
	{
		m_bLocked = true;
		m_input.SetUnusable();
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
		}
	}
	protected void OnLevelRestore( Message m )
	{
	}
	#endregion
}
