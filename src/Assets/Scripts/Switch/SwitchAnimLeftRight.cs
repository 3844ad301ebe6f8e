/*
 * Rotates a two-position switch about its local Y axis between m_angleWhenLeft and
 * m_angleWhenRight. The current side is held in m_state, which the owning input sets through
 * LRState. Flip rotates toward the opposite side but leaves m_state unchanged, so the caller must
 * update LRState after each flip.
 */
using UnityEngine;
using System.Collections;

public class SwitchAnimLeftRight : SwitchAnimBase
{
	#region editorProperties
	SwitchLRState m_state;
	public float m_animDuration = 0.4f;
	public iTween.EaseType m_easeTypeToRight = iTween.EaseType.linear;
	public iTween.EaseType m_easeTypeToLeft = iTween.EaseType.linear;
	public float m_angleWhenLeft = 180.0f;
	public float m_angleWhenRight = 90.0f;

	#endregion

	/// <summary>
	/// Snaps to the angle for the current state without animating. Any other Y rotation set in the
	/// scene is overwritten.
	/// </summary>
	void Start()
	{
		Vector3 targetLocalRotation = transform.localRotation.eulerAngles;
		if ( m_state == SwitchLRState.Left )
		{
			targetLocalRotation.y = m_angleWhenLeft;
		}
		else
		{
			targetLocalRotation.y = m_angleWhenRight;
		}

		transform.localRotation = Quaternion.Euler( targetLocalRotation );
	}
	#region General Functions
	public override SwitchType Type { get { return SwitchType.LeftRight; } }

	/// <summary>
	/// Runs in this order: the character animation and m_preAnimDuration wait, then the tween when
	/// ready, then the external trigger once the tween has had m_animDuration to finish, then the
	/// wait for the character. When not ready, the switch only plays the character attempt.
	/// </summary>
	public override IEnumerator StartAnim( CharacterAnimation charAnim, bool bIsReady )
	{
		if ( charAnim != null )
		{
			charAnim.StartSwitchAnim( this, bIsReady );
			yield return new WaitForSeconds( m_preAnimDuration );
		}
		if ( bIsReady )
		{
			Flip( true );
			yield return new WaitForSeconds( m_animDuration );
			FireExternal();
		}
		if ( charAnim != null )
		{
			// Holds the coroutine until the character leaves either switch pose, so the input's
			// Fire routine does not move on mid-animation.
			while ( charAnim.CurrState == CharacterAnimation.State.SwitchLR ||
				charAnim.CurrState == CharacterAnimation.State.SwitchRL )
			{
				yield return 0;
			}
		}
	}
	#endregion
	#region Switch Functions
	/// <summary>
	/// Targets the angle of the side opposite m_state. Only X and Z of the current local rotation
	/// are kept.
	/// </summary>
	public void Flip( bool bAnimate )
	{
		Vector3 targetLocalRotation = transform.localRotation.eulerAngles;
		iTween.EaseType easeType;

		if ( m_state == SwitchLRState.Left )
		{
			targetLocalRotation.y = m_angleWhenRight;
			easeType = m_easeTypeToRight;
		}
		else
		{
			targetLocalRotation.y = m_angleWhenLeft;
			easeType = m_easeTypeToLeft;
		}

		if ( bAnimate )
		{
			iTween.RotateTo( gameObject, iTween.Hash( "rotation", targetLocalRotation, "time", m_animDuration, "easetype", easeType, "looptype", iTween.LoopType.none, "islocal", true ) );
		}
		else
		{
			transform.localRotation = Quaternion.Euler( targetLocalRotation );
		}
	}
	#endregion
	#region Utility Functions
	public SwitchLRState LRState
	{
		set
		{
			m_state = value;
		}
		get
		{
			return m_state;
		}
	}
	#endregion
}
