/*
 * Ends the level either when the TriggerBase fires m_idEndLevel or when the player presses cancel,
 * checked from 1 s after start. Both paths go through SendEndLevelMsg, which acts only once: it
 * sends level-end and fade-out messages, with LoadLevel as the fade-out callback. In loop mode,
 * LoadLevel saves a checkpoint and unlocks loop mode before loading m_levelIfLoop; otherwise it
 * loads m_levelIfNoLoop.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Cutscene for fake ending of game. 
/// </summary>
public class CutsceneFakeEnding : MonoBehaviour
{
    //==========================================================================================
    // PUBLIC VARS.
    //==========================================================================================
    public string m_idEndLevel = "endlevel";
    public string m_levelIfLoop = "Level 01";
    public string m_levelIfNoLoop = "Screen Credits";
    //==========================================================================================
    // PRIVATE VARS.
    //==========================================================================================
    private bool m_bHasSkipped = false;

    private TriggerBase m_triggerBase;

    IEnumerator Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.AddFireCallBack(m_idEndLevel, SendEndLevelMsg);

        yield return new WaitForSeconds(1f);

        // Polling stops once either path has set m_bHasSkipped.
        while (m_bHasSkipped == false)
        {
            if (MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel) == true)
                SendEndLevelMsg();
            yield return 0;
        }
    }

    //==========================================================================================
    protected virtual void SendEndLevelMsg()
    {
        // The flag keeps a trigger and a cancel press from both ending the level.
        if (m_bHasSkipped == false)
        {
            new MessageLevelEnd(true);
            new MessageStartFadeout(LoadLevel);
            m_bHasSkipped = true;
        }
    }

    //============================================================================================================
    private void LoadLevel()
    {
        if (MgrSave.IsInLoopMode() == true)
        {
            MgrSave.SaveCheckPoint(1, 0, string.Empty);
            MgrLevel.Instance.UnlockLoopMode();
            MgrLevel.Instance.LoadLevel(m_levelIfLoop);
        }
        else
            MgrLevel.Instance.LoadLevel(m_levelIfNoLoop);
    }
}
