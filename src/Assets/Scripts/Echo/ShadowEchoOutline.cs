/*
 * Shows, hides and tints an outline object. Show and Hide swap between the outline material and
 * the one cached at Start. Select turns it red, and Deselect restores the colour Select saved.
 */
using UnityEngine;

public class ShadowEchoOutline : MonoBehaviour 
{
	public GameObject m_outlineGob;
	public Material m_outlineMat;

	private Material m_oriMat;
	private Color m_oriColour;
	
	private void Start()
	{
		m_oriMat = m_outlineGob.renderer.material;
		m_outlineGob.SetActive(false);
	}

	public void ShowOutline()
	{
		m_outlineGob.renderer.material = m_outlineMat;
		m_outlineGob.SetActive(true);
	}
	public void HideOutline()
	{
		m_outlineGob.renderer.material = m_oriMat;
		m_outlineGob.SetActive(false);
	}

	public void SelectOutline()
	{
		m_oriColour = m_outlineGob.renderer.material.color;
		m_outlineGob.renderer.material.color = new Color(1f, 0, 0, 1f);

	}
	/// <summary>
	/// Relies on SelectOutline having run first, otherwise m_oriColour still holds its default.
	/// </summary>
	public void DeselectOutline()
	{
		m_outlineGob.renderer.material.color = m_oriColour;
	}
}
