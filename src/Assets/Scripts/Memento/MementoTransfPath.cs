/*
 * Saves how far along its iTween path an object with BhvrTransfPath is, as a fraction from 0 to 1.
 * The constructor does not ask the behaviour for its progress; it searches the path for the point
 * nearest the object's position. Restoring stops the behaviour's coroutines and its named tween
 * before placing the object. MementoTransfPathPlus reuses both static helpers.
 */
using UnityEngine;

public class MementoTransfPath : MementoBase
{
	const int SAMPLE_COUNT = 100;

	public MementoTransfPath( Transform trans ) 
	{
		BhvrTransfPath bhvr = trans.GetComponent<BhvrTransfPath>();
		m_percentage = GetPercentageOnPath( iTweenPath.GetPath( bhvr.m_pathName ), trans.position );
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransfPath; }
	}
	
	public override string SaveAsString()
	{
		return m_percentage.ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		m_percentage = float.Parse( str );
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		PutOnPath( gob, m_percentage );
	}

	// Stops the BhvrTransfPath's movement and puts the object at percentage of its path
	public static void PutOnPath( GameObject gob, float percentage )
	{
		BhvrTransfPath bhvr = gob.GetComponent<BhvrTransfPath>();
		bhvr.StopAllCoroutines();
		iTween.StopByName( gob, bhvr.m_id );
		iTween.PutOnPath( gob, iTweenPath.GetPath( bhvr.m_pathName ), percentage );
	}

	// Percentage of the path whose point is closest to pos: coarse samples, then finer ones around the best
	public static float GetPercentageOnPath( Vector3[] path, Vector3 pos )
	{
		float best = 0.0f;
		float bestSqrDist = float.MaxValue;
		float from = 0.0f;
		float range = 1.0f;
		for( int pass = 0; pass < 2; ++pass ) 
		{
			for( int i = 0; i <= SAMPLE_COUNT; ++i ) 
			{
				float percentage = Mathf.Clamp01( from + range * i / SAMPLE_COUNT );
				float sqrDist = ( iTween.PointOnPath( path, percentage ) - pos ).sqrMagnitude;
				if( sqrDist < bestSqrDist ) 
				{
					bestSqrDist = sqrDist;
					best = percentage;
				}
			}
			// The second pass covers one coarse step either side of the best. With best 0.37 it
			// samples 0.36 to 0.38 in steps of 0.0002, and Clamp01 turns ends such as -0.01 into
			// 0.
			from = best - range / SAMPLE_COUNT;
			range = range * 2 / SAMPLE_COUNT;
		}
		return best;
	}
	
	float m_percentage;
}
