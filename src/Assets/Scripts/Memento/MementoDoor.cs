/*
 * Saves a DoorMain's state as its integer enum value and on restore reinitializes the door with
 * InitWithState.
 */
using UnityEngine;

public class MementoDoor : MementoBase
{
	public MementoDoor( Transform trans ) 
	{
		m_doorState = trans.GetComponent<DoorMain>().DoorState;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.Door; }
	}
	
	public override string SaveAsString()
	{
		return ((int)m_doorState).ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		// The text must parse as an integer, or int.Parse throws.
		m_doorState = (DoorMain.State)(int.Parse( str ));
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		gob.transform.GetComponent<DoorMain>().InitWithState( m_doorState );
	}
	
    DoorMain.State m_doorState;
}
