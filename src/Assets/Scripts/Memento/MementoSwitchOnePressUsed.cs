using UnityEngine;

public class MementoSwitchOnePressUsed : MementoBase
{
	public MementoSwitchOnePressUsed( Transform trans ) 
	{
		// Locked means used, and is saved as "1".
		m_bIsUsed = trans.GetComponentInChildren<SwitchMainOnePressOneUse>().m_bLocked;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.SwitchOnePressUsed; }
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
	// (restoring from a save may run before the switch's Start), without the break sound
	public override void RestoreGob( ref GameObject gob )
	{
		SwitchMainOnePressOneUse sw = gob.GetComponentInChildren<SwitchMainOnePressOneUse>();
		SwitchInputBase input = gob.GetComponentInChildren<SwitchInputBase>();
		sw.m_bLocked = m_bIsUsed;
		if( m_bIsUsed ) 
		{
			input.SetUnusable();
			// A used switch shows an empty bar, a usable one a full bar.
			sw.m_cooldownBar.SetToPercentage( 0.0f );
		}
		else
		{
			input.Reset();
			sw.m_cooldownBar.SetToPercentage( 1.0f );
		}
	}
	
	bool m_bIsUsed;
}
