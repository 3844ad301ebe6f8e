/*
 * Controls the in-game pause menu. On Awake it selects the default option, listens for the unpause
 * message to close itself and loads a controller or keyboard help panel under m_body. Resume
 * toggles pause. Every other option turns pause toggling off and opens a sub-screen or a Yes/No
 * dialog, and toggling is turned back on one frame after this screen regains focus.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionPause : GUIActionSettingsBase
{
	public GUIScreen m_dialogPopUp;
	public GUIScreen m_loadChapter;
	public GUIScreen m_settings;
	public GameObject m_optionResumeGame;
	public GameObject m_optionRestartGame;
	public GameObject m_optionLoadChapter;
	public GameObject m_optionSettings;
	public GameObject m_optionToMainMenu;
	public GameObject m_body;
	public Vector3 m_helpInstantiateLocalPosOffset = new Vector3(-296, 5, 0);
	
	private GameObject m_help;
	
	protected override void Awake()
	{
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();		
		SetDefaultSelection();
		
		// Registered in Awake and removed in OnDestroy, so the listener lasts as long as the
		// object rather than only while it is enabled.
		Messenger.Listen(typeof(MessageGameUnpause), OnUnpause);
		Main.Instance.SetEnablePause(true);
		
		// The Resources path becomes "Exclusive Standalone/Help Xbox" with a controller and
		// "Exclusive Standalone/Help Keyboard" otherwise.
		string pathHelpName = "Exclusive ";
		if(MgrInput.Instance.IsUsingController)
		{
			pathHelpName += "Standalone/Help Xbox";
		}
		else
		{
			pathHelpName += "Standalone/Help Keyboard";
		}
		GameObject helpPrefab = Resources.Load<GameObject>(pathHelpName);
		
		m_help = Instantiate(helpPrefab) as GameObject;
		m_help.name = helpPrefab.name;
		m_help.transform.parent = m_body.transform;        
		m_help.transform.localScale = Vector3.one;
		// Local scale is reset to one after parenting so the panel takes m_body's scale, and it is
		// placed at the inspector offset.
		m_help.transform.localPosition = m_helpInstantiateLocalPosOffset;  
	}	
	
	protected override void OnEnable()
	{
		m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
		m_menuOptionCtrl.AddOnScreenRegainFocusAction(OnRegainFocus);
		
		// The help panel is shown and hidden together with the menu.
		m_help.SetActive(true);
	}
	
	protected override void OnDisable()
	{
		m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
		m_menuOptionCtrl.RemoveOnScreenRegainFocusAction(OnRegainFocus);
		
		m_help.SetActive(false);
	}
	
	private void OnDestroy()
	{
		Messenger.Remove(typeof(MessageGameUnpause), OnUnpause);
		
		if(Main.Instance != null) // Avoid null exception on quiting game
			Main.Instance.SetEnablePause(true);
	}
	
	private void OnUnpause(Message msg)
	{
		// An unpause from elsewhere closes this menu through the GUI back stack.
		MgrGUI.Instance.Back();
	}
	
	void OnRegainFocus()
	{
		StartCoroutine(EnablePauseOneFrameLater());
	}
	
	private System.Collections.IEnumerator EnablePauseOneFrameLater()
	{
		// Yielding 0 waits one frame before pause toggling is enabled again.
		yield return 0;
		Main.Instance.SetEnablePause(true);
	}
	
	private void OnOptionSelected(GameObject item)
	{
		if(item == m_optionResumeGame)
		{
			Main.Instance.TogglePause();
		}
		else
		{
			// Turned off before any sub-screen or dialog opens. OnRegainFocus re-enables it once
			// this menu is back in focus.
			Main.Instance.SetEnablePause(false);
			
			GUIDialogPopUp.Generic[] options = new GUIDialogPopUp.Generic[] { GUIDialogPopUp.Generic.Yes, GUIDialogPopUp.Generic.No };
			if(item == m_optionRestartGame)
			{
				// The dialog is configured before its screen is loaded, and default index 1
				// pre-selects No.
				GUIDialogPopUp.SetDialogPopUp(m_dialogPopUp.gameObject, GUIDialogPopUp.Question.Restart, options,
				                              delegate(string selection)
												{
													if (selection == GUIDialogPopUp.Generic.Yes.ToString())
													{
														Time.timeScale = 1.0f;
														
														AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
														AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
														AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
														
														new MessageStartFadeout(delegate()
														{
															MgrCheckpoint.Instance.Reset ();
															MgrLevel.Instance.IsFirstLoad = true;
															// Restart resets checkpoints, then reloads the
															// currently loaded level as a first load.
															MgrLevel.Instance.LoadLevel(Application.loadedLevelName);
															
														});
													}
												}, 1);            
				MgrGUI.Instance.LoadScreen(m_dialogPopUp);
			}
			else if(item == m_optionLoadChapter)
			{
				MgrGUI.Instance.LoadScreen(m_loadChapter);
			}
			else if(item == m_optionSettings)
			{			
				MgrGUI.Instance.LoadScreen(m_settings);
			}
			else if (item == m_optionToMainMenu)
			{
				GUIDialogPopUp.SetDialogPopUp(m_dialogPopUp.gameObject, GUIDialogPopUp.Question.MainMenu, options,
				                              delegate(string selection)
												{
													if (selection == GUIDialogPopUp.Generic.Yes.ToString())
													{
														Time.timeScale = 1.0f;
														
														AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
														AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
														AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
														
														new MessageStartFadeout(delegate()
														{
															MgrLevel.Instance.IsFirstLoad = true;
															MgrLevel.Instance.LoadMainMenu();
														});
													}
												}, 1);        
				MgrGUI.Instance.LoadScreen(m_dialogPopUp);
			}
		}
	}
}
