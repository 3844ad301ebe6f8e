/*
 * Links a grabber to a two-state switch's main component, then destroys itself as soon as it
 * wakes, so the references are gone during play.
 */
using UnityEngine;

public class HelperSwitchPathGrabberSet : MonoBehaviour
{
    [HideInInspector]
    public GrabberMain m_grabberMain;

    [HideInInspector]
    public SwitchMainOnePressTwoState m_switchMain;
    void Awake()
    {
        Destroy(this);
    }
}
