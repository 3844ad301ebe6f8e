/*
 * Tweens an option's material colour to the normal, selected or disabled colour of a shared
 * GUIMenuColour asset, or sets the colour at once when no tween is requested. SetEntered is not
 * overridden, so it leaves the colour unchanged.
 */
using UnityEngine;

/// <summary>
/// When attached to a User Interface option, this script causes
/// this option to tween its colour NormalColour to SelectedColour
/// when selected and SelectedColour to NormalColour when de-selected.
/// </summary>
public class GUIMenuOptionColour : GUIMenuOptionBase
{
	public GUIMenuColour m_colourScheme;

	public override void SetNormal(bool bUseTween)
	{
		if(bUseTween)
		{
			// Stops any running ValueTo tween on this object first, so a quick change of state
			// never leaves two tweens writing the colour.
			iTween.Stop(gameObject, "ValueTo");

			// Starts from the current colour, so an interrupted tween continues smoothly. iTween
			// calls ValueToUpdate by name with each interpolated colour and ignores time scale, so
			// the tween still runs when Time.timeScale is 0.
			iTween.ValueTo(gameObject, iTween.Hash(
				"name",		name + " GUIColour",
				"from",		renderer.material.color,
				"to",		m_colourScheme.normalColour,
				"time",		m_colourScheme.duration,
				"easetype",	m_colourScheme.ease,
				"looptype",	iTween.LoopType.none,
				"onupdate", "ValueToUpdate",
				"ignoretimescale", true));
		}
		else
			ValueToUpdate(m_colourScheme.normalColour);
	}
	
	public override void SetSelected(bool bUseTween)
	{
		if(bUseTween)
		{
			iTween.Stop(gameObject, "ValueTo");
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"name",		name + " GUIColour",
				"from",		renderer.material.color,
				"to",		m_colourScheme.selectedColour,
				"time",		m_colourScheme.duration,
				"easetype",	m_colourScheme.ease,
				"looptype",	iTween.LoopType.none,
				"onupdate", "ValueToUpdate",
				"ignoretimescale", true));
		}
		else
			ValueToUpdate(m_colourScheme.selectedColour);
	}
	
	public override void SetDisabled(bool bUseTween)
	{
		if(bUseTween)
		{
			iTween.Stop(gameObject, "ValueTo");
			
			iTween.ValueTo(gameObject, iTween.Hash(
				"name",		name + " GUIColour",
				"from",		renderer.material.color,
				"to",		m_colourScheme.disabledColour,
				"time",		m_colourScheme.duration,
				"easetype",	m_colourScheme.ease,
				"looptype",	iTween.LoopType.none,
				"onupdate", "ValueToUpdate",
				"ignoretimescale", true));
		}
		else
			ValueToUpdate(m_colourScheme.disabledColour);
	}
	
	private void ValueToUpdate(Color colour)
	{
		renderer.material.color = colour;
	}
}
