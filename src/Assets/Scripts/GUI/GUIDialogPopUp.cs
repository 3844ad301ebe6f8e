/*
 * Builds and runs a reusable dialog. A static SetDialogPopUp call picks the message through an
 * enum value, clones one template option per requested answer into a vertical menu and stores a
 * callback; the caller then loads the dialog screen. When an option is entered, the callback
 * receives the option's name, which is the Generic value's text such as "Yes", and the clones are
 * destroyed before going back. Question dialogs can be cancelled with the GUI cancel input, but
 * Error dialogs cannot.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIDialogPopUp : MonoBehaviour
{
	public enum Error
    {
        NoSpace,
        SaveFail,
        LoadFail,
        Corrupted
    }
	
	public enum Question
    {
        NewGame,
        Quit,
        Restart,
        MainMenu
    }
    
	public enum Generic
    {
        OK,
        Yes,
        No
    }
	
	public TextMesh m_dialogText;
	public GameObject m_dialogOption;
	
	/// <summary>
	/// Set from Init: the static helpers pass true for Question dialogs and false for Error
	/// dialogs.
	/// </summary>
	private bool m_bAllowCancel;
	private System.Action<string> m_dialogResponse;
	
	private GUIMenuOptionControl m_menuOptionCtrl;	
	
	void OnEnable()
	{
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
		m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
		m_menuOptionCtrl.AddOnInputAction(OnInput);
	}
	
	private void OnDisable()
	{
		m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
		m_menuOptionCtrl.RemoveOnInputAction(OnInput);
	}
	
	private void OnInput()
	{
		if(m_bAllowCancel && MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel))
		{
			Back();
		}
	}
	
	public static void SetDialogPopUp(GameObject dialogObject, 
	                                  GUIDialogPopUp.Question question, 
	                                  GUIDialogPopUp.Generic[] options,
	                                  System.Action<string> dialogResponse,
	                                  int defaultSelection)
	{
		GUIDialogPopUp diag = dialogObject.GetComponent<GUIDialogPopUp>();
		
		if(diag == null)
			return;

		diag.Init((int)question, options, dialogResponse, defaultSelection, true);
	}
	
	public static void SetDialogPopUp(GameObject dialogObject, 
	                                  GUIDialogPopUp.Error error, 
	                                  GUIDialogPopUp.Generic[] options,
	                                  System.Action<string> dialogResponse,
	                                  int defaultSelection)
	{
		GUIDialogPopUp diag = dialogObject.GetComponent<GUIDialogPopUp>();
		
		if(diag == null)
			return;

		diag.Init((int)error, options, dialogResponse, defaultSelection, false);
	}
	
	public void Init(int enumIndex, 
	                 GUIDialogPopUp.Generic[] options,
	                 System.Action<string> dialogResponse,
	                 int defaultSelection,
	                 bool allowCancel)
	{
		// The enum value's integer is used as the text index, so the order of the Error and
		// Question members decides which message is shown.
		m_dialogText.GetComponent<UITextSetter>().SetIndexAndReload(enumIndex);

		m_dialogResponse = dialogResponse;
		m_bAllowCancel = allowCancel;
		
		// Fetched here as well as in OnEnable because SetDialogPopUp runs before the dialog screen
		// is loaded, which can be before OnEnable.
		m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
		m_menuOptionCtrl.m_menuOptions.Clear();
		
		for(int i = 0; i < options.Length; i++)
		{
			GameObject dialogOption = Instantiate(m_dialogOption,
			                                      m_dialogOption.transform.position,
			                                      m_dialogOption.transform.rotation) as GameObject;
			
			// The clone's name becomes the string handed to the response callback, for example
			// "Yes" for Generic.Yes.
			dialogOption.name = options[i].ToString();
			dialogOption.transform.parent = this.transform;
			
			UITextSetter optionTextSetter = dialogOption.GetComponent<UITextSetter>();
			optionTextSetter.SetIndexAndReload((int)options[i]);
			
			Vector3 pos = m_dialogOption.transform.position;
			// Each option sits 100 units lower in z than the one before it, so the third option (i
			// = 2) is placed at the template's z minus 200.
			pos.z += i * -100;
			dialogOption.transform.position = pos;
			
			dialogOption.SetActive(true);
			
			GUIMenuOption menuOption = dialogOption.GetComponent<GUIMenuOption>();
			
			// Links each new option to the previous one so up and down navigation follows the
			// array order.
			if(i > 0)
			{
				menuOption.m_above = m_menuOptionCtrl.m_menuOptions[i - 1];
				m_menuOptionCtrl.m_menuOptions[i - 1].m_below = menuOption;
			}
			
			m_menuOptionCtrl.m_menuOptions.Add(menuOption);
		}
		
		m_menuOptionCtrl.ResetFirstLoadFlag();
		// The index counts into the options array, so 1 with { Yes, No } pre-selects No.
		m_menuOptionCtrl.m_defaultSelectionIndex = defaultSelection;
	}
	
	public void SetDialogueResponse(System.Action<string> response)
	{
		m_dialogResponse = response;
	}
	
	private void Back()
	{
		// Init clears the list and then adds only its clones, so the template option is never
		// destroyed here.
		foreach(GUIMenuOption option in m_menuOptionCtrl.m_menuOptions)
		{
			Destroy(option.gameObject);
		}
		
		m_menuOptionCtrl.m_menuOptions.Clear();
		MgrGUI.Instance.Back();
	}
	
	private void OnOptionSelected(GameObject item)
	{
		// The callback runs before the clones are destroyed and the screen is closed.
		if(m_dialogResponse != null)
			m_dialogResponse(item.name);
		
		Back();
	}
	
	public static void SetPopupNewGame(GameObject dialogObject)
	{
		GUIDialogPopUp.SetDialogPopUp(dialogObject, GUIDialogPopUp.Question.NewGame,
		                              new GUIDialogPopUp.Generic[] { GUIDialogPopUp.Generic.Yes, GUIDialogPopUp.Generic.No },
		                              delegate(string selection)
										{
											if (selection == GUIDialogPopUp.Generic.Yes.ToString())
											{
												StartNewGame();
											}
										}, 1);
	}
	
	public static void StartNewGame()
	{
		// Restores normal time scale and stops all SFX, GUI and BGM sounds before the fade-out
		// begins.
		Time.timeScale = 1.0f;
		
		AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
		AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
		AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
		
		new MessageStartFadeout(delegate
		{
			// These steps live in the delegate given to MessageStartFadeout rather than running at
			// once. They turn loop mode off, reset checkpoints and load "Level 00" as a first
			// load.
			MgrSave.SetLoopMode(false);
			
			MgrLevel.Instance.IsFirstLoad = true;
			MgrCheckpoint.Instance.Reset();
			MgrLevel.Instance.LoadLevel("Level 00");
		});
	}
	
	public static void SetPopupQuit(GameObject dialogObject)
	{
		GUIDialogPopUp.SetDialogPopUp(dialogObject, GUIDialogPopUp.Question.Quit,
		                              new GUIDialogPopUp.Generic[] { GUIDialogPopUp.Generic.Yes, GUIDialogPopUp.Generic.No },
		                              delegate(string selection)
										{
											if (selection == GUIDialogPopUp.Generic.Yes.ToString())
											{
												Application.Quit();
											}
										}, 1);
	}
}
