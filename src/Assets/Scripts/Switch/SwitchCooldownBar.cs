/*
 * Shows a switch's fill or cooldown as the local X scale of this transform, where 1 is full and 0
 * is empty. Its coroutines either follow a SwitchMainBase's CooldownPercentage or count a timer on
 * their own. A level restore stops them all and leaves the scale wherever it was.
 */
using UnityEngine;
using System.Collections;

public class SwitchCooldownBar : MonoBehaviour
{
	#region editorProperties
	public float m_failPartialFillDuration = 0.1f;
	public float m_failPartialFillPercentage = 0.2f;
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
	#endregion
	#region General Functions
	/// <summary>
	/// Only X is changed, so the bar needs to be set up so that scaling X shrinks it along its
	/// length.
	/// </summary>
	public void SetToPercentage( float percentage )
	{
		Vector3 scale = transform.localScale;
		scale.x = percentage;
		transform.localScale = scale;
	}
	public void StartCooldown( SwitchMainBase switchMain )
	{
		StartCoroutine( DoUpdate( switchMain ) );
	}
	public void StartCooldown( float cooldownMax, bool bIncreasing )
	{
		StartCoroutine( DoUpdate( cooldownMax, bIncreasing ) );
	}
	/// <summary>
	/// fillMax is chosen so that counting up for the fill duration reaches the wanted percentage.
	/// With 0.1 and 0.2, fillMax is 0.5, and 0.1 / 0.5 gives a 20 % fill before the bar drains back
	/// to 0.
	/// </summary>
	public IEnumerator AnimateFailPartialFill()
	{
		float fillMax = m_failPartialFillDuration / m_failPartialFillPercentage;

		StartCoroutine( DoUpdate( 0, m_failPartialFillDuration, fillMax ) );
		yield return new WaitForSeconds( m_failPartialFillDuration );
		StartCoroutine( DoUpdate( m_failPartialFillDuration, 0, fillMax ) );
		yield return new WaitForSeconds( m_failPartialFillDuration );
	}
	#endregion
	#region Utility Functions
	/// <summary>
	/// Shows the inverse of the remaining cooldown. The loop stops as soon as the percentage
	/// reaches 0 and does not write a final value.
	/// </summary>
	IEnumerator DoUpdate( SwitchMainBase switchMain )
	{
		while ( switchMain.CooldownPercentage() > 0.0f )
		{
			SetToPercentage( 1.0f - switchMain.CooldownPercentage() );
			yield return 0;
		}
	}
	/// <summary>
	/// Counts cooldownMax down to 0. With 2 s and bIncreasing, the scale goes 0, then 0.5 at 1 s
	/// left, then a final exact 1.
	/// </summary>
	IEnumerator DoUpdate( float cooldownMax, bool bIncreasing )
	{
		float cooldownCtr = cooldownMax;
		while ( cooldownCtr > 0.0f )
		{
			if ( bIncreasing )
			{
				SetToPercentage( 1.0f - cooldownCtr / cooldownMax );
			}
			else
			{
				SetToPercentage( cooldownCtr / cooldownMax );
			}
			yield return 0;
			cooldownCtr -= Time.deltaTime;
		}

		if ( bIncreasing )
		{
			SetToPercentage( 1.0f );
		}
		else
		{
			SetToPercentage( 0.0f );
		}
	}
	/// <summary>
	/// Moves the counter toward cooldownTo in either direction. If from equals to, it only writes
	/// the end value.
	/// </summary>
	IEnumerator DoUpdate( float cooldownFrom, float cooldownTo, float cooldownMax )
	{
		float cooldownCtr = cooldownFrom;
		if ( cooldownFrom < cooldownTo )
		{
			while ( cooldownCtr < cooldownTo )
			{
				SetToPercentage( cooldownCtr / cooldownMax );
				yield return 0;
				cooldownCtr += Time.deltaTime;
			}
		}
		else if ( cooldownFrom > cooldownTo )
		{
			while( cooldownCtr > cooldownTo )
			{
				SetToPercentage( cooldownCtr / cooldownMax );
				yield return 0;
				cooldownCtr -= Time.deltaTime;
			}
		}

		SetToPercentage( cooldownTo / cooldownMax );
	}
	/// <summary>
	/// Also stops a running AnimateFailPartialFill.
	/// </summary>
	void OnLevelRestore( Message m )
	{
		StopAllCoroutines();
	}
	#endregion
}
