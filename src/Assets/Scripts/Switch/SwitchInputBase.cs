/*
 * Receives player input for a switch and plays its use. When a character enters the trigger
 * collider, the subclass CheckInput coroutine polls for the interact key. Fire locks the character
 * onto the focus point, plays audio and animation, and then passes the ready flag to the
 * callbacks, which SwitchMainBase sets to its FireSwitch. m_bIsFiring blocks overlapping uses.
 * m_bIsReady is set by the main switch to pick a successful or failed use.
 */
using UnityEngine;
using System.Collections;

public class SwitchInputBase : MonoBehaviour
{
	#region editorProperties
	public SwitchAnimBase m_switchAnimation;
	public SwitchAudio m_switchAudio;
	#endregion

	#region Protected/Private properties
	protected FocusGetter m_focusGetter;
	/// <summary>
	/// Multicast callback built by AddCallbackOnFire. It is invoked with the ready flag after the
	/// sound and animation finish.
	/// </summary>
	protected SystemConstants.CbParamBool m_cb;
	protected bool m_bIsFiring = false;
	protected bool m_bIsReady = true;
	#endregion

	#region MonoCallbacks
	virtual protected void Start()
	{
		m_focusGetter = GetComponent<FocusGetter>();
	}
	void OnEnable()
	{
		Messenger.Listen( typeof( MessageCharacterDies ), OnDeath );
	}
	void OnDisable()
	{
		Messenger.Remove( typeof( MessageCharacterDies ), OnDeath );
	}
	void OnTriggerEnter( Collider other )
	{
		if ( Utility.isObjectInLayer( other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY ) )
		{
			StartCoroutine( CheckInput( other.gameObject ) );
		}
	}
	/// <summary>
	/// Leaving the trigger ends polling and any use still in progress.
	/// </summary>
	void OnTriggerExit( Collider other )
	{
		if ( Utility.isObjectInLayer( other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY ) )
		{
			StopAllCoroutines();
		}
	}
	#endregion
	#region General Functions
	public void SetReadyState( bool bIsReady )
	{
		m_bIsReady = bIsReady;
	}
	/// <summary>
	/// Clears the firing and ready flags, restores the animation and re-enables focus.
	/// </summary>
	public virtual void Reset()
	{
		StopAllCoroutines();
		m_bIsFiring = false;
		m_bIsReady = true;
		
		m_switchAnimation.Reset();
		GetComponent<FocusGetter>().SetEnableFocus( true );
	}
	public void SetUnusable()
	{
		m_switchAnimation.SetUnusable();
		GetComponent<FocusGetter>().SetEnableFocus( false );
	}
	#endregion
	#region Utility Functions
	public void AddCallbackOnFire( SystemConstants.CbParamBool cb )
	{
		m_cb += cb;
	}
	/// <summary>
	/// Plays the switch without a character, passing a null CharacterAnimation, and then runs the
	/// callbacks as a normal use would.
	/// </summary>
	public void FireSelf( bool bIsReady )
	{
		StartCoroutine( FireSelfRoutine( bIsReady ) );
	}
	protected IEnumerator FireSelfRoutine( bool bIsReady )
	{
		yield return StartCoroutine( PlaySoundAndAnim( bIsReady, null ) );
		m_cb( bIsReady );
	}
	virtual protected IEnumerator CheckInput( GameObject gob )
	{
		yield return 0;
	}
	/// <summary>
	/// Returns character control only once the animation reports Idle. The ready flag is captured
	/// when the use starts, so changes made during the use do not change its result.
	/// </summary>
	protected IEnumerator Fire( GameObject charGob, bool bIsReady )
	{
		CharacterMove charMove = charGob.GetComponent<CharacterMove>();
		yield return StartCoroutine( charMove.LockOn( m_focusGetter.ClosestInteractionPoint(), m_focusGetter.FocusPoint, false, false ) );
		// A lock-on timeout ends the use with no sound, animation or callback, clearing only the
		// firing flag.
		if( charMove.GetLockOnTimeOutFlagAndReset())
		{
			m_bIsFiring = false;
			yield break;
		}
		
		CharacterAnimation charAnim = charGob.GetComponent<CharacterAnimation>();
		yield return StartCoroutine( PlaySoundAndAnim( bIsReady, charAnim ) );
		m_cb( bIsReady );

		while ( charAnim.CurrState != CharacterAnimation.State.Idle )
		{
			yield return 0;
		}

		charMove.movable = true;
		m_bIsFiring = false;
	}
	/// <summary>
	/// Uses audio set 0 and waits for the whole animation coroutine.
	/// </summary>
	virtual protected IEnumerator PlaySoundAndAnim( bool bIsReady, CharacterAnimation charAnim )
	{
		m_switchAudio.Play( bIsReady, 0 );
		yield return StartCoroutine( m_switchAnimation.StartAnim( charAnim, bIsReady ) );
	}
	virtual protected void OnDeath( Message m )
	{
		StopAllCoroutines();
	}
	#endregion
}
