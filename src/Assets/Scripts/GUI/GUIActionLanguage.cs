/*
 * Drives the language menu: each menu option's index is cast directly to a Language value. While
 * enabled, the component hooks into GUIMenuOptionControl, hides the listed objects and, one frame
 * later, selects the option for the current language. Choosing a different language saves it,
 * stops all sound layers and, after a fade-out, loads the empty screen; choosing the current
 * language or pressing Cancel returns to the previous screen.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionLanguage : MonoBehaviour 
{
    public GameObject[] m_objectsToHide;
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

        // These objects come back in OnDisable, so they stay hidden only while this menu is
        // active.
        foreach (GameObject go in m_objectsToHide)
            go.SetActive(false);

        // The current language is selected one frame after enabling rather than during OnEnable.
        StartCoroutine(WaitOneFrameAndSetToSelectedIndex());
    }
    void OnDisable()
    {
        m_menuOptionCtrl.RemoveOnOptionEnteredAction(OnOptionSelected);
        m_menuOptionCtrl.RemoveOnInputAction(OnInput);
        foreach (GameObject go in m_objectsToHide)
            go.SetActive(true);
    }

    void OnOptionSelected(GameObject item)
    {
        // Option order must match the Language enum: the option at index 2 selects (Language)2.
        for (int i = 0; i < m_menuOptionCtrl.m_menuOptions.Count; ++i)
        {
            if (m_menuOptionCtrl.m_menuOptions[i].gameObject == item)
            {
                if (MgrLanguage.currLanguage != (Language)i)
                {
                    MgrLanguage.currLanguage = (Language)i;
                    MgrSave.SaveLanguage((int)MgrLanguage.currLanguage);
                    AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
                    AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
                    AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
                    // The level load is deferred to the fade-out callback, so sounds stop at once
                    // but the scene changes only when the fade ends.
                    new MessageStartFadeout(delegate(){
                        MgrLevel.Instance.LoadLevelNoLoadingScreen("Screen Empty");
                    });
                    break;
                }
                else // Same language, just go back
                {
                    Back();
                }
            }
        }
    }

    void OnInput()
    {
        if (MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel))
            Back();
    }

    void Back()
    {
        // A pop-up target first clears every loaded screen before it is shown.
        if (m_backToScreen.m_type == GUIScreenType.PopUp)
            MgrGUI.Instance.UnloadAllScreens();
        MgrGUI.Instance.LoadScreen(m_backToScreen);
        m_backToScreen.OnScreenRegainFocus();
    }



    IEnumerator WaitOneFrameAndSetToSelectedIndex()
    {
        yield return 0;
        // Uses the same index-to-language mapping as OnOptionSelected.
        m_menuOptionCtrl.SetSelectedByIndex((int)MgrLanguage.currLanguage);
    }
}
