/*
 * Snapshots which BhvrChangeReceiver components on an object currently match their sender's
 * selected receiver, storing their ids joined by '|'. Restoring fires the object's TriggerBase
 * once for each receiver whose id was saved.
 */
using UnityEngine;
using System.Collections.Generic;

public class MementoChangeReceiver : MementoBase 
{
	public MementoChangeReceiver( Transform trans ) 
	{
		BhvrChangeReceiver[] receivers = trans.GetComponents<BhvrChangeReceiver>();
		foreach( BhvrChangeReceiver r in receivers ) 
		{
			// A receiver is recorded only when its slot in the target sender holds this receiver's
			// target.
			if( r.m_targetSender.receiverData.receivers[r.m_receiverIndexInSender].value == r.m_targetReceiver ) 
			{
				m_bhvrsToRestore.Add( r.m_id );
			}
		}
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.ChangeReceiver; }
	}
	
	public override string SaveAsString()
	{
		string outStr = string.Empty;
		foreach( string s in m_bhvrsToRestore ) 
		{
			outStr += s + '|';
		}
		// Drops the trailing separator; an empty list saves as an empty string.
		if( outStr.Length > 0 && outStr[outStr.Length-1] == '|' ) {
			outStr = outStr.Remove( outStr.Length - 1 );
		}
		return outStr;
	}
	
	public override void RestoreFromString( string str )
	{
		string[] ids = str.Split( '|' );
		// Replaces the previous ids rather than merging with them.
		m_bhvrsToRestore.Clear();
		m_bhvrsToRestore.AddRange( ids );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		TriggerBase trigger = gob.GetComponent<TriggerBase>();
		BhvrChangeReceiver[] receivers = gob.GetComponents<BhvrChangeReceiver>();
		foreach( BhvrChangeReceiver r in receivers ) 
		{
			if( m_bhvrsToRestore.Contains( r.m_id ) ) 
			{
				trigger.Fire( new TriggerElement(r.m_id) );
			}
		}

	}
	
	List<string> m_bhvrsToRestore = new List<string>();
}
