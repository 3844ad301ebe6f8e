/*
 * Shows or hides the option's Renderer using the flag set for each menu state; by default it is
 * visible only when selected or entered. bUseTween is ignored, so every change is instant.
 */
using UnityEngine;

public class GUIMenuOptionTextRenderToggle : GUIMenuOptionBase {
	
	public bool m_onNormalIsOn = false;
	public bool m_onDisabledIsOn = false;
	public bool m_onSelectedIsOn = true;
	public bool m_onEnteredIsOn = true;
	
    public override void SetNormal(bool bUseTween)
    {
        GetComponent<Renderer>().enabled = m_onNormalIsOn;
    }
	
    public override void SetSelected(bool bUseTween)
    {
        GetComponent<Renderer>().enabled = m_onSelectedIsOn;
    }
	
    public override void SetDisabled(bool bUseTween)
    {
        GetComponent<Renderer>().enabled = m_onDisabledIsOn;
    }

    public override void SetEntered(bool bUseTween)
    {
        GetComponent<Renderer>().enabled = m_onEnteredIsOn;
    }
}
