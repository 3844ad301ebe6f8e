/*
 * A MementoTransform whose captured position is replaced by its grid-rounded value after the base
 * constructor runs.
 */
using UnityEngine;

// Rounded grid position plus the rotation
public class MementoTransformRoundedPlus : MementoTransform
{
	public MementoTransformRoundedPlus( Transform trans ) : base( trans )
	{
		m_position = Utility.GetRoundedGridPos( trans.position );
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TransformRoundedPlus; }
	}
}
