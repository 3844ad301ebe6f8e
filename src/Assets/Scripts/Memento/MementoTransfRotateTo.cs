/*
 * Saves a BhvrTransfRotateTo object's rotation together with where its target list stands: the
 * current target's index and the step direction. Restoring stops the named tween, sets the
 * rotation, and then rebuilds the list's position by stepping from its start.
 */
using UnityEngine;

public class MementoTransfRotateTo : MementoBase
{
	public MementoTransfRotateTo( Transform trans ) 
	{
		TransformTargetList targetList = trans.GetComponent<BhvrTransfRotateTo>().m_targetList;
		m_rotation = trans.rotation.eulerAngles;
		// When the current target is not in targets, IndexOf gives -1. The restore loop then never
		// runs, so the list is left at index 0.
		m_index = System.Array.IndexOf( targetList.targets, targetList.GetCurrent() );
		m_increment = targetList.Increment;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransfRotateTo; }
	}
	
	public override string SaveAsString()
	{
		return m_rotation.x.ToString() + '|' + m_rotation.y.ToString() + '|' + m_rotation.z.ToString() + '|' 
			+ m_index.ToString() + '|' + m_increment.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		string[] values = str.Split( '|' );
		m_rotation = new Vector3( float.Parse( values[0] ), float.Parse( values[1] ), float.Parse( values[2] ) );
		m_index = int.Parse( values[3] );
		m_increment = int.Parse( values[4] );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		BhvrTransfRotateTo rotateTo = gob.GetComponent<BhvrTransfRotateTo>();
		iTween.StopByName( gob, rotateTo.m_id );
		gob.transform.rotation = Quaternion.Euler( m_rotation );

		// Reset() is index 0 going forward; Next() then steps the index to where it was
		TransformTargetList targetList = rotateTo.m_targetList;
		targetList.Reset();
		for( int i = 0; i < m_index; ++i ) 
		{
			targetList.Next();
		}
		// Only the sign is used: any negative saved Increment reverses the list once, after the
		// stepping above.
		if( m_increment < 0 ) 
		{
			targetList.ReverseIncrement();
		}
	}
	
	Vector3 m_rotation;
	int m_index;
	int m_increment = 1;
}
