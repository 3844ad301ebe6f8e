/*
 * Links a toggling conveyor to a pressure plate's main component, then destroys itself as soon as
 * it wakes.
 */
using UnityEngine;

public class HelperPressureToggleMoveSet : MonoBehaviour
{
	[HideInInspector]
	public ConveyorMainToggleMove m_conveyorMain;

	[HideInInspector]
	public PressurePlateMain m_switchMain;

	void Awake()
	{
		Destroy(this);
	}
}
