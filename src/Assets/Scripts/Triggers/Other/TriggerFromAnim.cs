/*
 * Wraps a string ID in a new TriggerElement with no delay and fires it on the sibling TriggerBase,
 * with a null triggerer.
 */
using UnityEngine;

[RequireComponent(typeof (TriggerBase))]
public class TriggerFromAnim : MonoBehaviour
{
    private TriggerBase m_triggerBase;

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
    }

    void FireFromAnim(string triggerID)
    {
        m_triggerBase.Fire(new TriggerElement(triggerID));
    }
}
