/*
 * Handles main menu selections by comparing the entered option with editor-assigned objects.
 * Resume, new game, chapter select, language, settings, credits and quit each either load another
 * GUIScreen, send a message or start a fade-out. The dialog pop-up is shared: it is set to
 * new-game or quit mode just before being loaded. Pressing Pause on this menu opens the quit
 * dialog.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionMainMenu : MonoBehaviour 
{
    // Editor to set, used to detect action
#region EditorVars
    public GUIScreen m_dialogPopUp;
    public GUIScreen m_loadChapter;
    public GUIScreen m_language;
    public GUIScreen m_settings;

    public GameObject m_objResumeGame;
    public GameObject m_objNewGame;
    public GameObject m_objLoadChapter;
    public GameObject m_objLanguage;
    public GameObject m_objSettings;
    public GameObject m_objCredits;
    public GameObject m_objQuit;
#endregion

    GUIMenuOptionControl m_menuOptionCtrl;


    void Awake()
    {
        m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();
    }

    // Any GUIScreens that require this action should contain this in OnEnable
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

    void OnInput()
    {
        // Pause acts as a shortcut to the quit confirmation.
        if (MgrInput.Instance.GetInputDown(InputKey.Pause))
            ExitGame();
    }

    void OnOptionSelected(GameObject item)
    {
        // Options are matched by reference, so an entered item that matches none of the assigned
        // objects does nothing.
        if (item == m_objResumeGame) // Resume game
        {
            new MessageGameResumeLast();
            // After the resume message all screens are unloaded, leaving no menu on top of the
            // game.
            MgrGUI.Instance.UnloadAllScreens();
        }
        else if (item == m_objNewGame) // Start new game
        {
            // -1 means there is no save, so a new game starts without a confirmation dialog.
            if (MgrSave.LastSavedLevel() != -1)
            {
                GUIDialogPopUp.SetPopupNewGame(m_dialogPopUp.gameObject);
                MgrGUI.Instance.LoadScreen(m_dialogPopUp);
            }
            else
                GUIDialogPopUp.StartNewGame();
        }
        else if (item == m_objLoadChapter) // Load chapter
        {
            MgrGUI.Instance.LoadScreen(m_loadChapter);
        }
        else if (item == m_objLanguage) // Language
        {
            MgrGUI.Instance.LoadScreen(m_language);
        }
        else if (item == m_objSettings) // Settings
        {
            MgrGUI.Instance.LoadScreen(m_settings);
        }
        else if (item == m_objCredits) // Credits
        {
            // All three sound layers are stopped before fading to the credits level.
            AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
            AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
            AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
            new MessageStartFadeout(delegate(){
                MgrLevel.Instance.LoadLevel("Screen Credits");
            });
        }
        else if (item == m_objQuit) // Quit
        {
            ExitGame();
        }
    }

    void ExitGame()
    {
        // The shared dialog must be configured before it is loaded, or it would keep its previous
        // mode.
        GUIDialogPopUp.SetPopupQuit(m_dialogPopUp.gameObject);
        MgrGUI.Instance.LoadScreen(m_dialogPopUp);
    }
}
