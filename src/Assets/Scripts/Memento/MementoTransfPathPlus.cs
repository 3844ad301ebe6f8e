/*
 * Reuses MementoTransfPath's nearest-point search and path placement. It saves the Euler rotation
 * after the fraction, as four '|'-separated floats.
 */
using UnityEngine;

// BhvrTransfPath progress plus the rotation (for paths that orient the object)
public class MementoTransfPathPlus : MementoBase
{
	public MementoTransfPathPlus( Transform trans ) 
	{
		BhvrTransfPath bhvr = trans.GetComponent<BhvrTransfPath>();
		m_percentage = MementoTransfPath.GetPercentageOnPath( iTweenPath.GetPath( bhvr.m_pathName ), trans.position );
		m_rotation = trans.rotation.eulerAngles;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransfPathPlus; }
	}
	
	public override string SaveAsString()
	{
		return m_percentage.ToString() + '|' + m_rotation.x.ToString() + '|' + m_rotation.y.ToString() + '|' + m_rotation.z.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_percentage = float.Parse( values[0] );
		// A string with fewer than four parts throws IndexOutOfRangeException here.
		m_rotation = new Vector3( float.Parse( values[1] ), float.Parse( values[2] ), float.Parse( values[3] ) );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		MementoTransfPath.PutOnPath( gob, m_percentage );
		// This is set after PutOnPath, so the saved rotation is the one the object keeps.
		gob.transform.rotation = Quaternion.Euler( m_rotation );
	}
	
	float m_percentage;
	Vector3 m_rotation;
}
