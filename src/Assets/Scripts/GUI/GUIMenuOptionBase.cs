using UnityEngine;

/// <summary>
/// Base class for different modes of visual feedback when a GUIMenuOption
/// is selected.
/// </summary>
public class GUIMenuOptionBase : MonoBehaviour
{
	/// <summary>
	/// The default bodies do nothing, so a subclass overrides only the states it shows. The
	/// parameterless overloads always ask for a tween.
	/// </summary>
	public virtual void SetNormal (bool bUseTween)
	{
	}
	
	public virtual void SetNormal ()
	{
		SetNormal (true);
	}
	
	public virtual void SetSelected (bool bUseTween)
	{
	}
	
	public virtual void SetSelected ()
	{
		SetSelected (true);
	}
	
	public virtual void SetDisabled (bool bUseTween)
	{
	}
	
	public virtual void SetDisabled ()
	{
		SetDisabled (true);
	}
	
	public virtual void SetEntered (bool bUseTween)
	{
	}
	
	public virtual void SetEntered ()
	{
		SetEntered (true);
	}
}
