/*
 * Two-state press switch that sends a different id and uses a different cooldown for each side.
 * The state is read from m_switchInput after the input has already toggled it.
 */
using UnityEngine;

public class SwitchMainOnePressTwoState : SwitchMainOnePress
{
	public SwitchInputOnePressTwoState m_switchInput;
	public string m_senderId2 = "sender2";
	public float m_cooldown2 = 2.0f;

	#region General Functions
	/// <summary>
	/// Divides by the cooldown that FireSwitch set for the same state, so the bar fraction matches
	/// the counter.
	/// </summary>
	public override float CooldownPercentage()
	{
		if ( m_switchInput.m_state == SwitchLRState.Right )
		{
			return m_cooldownCtr / m_cooldown;
		}
		else
		{
			return m_cooldownCtr / m_cooldown2;
		}
	}

	#endregion
	#region Utility Functions
	override protected void FireSwitch( bool bIsReady )
	{
		if ( bIsReady )
		{
			TriggerBase tb = gameObject.GetComponent<TriggerBase>();
			// Right means the lever has just moved to the right, and it uses m_senderId with
			// m_cooldown. Left uses m_senderId2 with m_cooldown2.
			if ( m_switchInput.m_state == SwitchLRState.Right )
			{
				tb.Fire( new TriggerElement( m_senderId ) );
				m_cooldownCtr = m_cooldown;
			}
			else
			{
				tb.Fire( new TriggerElement( m_senderId2 ) );
				m_cooldownCtr = m_cooldown2;
			}

			m_cooldownBar.StartCooldown( this );
		}
		else
		{
			TriggerBase tb = gameObject.GetComponent<TriggerBase>();
			tb.Fire( new TriggerElement( m_senderLockedId ) );
		}
	}

	/// <summary>
	/// Casts m_input, not m_switchInput, so the input found in the children needs to be the
	/// two-state type.
	/// </summary>
	public void Flip( bool bAnimate )
	{
		( (SwitchInputOnePressTwoState)m_input ).Flip( bAnimate );
	}
	#endregion
}
