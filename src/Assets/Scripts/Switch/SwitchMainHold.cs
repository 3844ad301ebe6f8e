/*
 * Main logic for a hold switch. Each frame it mirrors the input's progress on the cooldown bar and
 * sets the input's ready state from m_bLocked. On a completed hold it fires m_senderId.
 */
using UnityEngine;

[RequireComponent( typeof( BhvrSender ) )]
public class SwitchMainHold : SwitchMainBase
{
	#region editorProperties
	public string m_senderId = "sender";
	#endregion
	SwitchInputHold m_inputHold;

	#region MonoCallbacks
	override protected void Start()
	{
		base.Start();
		m_inputHold = (SwitchInputHold)m_input;
	}
	/// <summary>
	/// Readiness is rewritten every frame, so m_bLocked is the only way to block this switch.
	/// </summary>
	void Update()
	{
		m_cooldownBar.SetToPercentage( m_inputHold.GetProgressPercentage() );
		if ( m_bLocked )
		{
			m_input.SetReadyState( false );
		}
		else
		{
			m_input.SetReadyState( true );
		}
	}
	#endregion
	#region General Functions
	#endregion
	#region Utility Functions
	override protected void FireSwitch( bool bIsReady )
	{
		if ( bIsReady )
		{
			TriggerBase tb = gameObject.GetComponent<TriggerBase>();
			tb.Fire( new TriggerElement( m_senderId ) );
		}
	}
	#endregion
}
