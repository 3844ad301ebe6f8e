/*
 * Base for a list of delayed elements walked by an index; subclasses give the size, and the fire
 * and loop modes tell TriggerBase how to step through it.
 */
using UnityEngine;

public class Element<T>
{
    public T value;
    public float delay = 0.0f;
}

public abstract class ElementList<T>
{
    public string id;

    public FireMode type = FireMode.AllSequentially;
    public LoopMode loop = LoopMode.Replayable;

    public abstract int GetListSize();

    private int m_index = 0;
    public int Index
    {
        // Clamped for reading, e.g. an index of 3 on three items reads as 2.
        get { return Mathf.Clamp(m_index, 0, GetListSize() - 1); }
    }

    public bool IsEmpty()
    {
        return GetListSize() == 0;
    }

    public bool IsEndOfList()
    {
        return m_index >= GetListSize();
    }

    public void ResetIndex()
    {
        m_index = 0;
    }

    public void AdvanceIndex()
    {
        if (IsEndOfList()) {
            return;
        }
        m_index++;
    }
}
