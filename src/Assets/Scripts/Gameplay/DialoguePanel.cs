/*
 * Shows queued dialogue lines in a panel that slides in, types each line and slides out. Show
 * enqueues data and moves the panel to its shown z; when the move completes, iTween calls Display,
 * which starts one coroutine that pulls elements from the queue. Each element is written into the
 * next DialogueText from a fixed pool that scrolls upward, positioned horizontally by its
 * speaker's scheme, then the coroutine waits for Interact or a delay. When the queue empties the
 * panel hides, and FinishHide clears the queue and lines; a character death cuts this short.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DialoguePanel : MonoBehaviour
{
    /// <summary>
    /// The panel is treated as 1366 units wide centred on zero, so x runs from -683 to 683.
    /// </summary>
    public const float PANEL_WIDTH          = 1366;
    public const float PANEL_HALFWIDTH      = PANEL_WIDTH * 0.5f;
    public const float MAX_RIGHT_MARGIN     = 409.8f;

    public const float CONTINUE_INDICATOR_BLINK_DURATION    = 0.5f;

    public float m_panelShownPosition   = 290;
    public float m_panelHiddenPosition;
    public float m_panelAnimSpeed       = 600;
    public float m_startLinePos         = -600;
    public float m_verticalSpacing      = 20;
    public int m_maxLinesVisible        = 3;

    public List<DialogueText> m_dialogueText = new List<DialogueText>();

    public Renderer m_continueIndicator;

    // Queue
    DialogueQueue m_dialogueQueue = new DialogueQueue();
    /// <summary>
    /// -1 only before the first line ever shown; ResetLines sets it to 0 afterwards.
    /// </summary>
    int m_currentLineIndex = -1;
    bool m_bDisplaying;

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageCharacterDies), OnDeath);
    }
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageCharacterDies), OnDeath);
    }

    // Getter methods
    public bool IsDisplaying { get { return m_bDisplaying; } }
    public int QueueCount { get { return m_dialogueQueue.m_queue.Count; } }



    public void Show(DialogueData dialogueData)
    {
        m_dialogueQueue.Enqueue(dialogueData);

        Vector3 endPos = Vector3.zero;
        endPos.z = m_panelShownPosition;
        // Stops any running Hide move so its FinishHide does not clear the data just queued.
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, iTween.Hash("position", endPos,
                                               "speed", m_panelAnimSpeed,
                                               "movetopath", false,
                                               "easetype", iTween.EaseType.linear,
                                               "looptype", iTween.LoopType.none,
                                               "oncomplete", "Display",
                                               "islocal", true
                                               ));
    }
    public void Hide()
    {
        Vector3 endPos = Vector3.zero;
        endPos.z = m_panelHiddenPosition;
        iTween.MoveTo(gameObject, iTween.Hash("position", endPos,
                                               "speed", m_panelAnimSpeed,
                                               "movetopath", false,
                                               "easetype", iTween.EaseType.linear,
                                               "looptype", iTween.LoopType.none,
                                               "islocal", true,
                                               "oncomplete", "FinishHide"
                                               ));
    }

    void Display()
    {
        // If the coroutine is already running, the new data is simply picked up from the queue.
        if (!m_bDisplaying)
        {
            m_bDisplaying = true;
            StartCoroutine(DisplayDialogueElements());
        }
    }

    IEnumerator DisplayDialogueElements()
    {
        while (m_bDisplaying)
        {
            // Start
            if (!m_dialogueQueue.IsEmpty())
            {
                // Check current line
                if (m_currentLineIndex == -1)
                    ResetLines();
                else
                    MoveLinesUp();
                // The line for the new element is activated before its text is written.
                m_dialogueText[m_currentLineIndex].gameObject.SetActive(true);


                // Get dialogue element
                DialogueElement dElement = m_dialogueQueue.Next();
                // A null element leaves the activated line empty and the loop moves on next frame.
                if (dElement != null)
                {
                    // Set Scheme
                    SpeakerScheme scheme = SpeakerScheme.GetScheme(dElement.speaker);
                    Vector3 newPos = m_dialogueText[m_currentLineIndex].transform.position;
                    // A speaker offset of 0.25 gives -683 + 0.25 × 1366 = -341.5.
                    newPos.x = -PANEL_HALFWIDTH + (scheme.startOffset * PANEL_WIDTH);
                    m_dialogueText[m_currentLineIndex].transform.position = newPos;

                    // Play text
                    yield return StartCoroutine(m_dialogueText[m_currentLineIndex].PlayText(dElement));

                    // End-of-line elements without a delay wait for Interact while the continue
                    // indicator blinks every half second.
                    if (dElement.delayBeforeNext <= 0 && dElement.IsEndOfLine)
                    {
                        // Continue indicator blinking
                        float contIndicatorCtr = 0;
                        while (!MgrInput.Instance.GetInputDown(InputKey.Interact))
                        {
                            if (contIndicatorCtr > CONTINUE_INDICATOR_BLINK_DURATION)
                            {
                                m_continueIndicator.enabled = !m_continueIndicator.enabled;
                                contIndicatorCtr = 0;
                            }
                            yield return 0;
                            contIndicatorCtr += Time.deltaTime;
                        }
                        m_continueIndicator.enabled = false;
                    }
                    else if (dElement.delayBeforeNext > 0 && dElement.IsEndOfLine)
                    {
                        // Delay before next line
                        float ctr = 0;
                        while (ctr < dElement.delayBeforeNext)
                        {
                            ctr += Time.deltaTime;
                            yield return 0;
                        }
                    }
                }
            }
            else
            {
                // No more lines
                m_bDisplaying = false;
            }
            yield return 0;
        }
        // Sliding out only starts once the queue has been found empty.
        Hide();
        yield break;
    }

    void FinishHide()
    {
        m_bDisplaying = false;
        // Clearing here drops any data queued during the slide-out.
        m_dialogueQueue.Clear();
        m_continueIndicator.enabled = false;
        ResetLines();
    }

    void ResetLines()
    {
        int i = 0;
        foreach (DialogueText dt in m_dialogueText)
        {
            Vector3 newPos = Vector3.zero;
            // With the defaults, lines sit at z -600, -620, -640 and so on.
            newPos.z = m_startLinePos - (i * m_verticalSpacing);
            dt.transform.localPosition = newPos;
            dt.ClearText();
            dt.gameObject.SetActive(false);
            i++;
        }
        m_currentLineIndex = 0;
    }
    void MoveLinesUp()
    {
        foreach (DialogueText dt in m_dialogueText)
        {
            Vector3 newPos = dt.transform.localPosition;
            newPos.z += m_verticalSpacing;

            // A line that reaches start + maxLines × spacing (−540 with the defaults) is cleared,
            // hidden and moved just below the start.
            if (newPos.z >= m_startLinePos + (m_maxLinesVisible * m_verticalSpacing))
            {
                // reset
                dt.ClearText();
                dt.gameObject.SetActive(false);
                // Recycled lines wait at -620, so the next move brings them up to the start
                // position.
                newPos.z = m_startLinePos - (m_verticalSpacing);
            }

            dt.transform.localPosition = newPos;
        }

        m_currentLineIndex++;

        // The index wraps so the pool is reused in order.
        if (m_currentLineIndex == m_dialogueText.Count) m_currentLineIndex = 0;
    }


    void OnDeath(Message m)
    {
        m_bDisplaying = false;
        // Stopping all coroutines also ends any line being typed.
        StopAllCoroutines();
        Hide();
    }
}
