/*
 * Saves whether the first Light found on the object or its children is enabled, and on restore
 * sets that light's enabled flag.
 */
using UnityEngine;

public class MementoLightState : MementoBase
{
	public MementoLightState( Transform trans ) 
	{
		Light light = trans.GetComponentInChildren<Light>();
		m_bIsOn = light.enabled;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.LightState; }
	}
	
	public override string SaveAsString()
	{
		return m_bIsOn ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		// Any positive integer means on; zero or a negative value means off.
		m_bIsOn = int.Parse( str ) > 0 ? true : false;
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		Light light = gob.GetComponentInChildren<Light>();
		light.enabled = m_bIsOn;
	}
	
	bool m_bIsOn;
}
