/*
 * Holds inspector settings only: four blockers around a light source, plus an aperture size and a
 * light range.
 */
using UnityEngine;

public class LightWideAdjuster : MonoBehaviour {
	public GameObject m_blockerL;
	public GameObject m_blockerR;
	public GameObject m_blockerTop;
	public GameObject m_blockerBtm;
	public Light m_lightSource;

	public float m_apertureSize = 0.3f;
	public float m_lightRange = 10f;
}
