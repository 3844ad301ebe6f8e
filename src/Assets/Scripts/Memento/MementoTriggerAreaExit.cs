/*
 * A MementoTriggerAreaEnter that reads the TriggerAreaExit component's data; the base
 * constructor's DataOf call already reaches this override.
 */
using UnityEngine;

public class MementoTriggerAreaExit : MementoTriggerAreaEnter
{
	public MementoTriggerAreaExit( Transform trans ) : base( trans )
	{
	}
	
	public override Identifier ID
	{ 
		get { return Identifier.TriggerAreaExit; }
	}
	
	protected override TriggerData DataOf( Transform trans )
	{
		return trans.GetComponentInChildren<TriggerAreaExit>().m_triggerData;
	}
}
