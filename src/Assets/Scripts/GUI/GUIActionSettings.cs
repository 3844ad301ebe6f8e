/*
 * Drives the settings screen. Entering an option either opens one of four sub-menu screens or
 * returns to m_backMenu, and the GUI cancel input also returns. Callbacks are attached to the
 * GUIMenuOptionControl only while this component is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionSettings : MonoBehaviour 
{
	public GUIScreen m_subMenuQuality;
	public GUIScreen m_subMenuResolution;
	public GUIScreen m_subMenuWindowed;
	public GUIScreen m_subMenuVolume;
	public GameObject m_objDefault;
	public GameObject m_objOK;
	public GUIScreen m_backMenu;

	private GUIMenuOptionControl m_menuOptionCtrl;

	void Awake()
	{
		// Cached in Awake because OnEnable runs after it and needs the control to register
		// callbacks.
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
	}	
	
	void OnEnable()
	{
		m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
		m_menuOptionCtrl.AddOnInputAction(OnInput);
	}
	
	void OnDisable()
	{
		m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
		m_menuOptionCtrl.RemoveOnInputAction(OnInput);
	}
	
	private void OnInput()
	{
		if(MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel))
		{
			Back();
		}
	}
	
	private void Back()
	{
		// A pop-up back target is shown by first unloading every loaded screen. Other targets are
		// loaded directly. In both cases the target is then told it has focus again.
		if(m_backMenu.m_type == GUIScreenType.PopUp)
		{
			MgrGUI.Instance.UnloadAllScreens();
		}
		MgrGUI.Instance.LoadScreen(m_backMenu);
		m_backMenu.OnScreenRegainFocus();
	}
	
	private void OnOptionSelected(GameObject item)
	{
		if(item == m_objDefault)
		{
			Debug.Log("Not Implemented: Set to Defaults");
		}
		else if(item == m_objOK)
		{
			Back();
		}
		else if(item == m_subMenuQuality.gameObject)
		{
			MgrGUI.Instance.LoadScreen(m_subMenuQuality);
		}
		else if(item == m_subMenuResolution.gameObject)
		{
			MgrGUI.Instance.LoadScreen(m_subMenuResolution);
		}
		else if(item == m_subMenuWindowed.gameObject)
		{
			MgrGUI.Instance.LoadScreen(m_subMenuWindowed);
		}
		else if(item == m_subMenuVolume.gameObject)
		{
			MgrGUI.Instance.LoadScreen(m_subMenuVolume);
		}
	}
	
}
