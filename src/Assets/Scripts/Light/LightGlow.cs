/*
 * Pulses this object's material alpha on a sine wave while the watched light is enabled. When the
 * light is off, the glow goes transparent and the back renderer is hidden.
 */
using UnityEngine;

public class LightGlow : MonoBehaviour {

	public Light m_light;
	public Renderer m_backrenderer;

	public float m_minAlpha = 0.5f;
	public float m_maxAlpha = 1f;
	public float m_frequency = 1f;

	// Use this for initialization
	void Start () {
		if(m_light == null) {
			renderer.enabled = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( m_light != null ) {
			Color newColor = renderer.material.color;

			if(m_light.enabled) {
				// The sine is mapped into 0..1, so with min 0.5 and max 1 the alpha swings between
				// 0.5 and 1. Time.time is in seconds, and the frequency scales the radians per
				// second.
				newColor.a = m_minAlpha + (m_maxAlpha - m_minAlpha) * ((1 + Mathf.Sin(m_frequency * Time.time)) / 2);
				m_backrenderer.enabled = true;
			}
			else {
				newColor.a = 0;
				m_backrenderer.enabled = false;
			}
			
			renderer.material.color = newColor;
		}
	}
}
