/*
 * Saves whether a BhvrSender's receiver data is in FireMode.Disabled as "1" or "0". Restoring can
 * only disable: a "0" snapshot leaves the sender's current mode untouched.
 */
using UnityEngine;

public class MementoSender : MementoBase
{
	public MementoSender( Transform trans ) 
	{
		BhvrSender sender = trans.GetComponentInChildren<BhvrSender>();
		if( sender.receiverData.type == FireMode.Disabled ) 
			m_bIsDisabled = true;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.Sender; }
	}
	
	public override string SaveAsString()
	{
		return m_bIsDisabled ? "1" : "0";
	}
	
	public override void RestoreFromString( string str )
	{
		m_bIsDisabled = (int.Parse( str ) > 0) ? true : false;
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		if( m_bIsDisabled ) 
		{
		    BhvrSender sender = gob.GetComponentInChildren<BhvrSender>();
		    sender.receiverData.type = FireMode.Disabled;
		}
	}
	
	bool m_bIsDisabled;
}
