/*
 * Binds a GUIMenuSlider to the master volume. Each slider change sets the volume at once and shows
 * it as a whole percentage. Accept saves the current volume and leaves, and Cancel restores the
 * saved volume before leaving. The slider is reloaded from the live master volume on every enable.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuSlider))]
public class GUIActionVolume : MonoBehaviour {
	public GameObject m_value;
	
	private TextMesh m_volText;
	private GUIMenuSlider m_menuSlider;
	
	private void Awake () {
		m_menuSlider = GetComponent<GUIMenuSlider>();
		m_volText = m_value.GetComponent<TextMesh>();
	}
	
	private void OnEnable () {
		m_menuSlider.m_sliderValue = AudioManager.Instance.GetMasterVolume();
		string volumeStr = ValToString(m_menuSlider.m_sliderValue);
		m_volText.text = volumeStr;

		m_menuSlider.AddOnInputAction(OnInput);
		m_menuSlider.AddOnValueUpdateAction(OnValueUpdate);
	}
	
	private void OnDisable () {
		m_menuSlider.RemoveOnInputAction(OnInput);
		m_menuSlider.RemoveOnValueUpdateAction(OnValueUpdate);
	}
	
	private string ValToString (float val) {
		// Slider values from 0 to 1 are shown as 0 to 100, so 0.7 becomes "70".
		return Mathf.RoundToInt(val*100).ToString();
	}
	
	private void OnValueUpdate (float val) {
		AudioManager.Instance.SetMasterVolume(val);
		m_volText.text = ValToString(val);
	}
	
	private void OnInput () {
		if (MgrInput.Instance.GetInputDown(InputKey.GUI_Accept)) {
			MgrSave.SaveVolume(AudioManager.Instance.GetMasterVolume());
			MgrGUI.Instance.Back();
		}
		else if (MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel)) {
			// Reset value
			m_menuSlider.m_sliderValue = MgrSave.GetVolume();
			// Calling OnValueUpdate directly restores the audio volume and refreshes the label,
			// because assigning m_sliderValue on its own notifies no one.
			OnValueUpdate(m_menuSlider.m_sliderValue);
			MgrGUI.Instance.Back();
		}
	}
}
