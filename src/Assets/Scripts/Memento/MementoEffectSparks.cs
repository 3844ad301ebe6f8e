/*
 * Saves whether an EffectSparks component is playing as "1" or "0"; restoring runs or stops it to
 * match.
 */
using UnityEngine;

public class MementoEffectSparks : MementoBase
{
	public MementoEffectSparks( Transform trans ) 
	{
		m_bIsPlaying = trans.GetComponent<EffectSparks>().IsPlaying();
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.EffectSparks; }
	}
	
	public override string SaveAsString()
	{
		return (m_bIsPlaying) ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		// Only exactly "1" counts as playing; any other text, even "2", reads as stopped.
		m_bIsPlaying = (str == "1");
	}
	
	public override void RestoreGob( ref GameObject gob)
	{
		if( m_bIsPlaying ) 
		{
		    gob.GetComponent<EffectSparks>().Run();
		}
		else
		{
		    gob.GetComponent<EffectSparks>().Stop();
		}
	}
	
	bool m_bIsPlaying;
}
