/*
 * Saves only the position, rounded by Utility.GetRoundedGridPos when captured, as three
 * '|'-separated floats. Rotation is neither saved nor restored.
 */
using UnityEngine;

public class MementoTransformRounded : MementoBase
{
	public MementoTransformRounded( Transform trans ) 
	{
		m_position = Utility.GetRoundedGridPos( trans.position );
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransformRounded; }
	}
	
	public override string SaveAsString()
	{
		return m_position.x.ToString() + '|' + m_position.y.ToString() + '|' + m_position.z.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_position = new Vector3( float.Parse( values[0] ), float.Parse( values[1] ), float.Parse( values[2] ) );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		gob.transform.position = m_position;
	}
	
	Vector3 m_position;
}
