/*
 * Polls each frame while a character is in the trigger. A focused press of Interact while idle
 * starts Fire with the current ready flag.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( FocusGetter ) )]
public class SwitchInputOnePress : SwitchInputBase
{
	#region General Functions
	#endregion
	#region Utility Functions
	protected override IEnumerator CheckInput( GameObject gob )
	{
		while ( true )
		{
			if ( m_focusGetter.HasFocus() && !m_bIsFiring && MgrInput.Instance.GetInputDown( InputKey.Interact ) )
			{
				// Set before starting Fire, so that later presses are ignored until Fire clears
				// the flag.
				m_bIsFiring = true;
				StartCoroutine( Fire( gob, m_bIsReady ) );
			}
			yield return 0;
		}
	}
	#endregion
}
