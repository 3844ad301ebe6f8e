/*
 * Handles main menu selections like the standard main menu but with a reduced set of options.
 * Awake relinks the Load Chapter and Credits options for up/down navigation and destroys the
 * language option, so navigation does not land on a destroyed item. Selections are matched against
 * editor-assigned objects: resume, new game, chapter select, the US language screen and credits.
 * No input handler is registered, so Pause does not open a quit dialog, and there is no quit
 * option.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionMainMenuPS4 : MonoBehaviour 
{
    // Editor to set, used to detect action
#region EditorVars
    public GUIScreen m_dialogPopUp;
    public GUIScreen m_loadChapter;
    public GUIScreen m_language;
    public GUIScreen m_USlanguage;
    public GUIScreen m_EUlanguage;

    public GameObject m_objResumeGame;
    public GameObject m_objNewGame;
    public GameObject m_objLoadChapter;
    public GameObject m_objLanguage;
    public GameObject m_objUSLanguage;
    public GameObject m_objEULanguage;
    public GameObject m_objCredits;
#endregion

    GUIMenuOptionControl m_menuOptionCtrl;


    void Awake()
    {
        m_menuOptionCtrl = GetComponent<GUIMenuOptionControl>();

        // Adjust up/down pointers
        GUIMenuOption loadChapterOpt = m_objLoadChapter.GetComponent<GUIMenuOption>();
        // Both objects must carry GUIMenuOption, or the link-up fails in Awake.
        GUIMenuOption creditsOpt = m_objCredits.GetComponent<GUIMenuOption>();
        // Linking both directions lets up and down move straight between these two options.
        loadChapterOpt.m_below = creditsOpt;
        creditsOpt.m_above = loadChapterOpt;

        // Destroyed after the links are rewired, so no neighbour points to it for navigation.
        Destroy(m_objLanguage.gameObject);
    }

    // Any GUIScreens that require this action should contain this in OnEnable
    void OnEnable()
    {
        m_menuOptionCtrl.AddOnOptionEnteredAction(OnOptionSelected);
    }
    void OnDisable()
    {
        m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
    }

    void OnOptionSelected(GameObject item)
    {
        if (item == m_objResumeGame) // Resume game
        {
            new MessageGameResumeLast();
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
        else if (item == m_objUSLanguage) // Language
        {
            MgrGUI.Instance.LoadScreen(m_USlanguage);
        }
        else if (item == m_objCredits) // Credits
        {
            AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
            AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
            AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
            new MessageStartFadeout(delegate() 
            {
                MgrLevel.Instance.LoadLevel("Screen Credits");
            });
        }
    }
}
