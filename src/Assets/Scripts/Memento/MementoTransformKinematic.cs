/*
 * Saves position, rotation and the Rigidbody's isKinematic flag as seven '|'-separated fields,
 * with the flag written as 1 or 0. On restore the flag is set before the pose moves. A body left
 * non-kinematic has its velocity and spin zeroed, so it does not keep the motion it had before.
 */
using UnityEngine;

public class MementoTransformKinematic : MementoBase
{
	public MementoTransformKinematic( Transform trans ) 
	{
		m_position = trans.position;
		m_rotation = trans.rotation.eulerAngles;
		// Needs a Rigidbody on the same object; without one this throws NullReferenceException.
		m_bIsKinematic = trans.rigidbody.isKinematic;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransformKinematic; }
	}
	
	public override string SaveAsString()
	{
		return m_position.x.ToString() + '|' + m_position.y.ToString() + '|' + m_position.z.ToString() + '|' 
			+ m_rotation.x.ToString() + '|' + m_rotation.y.ToString() + '|' + m_rotation.z.ToString() + '|' 
			+ ( m_bIsKinematic ? "1" : "0" );
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_position = new Vector3( float.Parse( values[0] ), float.Parse( values[1] ), float.Parse( values[2] ) );
		m_rotation = new Vector3( float.Parse( values[3] ), float.Parse( values[4] ), float.Parse( values[5] ) );
		m_bIsKinematic = ( values[6] == "1" );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		Rigidbody body = gob.rigidbody;
		body.isKinematic = m_bIsKinematic;
		gob.transform.position = m_position;
		gob.transform.rotation = Quaternion.Euler( m_rotation );
		if( !m_bIsKinematic ) 
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
	}
	
	Vector3 m_position;
	Vector3 m_rotation;
	bool m_bIsKinematic;
}
