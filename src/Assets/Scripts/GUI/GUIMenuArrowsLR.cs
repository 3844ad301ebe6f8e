/*
 * Shows the left and right arrows only while the owning GUIScreen is active. While its direction
 * input is held, each visible arrow is dimmed to half alpha.
 */
using UnityEngine;

public class GUIMenuArrowsLR : MonoBehaviour
{
	public GameObject m_arrowLeft;
	public GameObject m_arrowRight;
	
	private GUIScreen m_screen;
	private float m_alphaNormal = 1.0f;	
	private float m_alphaDown = 0.5f;
	
	void OnEnable()
	{
		m_screen = GetComponent<GUIScreen>();
		m_screen.AddOnScreenStartAction(ShowArrows);
		m_screen.AddOnScreenExitAction(HideArrows);
		
		// The arrows start hidden until the screen-start action shows them.
		HideArrows();
	}
	
	private void OnDisable()
	{
		m_screen.RemoveOnScreenStartAction(ShowArrows);
		m_screen.RemoveOnScreenExitAction(HideArrows);
	}	
	
	private void Update()
	{
		if(m_arrowLeft.renderer.enabled)
		{
			if(MgrInput.Instance.GetInput(InputKey.Left))
			{
				SetAlpha(m_arrowLeft, m_alphaDown);
			}
			else
			{
				SetAlpha(m_arrowLeft, m_alphaNormal);
			}
		}
		
		if(m_arrowRight.renderer.enabled)
		{
			if(MgrInput.Instance.GetInput(InputKey.Right))
			{
				SetAlpha(m_arrowRight, m_alphaDown);
			}
			else
			{
				SetAlpha(m_arrowRight, m_alphaNormal);
			}
		}		
	}
	
	private void SetAlpha(GameObject gob, float alpha)
	{
		// Skips the write when the alpha already matches, so holding or releasing a key changes
		// the material colour only once.
		if(alpha == gob.renderer.material.color.a)
			return;
		
		Color gobColor = gob.renderer.material.color;
		gobColor.a = alpha;
		gob.renderer.material.color = gobColor;
	}
	
	private void HideArrows()
	{
		m_arrowLeft.renderer.enabled = false;
		m_arrowRight.renderer.enabled = false;
	}
	
	private void ShowArrows()
	{
		m_arrowLeft.renderer.enabled = true;
		m_arrowRight.renderer.enabled = true;
	}
}
