/*
 * Press switch whose successful use also starts the cooldown of each listed sister switch, on top
 * of its own cooldown from the base.
 */
using UnityEngine;

public class SwitchMainOnePressMultiAccess : SwitchMainOnePress
{
	public SwitchMainOnePressMultiAccess[] m_sisterSwitches;

	#region Utility Functions
	override protected void FireSwitch( bool bIsReady )
	{
		base.FireSwitch( bIsReady );
		if ( bIsReady )
		{
			foreach ( SwitchMainOnePressMultiAccess switchAccess in m_sisterSwitches )
			{
				switchAccess.StartCooldown();
			}
		}
	}
	#endregion
}
