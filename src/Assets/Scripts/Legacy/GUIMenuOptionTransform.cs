/*
 * Scales an option relative to its scale at Awake, using per-state multipliers from a GUIMenuScale
 * asset, either tweened with iTween or set instantly. A selected option is also raised 10 units on
 * world y above its Awake position, and normal and disabled put that y back; the height change is
 * instant. No SetEntered override is defined here.
 */
using UnityEngine;

public class GUIMenuOptionTransform : GUIMenuOptionBase {
	public GUIMenuScale m_scaleScheme;
	private Vector3 m_origScale;
	private float m_origDepth;

	private float m_selectedDepthOffset = 10;
	
	private void Awake () {
		m_origScale = transform.localScale;
		// The world y at Awake is kept as the resting depth. Selection offsets from it rather than
		// from the current y, so repeated selections don't stack.
		m_origDepth = transform.position.y;
	}
	
	public override void SetNormal (bool bUseTween) {
		if (bUseTween) {
			// Stops any running scale tween before starting the new one, so the last requested
			// state wins.
			iTween.Stop(gameObject, "ScaleTo");
			iTween.ScaleTo(gameObject, iTween.Hash(
	    	    "name", name + " GUIScale",
				"scale", ScaleBy(m_origScale, m_scaleScheme.normalScale),
	        	"time", m_scaleScheme.duration,
	        	"easetype", m_scaleScheme.ease,
	        	"looptype", iTween.LoopType.none,
				"ignoretimescale", true
			));
		}
		else {
			transform.localScale = ScaleBy(m_origScale, m_scaleScheme.normalScale);
		}
		
		Vector3 depthPos = transform.position;
		depthPos.y = m_origDepth;
		transform.position = depthPos;
	}

	public override void SetSelected (bool bUseTween) {
		if (bUseTween) {
			iTween.Stop(gameObject, "ScaleTo");
			iTween.ScaleTo(gameObject, iTween.Hash(
	    	    "name", name + " GUIScale",
				"scale", ScaleBy(m_origScale, m_scaleScheme.selectedScale),
	        	"time", m_scaleScheme.duration,
	        	"easetype", m_scaleScheme.ease,
	        	"looptype", iTween.LoopType.none,
				"ignoretimescale", true
			));
		} 
		else {
			transform.localScale = ScaleBy(m_origScale, m_scaleScheme.selectedScale);
		}
		Vector3 depthPos = transform.position;
		depthPos.y = m_selectedDepthOffset+m_origDepth;
		transform.position = depthPos;
	}

	public override void SetDisabled (bool bUseTween) {
		if (bUseTween) {
			iTween.Stop(gameObject, "ScaleTo");
			iTween.ScaleTo(gameObject, iTween.Hash(
				"name", name + " GUIScale",
				"scale", ScaleBy(m_origScale, m_scaleScheme.disabledScale),
	        	"time", m_scaleScheme.duration,
	        	"easetype", m_scaleScheme.ease,	        	
	        	"looptype", iTween.LoopType.none,
				"ignoretimescale", true
			));
		} 
		else {
			transform.localScale = ScaleBy(m_origScale, m_scaleScheme.disabledScale);
		}
		
		Vector3 depthPos = transform.position;
		depthPos.y = m_origDepth;
		transform.position = depthPos;
	}

	/// <summary>
	/// Component-wise product: original scale (2, 1, 2) with selectedScale (1.5, 1.5, 1.5) gives
	/// (3, 1.5, 3).
	/// </summary>
	private Vector3 ScaleBy (Vector3 orig, Vector3 scale) {
		Vector3 scaledValue = new Vector3(orig.x, orig.y, orig.z);
		scaledValue.x *= scale.x;
		scaledValue.y *= scale.y;
		scaledValue.z *= scale.z;
		return scaledValue;
	}
}
