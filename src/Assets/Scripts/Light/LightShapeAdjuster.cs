/*
 * Holds inspector settings only: two blockers, a light source, an arc angle, an aperture size and
 * a range.
 */
using UnityEngine;

public class LightShapeAdjuster : MonoBehaviour {
	public GameObject m_blockerL;
	public GameObject m_blockerR;
	public Light m_lightSource;

	public int m_arcAngle = 30;
	public float m_apertureSize = 0.3f;
	public float m_lightRange = 10f;
}
