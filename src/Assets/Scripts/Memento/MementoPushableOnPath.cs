/*
 * Saves a PushableOnPath's m_currPointOnPath as a float string. On restore it writes the value
 * back, then places the object using the path's nodes.
 */
using UnityEngine;

public class MementoPushableOnPath : MementoBase
{
	public MementoPushableOnPath( Transform trans ) 
	{
		PushableOnPath p = trans.GetComponentInChildren<PushableOnPath>();
		m_percentagePos = p.m_currPointOnPath;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.PushableOnPath; }
	}
	
	public override string SaveAsString()
	{
		// ToString and float.Parse both use the current culture's number format.
		return m_percentagePos.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		m_percentagePos = float.Parse( str );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
        PushableOnPath p = gob.GetComponentInChildren<PushableOnPath>();
        p.m_currPointOnPath = m_percentagePos;
		p.PutOnPath( p.m_path.nodes.ToArray() );
	}
	
	float m_percentagePos;
}
