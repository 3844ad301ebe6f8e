using UnityEngine;

public class MementoSwitchHoldUsed : MementoBase
{
	public MementoSwitchHoldUsed( Transform trans ) 
	{
		// Locked means used up, and is saved as "1".
		m_bIsUsed = trans.GetComponentInChildren<SwitchMainHoldOneUse>().m_bLocked;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.SwitchHoldUsed; }
	}
	
	public override string SaveAsString()
	{
		return m_bIsUsed ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		m_bIsUsed = (str == "1");
	}
	
	// As the switch's SetUnusable / Reset, through its input found as SwitchMainBase.Start finds it
	// (restoring from a save may run before the switch's Start)
	public override void RestoreGob( ref GameObject gob )
	{
		SwitchMainHoldOneUse sw = gob.GetComponentInChildren<SwitchMainHoldOneUse>();
		SwitchInputBase input = gob.GetComponentInChildren<SwitchInputBase>();
		sw.m_bLocked = m_bIsUsed;
		if( m_bIsUsed ) 
		{
			input.SetUnusable();
		}
		else
		{
			input.Reset();
			// A usable switch shows its cooldown bar full.
			sw.m_cooldownBar.SetToPercentage( 1.0f );
		}
	}
	
	bool m_bIsUsed;
}
