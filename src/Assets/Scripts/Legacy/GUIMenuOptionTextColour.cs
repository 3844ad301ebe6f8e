/*
 * Colours an option's TextMesh components for each menu state from a GUIMenuColour scheme, either
 * instantly or through an iTween value tween. With m_applyOnChildren set, the children's text
 * meshes are included. The mesh list is fetched again on every state change.
 */
using UnityEngine;

public class GUIMenuOptionTextColour : GUIMenuOptionBase {
	public GUIMenuColour m_colourScheme;
	public bool m_applyOnChildren;
	private TextMesh[] m_textMeshes;
	
	public override void SetNormal (bool bUseTween) { 
		if (bUseTween) {
			DoTween(m_colourScheme.normalColour);
		}
		else {
			AssignTextMeshes();
			ValueToUpdate(m_colourScheme.normalColour);
		}
	}

	public override void SetSelected (bool bUseTween) {
		if (bUseTween) {
			DoTween(m_colourScheme.selectedColour);
		}
		else {
			AssignTextMeshes();
			ValueToUpdate(m_colourScheme.selectedColour);
		}
	}

	public override void SetDisabled (bool bUseTween) {
		if (bUseTween) {
			DoTween(m_colourScheme.disabledColour);
		}
		else {
			AssignTextMeshes();
			ValueToUpdate(m_colourScheme.disabledColour);
		}
	}

	private void DoTween (Color col) {
		AssignTextMeshes();
		iTween.Stop(gameObject, "ValueTo");
		// Stops any running value tween on this object first so overlapping state changes don't
		// fight. The tween starts from the first mesh's current colour, so at least one TextMesh
		// must be found. iTween calls ValueToUpdate by name on each step, and "ignoretimescale"
		// keeps it running when time is scaled to zero.
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", gameObject.name + " GUIColour",
			"from", m_textMeshes[0].color,
			"to", col,
			"time", m_colourScheme.duration,
			"easetype", m_colourScheme.ease,
			"looptype", iTween.LoopType.none,
			"onupdate", "ValueToUpdate",
			"ignoretimescale", true
			));
	}
	
	private void AssignTextMeshes () {
		if (m_applyOnChildren) {
			m_textMeshes = gameObject.GetComponentsInChildren<TextMesh>();
		}
		else {
			m_textMeshes = gameObject.GetComponents<TextMesh>();
		}
	}
	
	private void ValueToUpdate (Color color) {
		foreach (TextMesh t in m_textMeshes) {
			// Skips entries whose TextMesh has since been destroyed.
			if (t != null) {
				t.color = color;
			}
		}
	}
}
