/*
 * Saves a CrossroadMechanism's move axis as its integer enum value and on restore passes it to
 * Reset.
 */
using UnityEngine;

public class MementoCrossroad : MementoBase
{
	public MementoCrossroad( Transform trans ) 
	{
		m_moveAxis = trans.GetComponent<CrossroadMechanism>().MoveAxisForSaving();
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.Crossroad; }
	}
	
	public override string SaveAsString()
	{
		return ((int)m_moveAxis).ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		// There is no range check: any integer casts to MoveAxis.
		m_moveAxis = (CrossroadMechanism.MoveAxis)(int.Parse( str ));
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		gob.transform.GetComponent<CrossroadMechanism>().Reset( m_moveAxis );
	}
	
    CrossroadMechanism.MoveAxis m_moveAxis;
}
