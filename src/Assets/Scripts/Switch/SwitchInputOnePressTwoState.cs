/*
 * Two-position variant that tracks Left or Right in m_state and keeps the left-right animation's
 * LRState matching it. After a successful use or a direct Flip it switches to the other state.
 */
using UnityEngine;
using System.Collections;

public class SwitchInputOnePressTwoState : SwitchInputOnePress
{
	public SwitchLRState m_state;

	override protected IEnumerator PlaySoundAndAnim( bool bIsReady, CharacterAnimation charAnim )
	{
		// Uses the state as the audio set index, so m_audioSets needs a set for each state value.
		m_switchAudio.Play( bIsReady, (int)m_state );
		SwitchAnimLeftRight switchAnimLR = (SwitchAnimLeftRight)m_switchAnimation;
		// Set before StartAnim so that Flip rotates away from the side the switch is actually on.
		switchAnimLR.LRState = m_state;
		yield return StartCoroutine( m_switchAnimation.StartAnim( charAnim, bIsReady ) );

		// The state toggles before the callbacks run in Fire, so the main switch sees the new
		// side.
		if ( bIsReady )
		{
			if ( m_state == SwitchLRState.Left )
			{
				m_state = SwitchLRState.Right;
			}
			else
			{
				m_state = SwitchLRState.Left;
			}
			switchAnimLR.LRState = m_state;
		}
	}
	/// <summary>
	/// Flips and toggles the state with no character, sound or callback.
	/// </summary>
	public void Flip( bool bAnimate )
	{
		SwitchAnimLeftRight switchAnimLR = (SwitchAnimLeftRight)m_switchAnimation;
		switchAnimLR.Flip( bAnimate );

		if ( m_state == SwitchLRState.Left )
		{
			m_state = SwitchLRState.Right;
		}
		else
		{
			m_state = SwitchLRState.Left;
		}
		switchAnimLR.LRState = m_state;
	}
}
