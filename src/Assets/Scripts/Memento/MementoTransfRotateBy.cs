/*
 * Saves an object's world rotation as three '|'-separated Euler angles. On restore it first stops
 * the BhvrTransfRotateBy tween named by the behaviour's m_id, so a running turn does not carry on
 * from the restored rotation.
 */
using UnityEngine;

public class MementoTransfRotateBy : MementoBase
{
	public MementoTransfRotateBy( Transform trans ) 
	{
		m_rotation = trans.rotation.eulerAngles;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransfRotateBy; }
	}
	
	public override string SaveAsString()
	{
		return m_rotation.x.ToString() + '|' + m_rotation.y.ToString() + '|' + m_rotation.z.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_rotation = new Vector3( float.Parse( values[0] ), float.Parse( values[1] ), float.Parse( values[2] ) );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		BhvrTransfRotateBy rotateBy = gob.GetComponent<BhvrTransfRotateBy>();
		iTween.StopByName( gob, rotateBy.m_id );
		gob.transform.rotation = Quaternion.Euler( m_rotation );
	}
	
	Vector3 m_rotation;
}
