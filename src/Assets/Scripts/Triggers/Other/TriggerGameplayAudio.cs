/*
 * Fires one of two trigger elements on the sibling TriggerBase when game messages arrive: the
 * new-level element on a new start, the reloaded element on retry or resume, and the reloaded
 * element again 1.5 seconds after a level restore. Each handler goes through the Fire coroutine,
 * which waits only when the delay is positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof (TriggerBase))]
public class TriggerGameplayAudio : MonoBehaviour
{
    public TriggerElement m_newLevel;
    public TriggerElement m_reloadedLevel;

    private TriggerBase m_triggerBase;

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageGameNewStart), OnNewStart);
        Messenger.Listen(typeof(MessageGameRetry), OnReload);
        Messenger.Listen(typeof(MessageGameResumeLast), OnReload);
        Messenger.Listen(typeof(MessageLevelRestore), OnRestore);
    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageGameNewStart), OnNewStart);
        Messenger.Remove(typeof(MessageGameRetry), OnReload);
        Messenger.Remove(typeof(MessageGameResumeLast), OnReload);
        Messenger.Remove(typeof(MessageLevelRestore), OnRestore);
    }

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
    }

    void OnNewStart(Message m)
    {
        StartCoroutine(Fire(m_newLevel, 0.0f));
    }

    void OnReload(Message m)
    {
        StartCoroutine(Fire(m_reloadedLevel, 0.0f));        
    }

    void OnRestore(Message m)
    {
        StartCoroutine(Fire(m_reloadedLevel, 1.5f));        
    }

    /// <summary>
    /// TriggerBase then waits out the element's own delay as well, so an element delay of 0.5 on a
    /// restore fires after about 2.0 seconds.
    /// </summary>
    IEnumerator Fire(TriggerElement triggerElement, float delay)
    {
        if (delay > 0.0f) {
            yield return new WaitForSeconds(delay);
        }
        m_triggerBase.Fire(triggerElement);
    }
}
