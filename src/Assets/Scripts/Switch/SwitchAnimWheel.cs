/*
 * Wheel switch animation that is driven every frame by the hold input rather than through
 * StartAnim. Each turn method rotates about local up by its speed in degrees per second, scaled by
 * the frame time.
 */
using UnityEngine;
using System.Collections;

public class SwitchAnimWheel : SwitchAnimBase
{
	#region editorProperties
	public float m_rotateSpeedTurn = 40.0f;
	public float m_rotateSpeedDecay = 40.0f;
	public float m_rotateSpeedCooldown = 40.0f;
	#endregion
	#region General Functions
	public void ActivateTurn()
	{
		transform.Rotate( Vector3.up, m_rotateSpeedTurn * Time.deltaTime );
	}
	public void DecayTurn()
	{
		// Decay and cooldown both turn the wheel backward, at their own speeds.
		transform.Rotate( Vector3.up, -m_rotateSpeedDecay * Time.deltaTime );
	}
	public void CooldownTurn()
	{
		transform.Rotate( Vector3.up, -m_rotateSpeedCooldown * Time.deltaTime );
	}
	/// <summary>
	/// Needs a non-null charAnim, unlike StartAnim in the other animations.
	/// </summary>
	public IEnumerator StartPreAnim( CharacterAnimation charAnim )
	{
		charAnim.StartWheelTurn();
		yield return new WaitForSeconds( m_preAnimDuration );
	}
	/// <summary>
	/// Exposes the protected FireExternal so the hold input can send the trigger once the hold
	/// completes.
	/// </summary>
	public void FireExternalPublic()
	{
		base.FireExternal();
	}
	#endregion
	#region Utility Functions
	#endregion
}
