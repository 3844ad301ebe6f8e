/*
 * Saves a trigger's fire mode and how far its TriggerData has advanced. On restore it resets the
 * data and advances it that many times. DataOf picks the component that holds the data.
 */
using UnityEngine;

public class MementoTriggerAreaEnter : MementoBase
{
	public MementoTriggerAreaEnter( Transform trans ) 
	{
		TriggerData data = DataOf( trans );
		m_fireMode = data.type;
		// At the end of the list, the list size is saved in place of Index, so the restore
		// advances that many steps.
		m_index = data.IsEndOfList() ? data.GetListSize() : data.Index;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TriggerAreaEnter; }
	}
	
	public override string SaveAsString()
	{
		return ((int)m_fireMode).ToString() + '|' + m_index.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_fireMode = (FireMode)(int.Parse( values[0] ));
		m_index = int.Parse( values[1] );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		TriggerData data = DataOf( gob.transform );
		data.type = m_fireMode;
		data.Reset();
		for( int i = 0; i < m_index; ++i ) 
		{
			data.AdvanceIndex();
		}
	}
	
	protected virtual TriggerData DataOf( Transform trans )
	{
		return trans.GetComponentInChildren<TriggerAreaEnter>().m_triggerData;
	}
	
	FireMode m_fireMode;
	int m_index;
}
