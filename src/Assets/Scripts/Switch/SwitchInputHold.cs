/*
 * Runs a wheel switch that must be held. While Interact is held, m_progressCtr grows until it
 * reaches m_holdDuration. That fires the callback and external trigger and starts m_cooldownCtr.
 * When the key is released early, Update decays the progress and turns the wheel back. Update
 * spins the wheel from the firing flag and the two counters, and SwitchMainHold shows
 * GetProgressPercentage on the bar.
 */
using UnityEngine;
using System.Collections;

public class SwitchInputHold : SwitchInputBase
{
	float m_progressCtr = 0.0f;
	float m_cooldownCtr = 0.0f;
	SwitchAnimWheel m_animWheel;
	SwitchAudioWheel m_audioWheel;

	[HideInInspector]
	public float m_holdDuration = 5.0f;
	[HideInInspector]
	public float m_cooldownDuration = 5.0f;
	[HideInInspector]
	public float m_decayRate = 1.0f;

	#region MonoCallbacks
	/// <summary>
	/// Listens for level restore as well as character death.
	/// </summary>
	void OnEnable()
	{
		Messenger.Listen( typeof( MessageCharacterDies ), OnDeath );
		Messenger.Listen( typeof( MessageLevelRestore ), OnLevelRestore );
	}
	void OnDisable()
	{
		Messenger.Remove( typeof( MessageCharacterDies ), OnDeath );
		Messenger.Remove( typeof( MessageLevelRestore ), OnLevelRestore );
	}
	override protected void Start()
	{
		base.Start();
		// The casts need the animation to be a SwitchAnimWheel and the audio a SwitchAudioWheel.
		m_animWheel = (SwitchAnimWheel)m_switchAnimation;
		m_audioWheel = (SwitchAudioWheel)m_switchAudio;
	}
	/// <summary>
	/// Only one branch runs per frame: spinning while held, then progress decay, then cooldown.
	/// Because of that order, cooldown only counts down once any progress has drained.
	/// </summary>
	void Update()
	{
		if ( m_bIsFiring )
		{
			m_animWheel.ActivateTurn();
		}
		else if ( !m_bIsFiring && m_progressCtr > 0.0f )
		{
			// A decay rate of 0 or less drops the progress at once instead of draining it.
			if ( m_decayRate > 0 )
			{
				m_animWheel.DecayTurn();
				m_progressCtr -= Time.deltaTime * m_decayRate;
				if ( m_progressCtr < 0.0f )
				{
					m_progressCtr = 0.0f;
					m_audioWheel.StopTurning();
				}
			}
			else
			{
				m_progressCtr = 0.0f;
				m_audioWheel.StopTurning();
			}
		}
		else if ( m_cooldownCtr > 0.0f )
		{
			m_animWheel.CooldownTurn();
			m_cooldownCtr -= Time.deltaTime;

			if ( m_cooldownCtr < 0.0f )
			{
				m_cooldownCtr = 0.0f;
				m_audioWheel.StopTurning();
			}
		}
	}
	#endregion
	#region General Functions
	/// <summary>
	/// Progress takes priority over cooldown. With a hold of 5 and progress of 2.5 the result is
	/// 0.5. With no progress, a cooldown of 5 with 4 s left gives 0.8.
	/// </summary>
	public float GetProgressPercentage()
	{
		if ( m_progressCtr > 0.0f )
		{
			return m_progressCtr / m_holdDuration;
		}
		else if ( m_cooldownCtr > 0.0f )
		{
			return m_cooldownCtr / m_cooldownDuration;
		}
		return 0.0f;
	}
	#endregion
	#region Utility Functions
	override protected IEnumerator CheckInput( GameObject gob )
	{
		CharacterMove charMove = gob.GetComponent<CharacterMove>();
		// The outer loop keeps running after each attempt, because the inner block clears
		// m_bIsFiring before the next check.
		while ( !m_bIsFiring )
		{
			if ( m_focusGetter.HasFocus() &&
				MgrInput.Instance.GetInputDown( InputKey.Interact ) )
			{
				yield return StartCoroutine( charMove.LockOn( m_focusGetter.ClosestInteractionPoint(), m_focusGetter.FocusPoint, true, false ) );

				CharacterAnimation charAnim = gob.GetComponent<CharacterAnimation>();
				yield return StartCoroutine( m_animWheel.StartPreAnim( charAnim ) );
				
				// Cooldown or not being ready gives the failure cue after the pre-animation,
				// without starting the hold.
				if ( m_cooldownCtr <= 0.0f && m_bIsReady )
				{
					m_bIsFiring = true;
					while ( m_cooldownCtr <= 0.0f && MgrInput.Instance.GetInput( InputKey.Interact ) )
					{
						// The turning cue starts only when the progress is exactly 0, so resuming
						// a partly decayed hold does not start it again.
						if ( m_progressCtr == 0.0f )
						{
							m_audioWheel.PlayTurning();
						}
						// Releasing the key leaves the progress as it is, for Update to decay.
						m_progressCtr += Time.deltaTime;
						if ( m_progressCtr >= m_holdDuration )
						{
							m_cb( m_bIsReady );
							m_animWheel.FireExternalPublic();
							m_audioWheel.Play( true, 0 );
							m_cooldownCtr = m_cooldownDuration;
							m_progressCtr = 0.0f;
							break;
						}
						yield return 0;
					}
					m_bIsFiring = false;
				}
				else
				{
					m_audioWheel.Play( false, 0 );
				}

				charAnim.SetToIdleAnim();
				charMove.movable = true;
			}
			yield return 0;
		}
	}
	override protected void OnDeath( Message m )
	{
		StopAllCoroutines();
		m_bIsFiring = false;
	}
	/// <summary>
	/// Clears both counters but leaves any running CheckInput coroutine going.
	/// </summary>
	void OnLevelRestore( Message m )
	{
		m_cooldownCtr = 0.0f;
		m_progressCtr = 0.0f;
		m_audioWheel.StopTurning();
	}
	#endregion
}
