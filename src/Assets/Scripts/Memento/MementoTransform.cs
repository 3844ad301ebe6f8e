/*
 * Saves world position and Euler rotation as six '|'-separated floats, position first, and sets
 * both straight back on restore. m_position is protected so MementoTransformRoundedPlus can
 * replace it with a grid-rounded value.
 */
using UnityEngine;

public class MementoTransform : MementoBase
{
	public MementoTransform( Transform trans ) 
	{
		m_position = trans.position;
		m_rotation = trans.rotation.eulerAngles;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.Transform; }
	}
	
	public override string SaveAsString()
	{
		return m_position.x.ToString() + '|' + m_position.y.ToString() + '|' + m_position.z.ToString() + '|' 
			+ m_rotation.x.ToString() + '|' + m_rotation.y.ToString() + '|' + m_rotation.z.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_position = new Vector3( float.Parse( values[0] ), float.Parse( values[1] ), float.Parse( values[2] ) );
		m_rotation = new Vector3( float.Parse( values[3] ), float.Parse( values[4] ), float.Parse( values[5] ) );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		gob.transform.position = m_position;
		gob.transform.rotation = Quaternion.Euler( m_rotation );
	}
	
	protected Vector3 m_position;
	Vector3 m_rotation;
}
