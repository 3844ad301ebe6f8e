/*
 * Tilts a lever about its local X axis from m_angleWhenUp to m_angleWhenDown and back. The
 * external trigger fires at the bottom of the motion.
 */
using UnityEngine;
using System.Collections;

public class SwitchAnimUpDown : SwitchAnimBase
{
	#region editorProperties
	public float m_animDuration = 1.0f;
	public iTween.EaseType m_easeTypeDown = iTween.EaseType.linear;
	public iTween.EaseType m_easeTypeUp = iTween.EaseType.linear;
	public float m_angleWhenUp = 270.0f;
	public float m_angleWhenDown = 360.0f;
	#endregion

	/// <summary>
	/// Starts the lever in the up angle without animating.
	/// </summary>
	void Start()
	{
		Vector3 targetLocalRotation = transform.localRotation.eulerAngles;
		targetLocalRotation.x = m_angleWhenUp;

		transform.localRotation = Quaternion.Euler( targetLocalRotation );
	}
	#region General Functions
	public override SwitchType Type { get { return SwitchType.UpDown; } }

	public override IEnumerator StartAnim( CharacterAnimation charAnim, bool bIsReady )
	{
		if ( charAnim != null )
		{
			charAnim.StartSwitchAnim( this, bIsReady );
			yield return new WaitForSeconds( m_preAnimDuration );
		}
		if ( bIsReady )
		{
			// The full motion is split evenly between the two directions: with the default of 1.0,
			// 0.5 s down and 0.5 s up.
			float halfDuration = m_animDuration * 0.5f;
			Vector3 targetLocalRotation = transform.localRotation.eulerAngles;
			targetLocalRotation.x = m_angleWhenDown;
			iTween.RotateTo( gameObject, iTween.Hash( "rotation", targetLocalRotation, "time", halfDuration, "easetype", m_easeTypeDown, "looptype", iTween.LoopType.none, "islocal", true ) );
			yield return new WaitForSeconds( halfDuration );

			// Fires at the midpoint, when the down tween has had its full half duration.
			FireExternal();

			targetLocalRotation.x = m_angleWhenUp;
			iTween.RotateTo( gameObject, iTween.Hash( "rotation", targetLocalRotation, "time", halfDuration, "easetype", m_easeTypeUp, "looptype", iTween.LoopType.none, "islocal", true ) );
			yield return new WaitForSeconds( halfDuration );
		}
	}
	#endregion
	#region Switch Functions
	#endregion
	#region Utility Functions
	#endregion
}
