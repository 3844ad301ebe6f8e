/*
 * Links a send-off conveyor to a one-press switch's main component, then destroys itself as soon
 * as it wakes.
 */
using UnityEngine;

public class HelperSwitchPathSendOffSet : MonoBehaviour
{
	[HideInInspector]
	public ConveyorMainSendOff m_conveyorMain;

	[HideInInspector]
	public SwitchMainOnePress m_switchMain;
	void Awake()
	{
		Destroy(this);
	}
}
