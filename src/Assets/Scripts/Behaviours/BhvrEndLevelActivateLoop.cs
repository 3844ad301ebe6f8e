using UnityEngine;

// End the level and saves loop mode activated
[RequireComponent (typeof(TriggerBase))]
public class BhvrEndLevelActivateLoop : BhvrEndLevel
{
	// Sends the end level message but will store whether loop mode is activated beforehand
	// Activated by the trigger
	protected override void SendEndLevelMsg()
	{
		// Saved before the base call starts the fadeout and load.
		MgrSave.SetLoopMode(true);
		base.SendEndLevelMsg();
	}
}
