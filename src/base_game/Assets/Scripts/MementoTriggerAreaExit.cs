using UnityEngine;

public class MementoTriggerAreaExit : MementoBase
{
	public MementoTriggerAreaExit( Transform trans ) 
	{
		TriggerData data = trans.GetComponentInChildren<TriggerAreaExit>().m_triggerData;
		m_fireMode = data.type;
		m_index = data.IsEndOfList() ? data.GetListSize() : data.Index;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TriggerAreaExit; }
	}
	
	public override string SaveAsString()
	{
		string s = ((int)m_fireMode).ToString() + '|' + m_index.ToString();
		return s;
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_fireMode = (FireMode)(int.Parse( values[0] ));
		m_index = int.Parse( values[1] );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		TriggerData data = gob.GetComponentInChildren<TriggerAreaExit>().m_triggerData;
		data.type = m_fireMode;
		data.Reset();
		for( int i = 0; i < m_index; ++i ) 
		{
			data.AdvanceIndex();
		}
	}
	
	FireMode m_fireMode;
	int m_index;
}
