/*
 * Saves whether any TriggerAreaEnter on the object or its children has disabled trigger data, as
 * "1" or "0". Restoring sets every such trigger to Disabled or On together, so mixed modes
 * collapse into one.
 */
using UnityEngine;

public class MementoSwitchConnection : MementoBase
{
	public MementoSwitchConnection( Transform trans ) 
	{
		TriggerAreaEnter[] enters = trans.GetComponentsInChildren<TriggerAreaEnter>();
		// With no triggers found, the snapshot saves as not disabled.
		m_bIsDisabled = false;
		foreach( TriggerAreaEnter e in enters ) // Not immensely efficient, but not called many times at all
		{
			if( e.m_triggerData.type == FireMode.Disabled ) 
			{
				m_bIsDisabled = true;
				break;
			}
		}
		
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.SwitchConnection; }
	}
	
	public override string SaveAsString()
	{
		return (m_bIsDisabled) ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		m_bIsDisabled = (str == "1");
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		TriggerAreaEnter[] enters = gob.GetComponentsInChildren<TriggerAreaEnter>();
		foreach( TriggerAreaEnter e in enters ) 
		{			
			// A "0" snapshot turns every trigger On, whatever mode it had before.
			e.m_triggerData.type = ( m_bIsDisabled ) ? FireMode.Disabled : FireMode.On;
		}
	}
	
	bool m_bIsDisabled;
}
