/*
 * Base for menu screens. It holds four multicast actions (input update, screen start, exit and
 * regain focus) that other components add to and remove from, plus virtual entry points that
 * invoke them. Subclasses override the entry points and call the base so registered actions keep
 * running.
 */
using UnityEngine;

public class GUIScreen : MonoBehaviour {
	
	public GUIScreenType m_type;
    /// <summary>
    /// Each action starts as a no-op lambda, so invoking it is valid with no subscribers, and
    /// removing every added handler leaves just the no-op. Removal matches only a delegate for the
    /// same method and target, which holds for method groups like OnInput passed from the same
    /// instance.
    /// </summary>
    private System.Action m_inputUpdate = ()=>{};
    private System.Action m_onScreenStart = ()=>{};
    private System.Action m_onScreenExit = ()=>{};
    private System.Action m_onScreenRegainFocus = ()=>{};

    public void AddOnInputAction(System.Action action)
    {
        m_inputUpdate += action;
    }

    public void RemoveOnInputAction(System.Action action)
    {
        m_inputUpdate -= action;
    }
	
    public void AddOnScreenStartAction(System.Action action)
    {
        m_onScreenStart += action;
    }

    public void RemoveOnScreenStartAction(System.Action action)
    {
        m_onScreenStart -= action;
    }
	
    public void AddOnScreenExitAction(System.Action action)
    {
        m_onScreenExit += action;
    }
	
    public void RemoveOnScreenExitAction(System.Action action)
    {
        m_onScreenExit -= action;
    }

    public void AddOnScreenRegainFocusAction(System.Action action)
    {
        m_onScreenRegainFocus += action;
    }

    public void RemoveOnScreenRegainFocusAction(System.Action action)
    {
        m_onScreenRegainFocus -= action;
    }


    public virtual void OnScreenStart()
    {
        m_onScreenStart();
    }
	
	public virtual void OnScreenExit()
	{
        m_onScreenExit();
	}

    public virtual void OnScreenRegainFocus()
    {
        m_onScreenRegainFocus();
    }

	public virtual void UpdateInput()
	{
        m_inputUpdate();
	}
}
