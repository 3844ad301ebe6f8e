/*
 * Routes chapter-menu selections by option name: "Back" and Cancel return to the previous screen,
 * "Level 01" opens the new-game confirmation, and any other name containing "Level" opens the
 * journal preview for that level.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionLoadChapter : MonoBehaviour 
{
    public GUIScreen m_journalPagePopUp;
    public GUIScreen m_dialogPopUp;
    public GUIScreen m_backToScreen;

    GUIMenuOptionControl m_menuOptionCtrl;

    void Awake()
    {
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

    void OnInput()
    {
        if (MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel))
            Back();
    }

    void Back()
    {
        if (m_backToScreen.m_type == GUIScreenType.PopUp)
            MgrGUI.Instance.UnloadAllScreens();
        MgrGUI.Instance.LoadScreen(m_backToScreen);
        m_backToScreen.OnScreenRegainFocus();
    }

    void OnOptionSelected(GameObject item)
    {
        if (item.name == "Back") // Back to main
            Back();
        else if (item.name.Contains("Level"))
        {
            // The first level goes through the new-game confirmation instead of a preview.
            if (item.name == "Level 01") // Start new game
            {
                GUIDialogPopUp.SetPopupNewGame(m_dialogPopUp.gameObject);
                MgrGUI.Instance.LoadScreen(m_dialogPopUp);
            }
            else
            {
                // The preview parses LevelToLoad in its OnEnable, so the name is handed over
                // before its screen is loaded.
                m_journalPagePopUp.GetComponent<GUIActionLevelPreview>().LevelToLoad = item.name;
                MgrGUI.Instance.LoadScreen(m_journalPagePopUp);
            }
        }
    }
}
