/*
 * Reads which side a two-state lever is on from its SwitchInputOnePressTwoState and saves it as
 * the enum's int (Left 0, Right 1). On restore it sets that input and its SwitchAnimLeftRight at
 * once, with no animation.
 */
using UnityEngine;

public class MementoSwitchLR : MementoBase
{
	public MementoSwitchLR( Transform trans ) 
	{
		m_state = trans.GetComponentInChildren<SwitchInputOnePressTwoState>().m_state;
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.SwitchLR; }
	}
	
	public override string SaveAsString()
	{
		return ((int)m_state).ToString();
	}
	
	public override void RestoreFromString( string str )
	{
		m_state = (SwitchLRState)(int.Parse( str ));
	}
	
	public override void RestoreGob( ref GameObject gob )
	{
		SwitchInputOnePressTwoState input = gob.GetComponentInChildren<SwitchInputOnePressTwoState>();
		input.m_state = m_state;

		// Lever straight to its side, as SwitchAnimLeftRight.Start places it
		SwitchAnimLeftRight anim = (SwitchAnimLeftRight)input.m_switchAnimation;
		anim.LRState = m_state;
		// Stopping the object's iTweens first keeps a lever that is still turning from rotating on
		// past the angle set below.
		iTween.Stop( anim.gameObject );
		// Only the y angle is replaced; x and z keep their current values.
		Vector3 localRotation = anim.transform.localRotation.eulerAngles;
		localRotation.y = ( m_state == SwitchLRState.Left ) ? anim.m_angleWhenLeft : anim.m_angleWhenRight;
		anim.transform.localRotation = Quaternion.Euler( localRotation );
	}
	
	SwitchLRState m_state;
}
