/*
 * Core of a switch. On Start it finds the input component among its children, registers FireSwitch
 * as the input's fire callback and marks it ready. Subclasses decide what a use does through
 * FireSwitch, and may report cooldown for the bar.
 */
using UnityEngine;

public abstract class SwitchMainBase : MonoBehaviour
{
	#region editorProperties
	public bool m_bLocked = false;
	public SwitchCooldownBar m_cooldownBar;

	#endregion
	#region Protected/Private properties
	protected SwitchInputBase m_input;

	#endregion
	#region MonoCallbacks
	virtual protected void Start()
	{
		m_input = GetComponentInChildren<SwitchInputBase>();
		m_input.AddCallbackOnFire( FireSwitch );
		m_input.SetReadyState( true );
	}
	#endregion
	#region General Functions
	/// <summary>
	/// The default 0 makes a bar that follows this switch stop straight away.
	/// </summary>
	public virtual float CooldownPercentage()
	{
		return 0.0f;
	}
	#endregion
	#region Utility Functions
	abstract protected void FireSwitch( bool bIsReady );
	#endregion
}
