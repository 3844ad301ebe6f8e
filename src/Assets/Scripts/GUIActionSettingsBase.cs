/*
 * Shared input handling for settings menus. Each subclass sets m_menuOptionCtrl in its Awake, and
 * this must happen before OnEnable registers OnInput and restores the default selection. Accept
 * only leaves the screen, while Cancel first puts the selection back to the saved value.
 */
using UnityEngine;

public class GUIActionSettingsBase : MonoBehaviour {
	protected GUIMenuOptionControl m_menuOptionCtrl;
	
	protected virtual void Awake () {
	}
	
	protected virtual void OnEnable () {
		m_menuOptionCtrl.AddOnInputAction(OnInput);
		m_menuOptionCtrl.SetToDefaultSelection();
	}
	
	protected virtual void OnDisable () {
		m_menuOptionCtrl.RemoveOnInputAction(OnInput);
	}
	
	private void OnInput () {
		if (MgrInput.Instance.GetInputDown(InputKey.GUI_Accept)) {
			// Back
			MgrGUI.Instance.Back();
		}
		else if (MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel)) {
			// Pressing Cancel does not alter settings, 
			// but going back to default selection
			SetDefaultSelection();
			MgrGUI.Instance.Back();
		}
	}
	
	protected virtual void SetDefaultSelection () {
	}
}
