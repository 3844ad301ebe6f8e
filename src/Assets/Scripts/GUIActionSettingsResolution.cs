/*
 * Builds one option per entry in Screen.resolutions, labelled "width x height". Entering one saves
 * that size and applies it with the saved full-screen flag. SetDefaultSelection places the
 * highlight by searching Screen.resolutions for the saved width and height. ApplyChange then
 * creates a MessageRefreshGUI, the message type GUIScale listens for so it can rescale to the new
 * aspect.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionSettingsResolution : GUIActionSettingsBase {
	public GameObject m_resolutionOption;
	private int m_resIndex = 0;
	
	protected override void Awake () {
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
		Resolution[] resolutions = Screen.resolutions;
		for (int i = 0; i < resolutions.Length; i++) {
			GameObject resObj;
			if (i == resolutions.Length - 1) {
				resObj = m_resolutionOption;
			}
			else {
				resObj = Instantiate(m_resolutionOption) as GameObject;
			}
			// Unlike the quality menu, options are parented to the template's parent and copy its
			// local scale, so they become siblings of the template rather than children of this
			// object.
			resObj.transform.parent = m_resolutionOption.transform.parent;
			resObj.transform.position = m_resolutionOption.transform.position;
			resObj.transform.rotation = m_resolutionOption.transform.rotation;
			resObj.transform.localScale = m_resolutionOption.transform.localScale;
			resObj.GetComponent<TextMesh>().text = resolutions[i].width.ToString() + " x " + resolutions[i].height.ToString();
			// OnOptionSelected parses the number after the last space back into an index into
			// Screen.resolutions.
			resObj.name = "Res " + i;
			
			GUIMenuOption resOption = resObj.GetComponent<GUIMenuOption>();
			if (i > 0) {
				resOption.m_left = m_menuOptionCtrl.m_menuOptions[i-1];
				m_menuOptionCtrl.m_menuOptions[i-1].m_right = resOption;
			}
			
			m_menuOptionCtrl.m_menuOptions.Add(resOption);
			
			if (Screen.currentResolution.width == resolutions[i].width && Screen.currentResolution.height == resolutions[i].height) {
				// Set current res as index to start off with
				m_resIndex = i;
			}
		}
		SetDefaultSelection();
	}

	protected override void OnEnable () {
		m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
		// Becuz this is created using clone in Awake, so need to ensure this is the res set at the start
		Resolution[] resolutions = Screen.resolutions;
		for (int i = 0; i < resolutions.Length; i++) {
			if (Screen.currentResolution.width == resolutions[i].width && Screen.currentResolution.height == resolutions[i].height) {
				// Set current res as index to start off with
				m_resIndex = i;
			}
		}
		SetDefaultSelection();
		
		base.OnEnable();
	}
	
	protected override void OnDisable () {
		m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
		base.OnDisable();
	}
	
	protected void OnOptionSelected (GameObject item) {
		string indexStr = item.name.Substring(item.name.LastIndexOf(' ')+1);
		m_resIndex = int.Parse(indexStr);
		// The parsed index assumes Screen.resolutions returns the same entries, in the same order,
		// as when Awake built the options.
		Resolution resSelected = Screen.resolutions[m_resIndex];
		MgrSave.SaveScreenDimensions(resSelected.width, resSelected.height);
		
		SetDefaultSelection();
		ApplyChange();
	}
	
	protected override void SetDefaultSelection () {
		Vector2 screenRes = MgrSave.GetScreenResolution();
		// Linear search. With saved 1280x720 and resolutions [800x600, 1280x720, 1920x1080], the
		// loop breaks with m_resIndex 1. With no match it ends at Length, the highlight stays
		// where it was and only a warning is logged. The saved size comes back as floats and is
		// truncated to int for the comparison.
		m_resIndex = 0;
		foreach (Resolution r in Screen.resolutions) {
			if (r.width == (int)screenRes.x && r.height == (int)screenRes.y) {
				break;
			}
			m_resIndex++;
		}
		if (m_resIndex < Screen.resolutions.Length) {
			m_menuOptionCtrl.m_defaultSelectionIndex = m_resIndex;
			m_menuOptionCtrl.SetSelectedByIndex(m_menuOptionCtrl.m_defaultSelectionIndex);
		}
		else {
			Debug.LogWarning("Incompatible resolution!?");
		}
	}
	
	private void ApplyChange () {
		Vector2 screenRes = MgrSave.GetScreenResolution();
		// Reads the saved size rather than the chosen Resolution; right after OnOptionSelected
		// these are the same values.
		Screen.SetResolution((int)screenRes.x, (int)screenRes.y, MgrSave.GetIsFullScreen());
		
		new MessageRefreshGUI();
	}
}
