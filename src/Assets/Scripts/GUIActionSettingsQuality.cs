/*
 * Builds one menu option per Unity quality level, chained left to right, and saves and applies the
 * level the player enters. Entering an option stores its index. SetDefaultSelection then applies
 * the saved level if it differs from the current one and moves the highlight to it.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionSettingsQuality : GUIActionSettingsBase {
	public GameObject m_qualityOption;
	
	protected override void Awake () {
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
		string[] qualityNames = QualitySettings.names;
		// The last level reuses the template object itself and earlier levels are clones of it.
		// With three levels, the clones become "Quality 0" and "Quality 1" and the template
		// becomes "Quality 2".
		for (int i = 0; i < qualityNames.Length; i++) {
			GameObject qObj;
			if (i == qualityNames.Length - 1) {
				qObj = m_qualityOption;
			}
			else {
				qObj = Instantiate(m_qualityOption) as GameObject;
			}
			qObj.transform.parent = transform;
			qObj.transform.position = m_qualityOption.transform.position;
			qObj.transform.rotation = m_qualityOption.transform.rotation;
			
			qObj.GetComponent<TextMesh>().text = qualityNames[i];
			// OnOptionSelected parses the number after the last space back into the quality index,
			// so it must stay the final token of the name.
			qObj.name = "Quality " + i;
			
			GUIMenuOption qOption = qObj.GetComponent<GUIMenuOption>();
			// Links each option to the one before it so Left/Right walks the levels in order. This
			// assumes m_menuOptions starts empty, so that index i-1 is the option added in the
			// previous pass.
			if (i > 0) {
				qOption.m_left = m_menuOptionCtrl.m_menuOptions[i-1];
				m_menuOptionCtrl.m_menuOptions[i-1].m_right = qOption;
			}
			
			m_menuOptionCtrl.m_menuOptions.Add(qOption);
		}
		SetDefaultSelection();
	}

	protected override void OnEnable () {
		m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
		base.OnEnable();
	}
	
	protected override void OnDisable () {
		m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
		base.OnDisable();
	}
	
	protected void OnOptionSelected (GameObject item) {
		string indexStr = item.name.Substring(item.name.LastIndexOf(' ')+1);
		int qualityIndex = int.Parse(indexStr);
		MgrSave.SaveGraphicQuality(qualityIndex);
		
		SetDefaultSelection();
	}
	
	protected override void SetDefaultSelection () {
		if (MgrSave.GetGraphicsQuality() != QualitySettings.GetQualityLevel()) {
			// The true argument applies the expensive changes as well, and the saved level
			// overrides whatever level is currently active.
			QualitySettings.SetQualityLevel(MgrSave.GetGraphicsQuality(), true);
			new MessageQualityChange();
		}
		m_menuOptionCtrl.m_defaultSelectionIndex = MgrSave.GetGraphicsQuality();
		m_menuOptionCtrl.SetSelectedByIndex(m_menuOptionCtrl.m_defaultSelectionIndex);
	}
}
