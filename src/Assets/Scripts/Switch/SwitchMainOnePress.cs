/*
 * Main logic for a press switch with a timed cooldown. Update counts m_cooldownCtr down unless
 * paused and marks the input not ready while locked or cooling down. FireSwitch fires m_senderId
 * and starts the cooldown on success, or fires m_senderLockedId when the press came while not
 * ready.
 */
using UnityEngine;

[RequireComponent( typeof( BhvrSender ) )]
public class SwitchMainOnePress : SwitchMainBase
{
	#region editorProperties
	public float m_cooldown = 0.0f;
	public string m_senderId = "sender";
	public string m_senderLockedId = "senderLocked";

	#endregion
	#region Protected/Private properties
	protected bool m_bIsPaused = false;
	protected float m_cooldownCtr = 0.0f;

	#endregion
	#region MonoCallbacks
	void OnEnable()
	{
		Messenger.Listen( typeof( MessageLevelRestore ), OnLevelRestore );
	}
	void OnDisable()
	{
		Messenger.Remove( typeof( MessageLevelRestore ), OnLevelRestore );
	}
	/// <summary>
	/// The counter is clamped at 0 so the ready check sees an exact 0.
	/// </summary>
	void Update()
	{
		if ( m_cooldownCtr > 0.0f && !m_bIsPaused )
		{
			m_cooldownCtr -= Time.deltaTime;
			if ( m_cooldownCtr <= 0.0f )
			{
				m_cooldownCtr = 0.0f;
			}
		}

		if ( m_bLocked || m_cooldownCtr > 0.0f )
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
	/// <summary>
	/// A cooldown of 4 s with 1 s left gives 0.25, and the bar shows 0.75.
	/// </summary>
	public override float CooldownPercentage()
	{
		return m_cooldownCtr / m_cooldown;
	}
	public void StartCooldown()
	{
		m_cooldownCtr = m_cooldown;
		m_cooldownBar.StartCooldown( this );
	}
	public void SetCooldownPause( bool bIsPaused )
	{
		m_bIsPaused = bIsPaused;
	}
	#endregion
	#region Utility Functions
	override protected void FireSwitch( bool bIsReady )
	{
		if ( bIsReady )
		{
			TriggerBase tb = gameObject.GetComponent<TriggerBase>();
			tb.Fire( new TriggerElement( m_senderId ) );

			StartCooldown();
		}
		else
		{
			TriggerBase tb = gameObject.GetComponent<TriggerBase>();
			tb.Fire( new TriggerElement( m_senderLockedId ) );
		}
	}
	/// <summary>
	/// Clears the cooldown, shows a full bar unless the switch is locked, and resets the input.
	/// </summary>
	virtual protected void OnLevelRestore( Message m )
	{
		m_cooldownCtr = 0.0f;
		m_cooldownBar.SetToPercentage( ( m_bLocked ? 0 : 1 ) );
		m_bIsPaused = false;
		m_input.Reset();
	}
	#endregion
}
