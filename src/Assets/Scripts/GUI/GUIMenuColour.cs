/*
 * Shared asset holding the normal, selected and disabled colours, plus the tween duration and
 * ease, used by GUIMenuOptionColour.
 */
using UnityEngine;

public class GUIMenuColour : ScriptableObject
{
	public Color normalColour = new Color(0.5f, 0.5f, 0.5f, 1.0f);
	public Color selectedColour = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	public Color disabledColour = new Color(1.0f, 1.0f, 1.0f, 0.5f);
	
	public float duration = 0.5f;
	public iTween.EaseType ease = iTween.EaseType.linear;
}
