/*
 * Saves whether a GrabberMain is at its output as "1" or "0"; on restore it calls the matching
 * output or input restore method.
 */
using UnityEngine;

public class MementoGrabber : MementoBase
{
	public MementoGrabber( Transform trans ) 
	{
		GrabberMain grabber = trans.GetComponent<GrabberMain>();
		m_bIsAtOutput = grabber.IsAtOutput;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.Grabber; }
	}
	
	public override string SaveAsString()
	{
		return m_bIsAtOutput ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		// Only "1" means at output; any other text restores to the input state.
		m_bIsAtOutput = (str == "1");
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		GrabberMain grabber = gob.GetComponent<GrabberMain>();
		if( m_bIsAtOutput ) 
		{
		    grabber.RestoreToAtOutputState();
		}
		else
		{
		    grabber.RestoreToAtInputState();
		}
	}
	
	bool m_bIsAtOutput;
}
