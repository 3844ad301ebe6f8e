using UnityEngine;

/// <summary>
/// Attach this script to any user interface element that is meant to be an option
/// that can be selected by a player.
/// </summary>
public class GUIMenuOption : MonoBehaviour
{
	public bool locked = false;
	
	/// <summary>
	/// Neighbours for directional navigation. GUIDialogPopUp.Init fills only m_above and m_below.
	/// </summary>
	public GUIMenuOption m_above;
	public GUIMenuOption m_left;
	public GUIMenuOption m_right;
	public GUIMenuOption m_below;
}
