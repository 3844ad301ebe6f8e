/*
 * Moves a push button along its local Z axis from m_posWhenUnpressed to m_posWhenPressed and then
 * sends the external trigger. Depending on m_durationToStayPressed, it either returns the button
 * after a delay or leaves it pressed.
 */
using UnityEngine;
using System.Collections;

public class SwitchAnimPressIn : SwitchAnimBase
{
	#region editorProperties
	public float m_posWhenPressed = 0.0f;
	public float m_animDuration = 0.2f;
	public iTween.EaseType m_easeTypeIn = iTween.EaseType.linear;
	public iTween.EaseType m_easeTypeOut = iTween.EaseType.linear;
	public float m_posWhenUnpressed = -0.15f;
	/// <summary>
	/// Any negative value leaves the button pressed in. Zero or more is the delay in seconds before
	/// the return tween starts.
	/// </summary>
	public float m_durationToStayPressed = -1.0f;
	#endregion

	/// <summary>
	/// Starts the button in the unpressed position whatever Z was set in the scene.
	/// </summary>
	void Start()
	{
		Vector3 targetLocalPosition = transform.localPosition;
		targetLocalPosition.z = m_posWhenUnpressed;
		transform.localPosition = targetLocalPosition;
	}
	#region General Functions
	public override SwitchType Type { get { return SwitchType.Button; } }

	public override IEnumerator StartAnim( CharacterAnimation charAnim, bool bIsReady )
	{
		if ( charAnim != null )
		{
			charAnim.StartSwitchAnim( this, bIsReady );
			yield return new WaitForSeconds( m_preAnimDuration );
		}
		if ( bIsReady )
		{
			Vector3 targetLocalPosition = transform.localPosition;
			targetLocalPosition.z = m_posWhenPressed;

			iTween.MoveTo( gameObject, iTween.Hash( "position", targetLocalPosition, "time", m_animDuration, "easetype", m_easeTypeIn, "looptype", iTween.LoopType.none, "islocal", true ) );
			yield return new WaitForSeconds( m_animDuration );
			
			// With the default of -1 this block is skipped, so the button stays in. With a value
			// of 0, the return tween starts right after the press tween's wait.
			if ( m_durationToStayPressed >= 0.0f )
			{
				yield return new WaitForSeconds( m_durationToStayPressed );
				targetLocalPosition.z = m_posWhenUnpressed;
				iTween.MoveTo( gameObject, iTween.Hash( "position", targetLocalPosition, "time", m_animDuration, "easetype", m_easeTypeOut, "looptype", iTween.LoopType.none, "islocal", true ) );
			}

			// When the button returns, the trigger fires as soon as the return tween begins, not
			// when it ends.
			FireExternal();

			// Waits out the return tween so the caller's coroutine finishes only once the button
			// is back.
			if ( m_durationToStayPressed >= 0.0f )
			{
				yield return new WaitForSeconds( m_animDuration );
			}
		}
	}
	#endregion
	#region Switch Functions
	#endregion
	#region Utility Functions
	#endregion
}
