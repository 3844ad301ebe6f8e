/*
 * Saves the current index of a TriggerReceiver's trigger data. On restore it resets the data, then
 * advances it until that index is reached.
 */
using UnityEngine;

public class MementoReceiverTrigDataIndex : MementoBase 
{
	public MementoReceiverTrigDataIndex( Transform trans ) 
	{
		TriggerReceiver t = trans.GetComponent<TriggerReceiver>();
		m_index = t.m_triggerData.Index;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.ReceiverTrigDataIndex; }
	}
	
	public override string SaveAsString()
	{
		return m_index.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		m_index = int.Parse( str );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		TriggerReceiver trigger = gob.GetComponent<TriggerReceiver>();
		trigger.m_triggerData.Reset();
		// Stops at the end of the list, so a saved index that can't be reached leaves the data at
		// its end rather than looping forever.
		while( trigger.m_triggerData.Index != m_index && !trigger.m_triggerData.IsEndOfList() )
		{
		    trigger.m_triggerData.AdvanceIndex();
		}
	}
	
	protected int m_index;
}
