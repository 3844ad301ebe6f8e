/*
 * Two-option menu where option index 0 means windowed and 1 means full screen. Entering an option
 * saves the flag. Only if the screen's current mode differs does it re-apply the saved resolution
 * in the new mode and create a MessageRefreshGUI. The cached m_bIsFullScreen is reloaded from the
 * save on every enable.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionSettingsWindowed : GUIActionSettingsBase {
	private bool m_bIsFullScreen;
	
	protected override void Awake () {
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
		m_bIsFullScreen = MgrSave.GetIsFullScreen();
		SetDefaultSelection();
	}

	protected override void OnEnable () {
		m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
		m_bIsFullScreen = MgrSave.GetIsFullScreen();
		SetDefaultSelection();
		base.OnEnable();
	}
	
	protected override void OnDisable () {
		m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
		base.OnDisable();
	}
	
	protected void OnOptionSelected (GameObject item) {
		string indexStr = item.name.Substring(item.name.LastIndexOf(' ')+1);
		// Option names must end in a number after the last space; 1 means full screen and any
		// other number means windowed.
		int newIsFullScreenNum = int.Parse(indexStr);
		m_bIsFullScreen = newIsFullScreenNum == 1;
		MgrSave.SaveIsFullScreen(m_bIsFullScreen);
		
		SetDefaultSelection();
		ApplyChange();
	}
	
	protected override void SetDefaultSelection () {
		m_menuOptionCtrl.m_defaultSelectionIndex = m_bIsFullScreen ? 1 : 0;
		m_menuOptionCtrl.SetSelectedByIndex(m_menuOptionCtrl.m_defaultSelectionIndex);
	}
	
	private void ApplyChange () {
		if (!(Screen.fullScreen == m_bIsFullScreen)) {
			Vector2 screenRes = MgrSave.GetScreenResolution();
			Screen.SetResolution((int)screenRes.x, (int)screenRes.y, m_bIsFullScreen);
			new MessageRefreshGUI();
		}
	}
}
