/*
 * Trigger list of named elements, plus a record of which triggerers have a run in progress, which
 * TriggerBase uses to keep one object from starting the list twice.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TriggerElement : Element<string>
{
    public TriggerElement()
    {
    }

    public TriggerElement(string name)
    {
        value = name;
    }
}

[System.Serializable]
public class TriggerData : ElementList<string>
{
    public TriggerElement[] triggers;

    private List<GameObject> m_currentlyRunning = new List<GameObject>();

    public TriggerData()
    {
        triggers = new TriggerElement[0];
    }

    public override int GetListSize()
    {
        return triggers.Length;
    }

    public void SetRunning(GameObject gob, bool bIsRunning)
    {
        // Add allows duplicates and Remove takes out only the first match, so every true call
        // needs a matching false call.
        if (bIsRunning) {
            m_currentlyRunning.Add(gob);
        } else {
            m_currentlyRunning.Remove(gob);
        }
    }

    public bool IsRunning(GameObject gob)
    {
        return m_currentlyRunning.Contains(gob);
    }

    public void Reset()
    {
        m_currentlyRunning.Clear();
        ResetIndex();
    }
}
