/*
 * Fades a spawned shadow mesh in, then on Remove either fades it out or dissolves it before
 * destroying it. Start switches to the transparent material at alpha 0 and tweens alpha to 1 with
 * iTween. TransitionInComplete then restores the opaque material. Remove takes the dissolve path
 * when m_dissolve is set, otherwise it tweens back to alpha 0; both paths end in
 * TransitionOutComplete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShadowEchoMesh : MonoBehaviour 
{
	public float m_transTime = 0.5f;
	public Material m_shadowMat;
	public Material m_shadowTransMat;
	public Material m_shadowDissolveMat;
	public bool m_dissolve;

	private MeshRenderer m_meshRenderer;
	private Color m_colour;
	private Hashtable m_htIn;
	private Hashtable m_htOut; 

	private void Start()
	{
		m_meshRenderer = GetComponent<MeshRenderer>();

		m_meshRenderer.material = m_shadowTransMat;
		m_colour = m_meshRenderer.material.color;

		m_htIn = new Hashtable();
		m_htIn.Add("alpha", 1f);
		m_htIn.Add("time", m_transTime);
		// iTween calls these callbacks by name, so renaming TransitionInComplete or
		// TransitionOutComplete stops them being called.
		m_htIn.Add("oncomplete", "TransitionInComplete");
		
		m_htOut = new Hashtable();
		m_htOut.Add("alpha", 0f);
		m_htOut.Add("time", m_transTime);
		m_htOut.Add("oncomplete", "TransitionOutComplete");

		m_colour.a = 0f;
		m_meshRenderer.material.color = m_colour;

		iTween.FadeTo(gameObject, m_htIn);
	}

	public void Remove() 
	{
		if (m_meshRenderer != null)
		{
			// disable collider
			Destroy(GetComponentInChildren<Collider>().gameObject);

			if (m_dissolve)
			{
				// Stops a fade-in still running so its completion cannot swap the opaque material
				// back over the dissolve material.
				iTween.Stop(gameObject);
				StartCoroutine(DissolveOut());
			}
			else
			{
				m_meshRenderer.material = m_shadowTransMat;
				m_colour.a = 1f;
				m_meshRenderer.material.color = m_colour;

				iTween.FadeTo(gameObject, m_htOut);
			}
		}
		else
		{
			Debug.LogWarning("[ShadowEchoMesh] MeshRenderer is null.");
			// not started, so never shown: it goes at once
			RemoveFast();
		}
	}

	public void RemoveFast()
	{
		Destroy(gameObject);
	}

	public void TransitionInComplete()
	{
		m_meshRenderer.material = m_shadowMat;
	}

	public void TransitionOutComplete() 
	{
		Destroy(gameObject);
	}

	private IEnumerator DissolveOut()
	{
		m_meshRenderer.material = m_shadowDissolveMat;
		float ctr = 0f;

		m_meshRenderer.material.SetTextureOffset("_SliceGuide", new Vector2(UnityEngine.Random.Range(-10f, 10f), UnityEngine.Random.Range(-10f, 10f)));
		
		while (ctr < m_transTime)
		{
			// Ramps the cut from 0.30 to 0.65: with m_transTime 0.5, at ctr 0.25 it is 0.30 + 0.5
			// * 0.35 = 0.475, and it is forced to 1 after the loop.
			m_meshRenderer.material.SetFloat("_SliceAmount", 0.30f + (ctr/m_transTime) * (0.65f-0.3f));
			yield return 0;
			ctr += Time.deltaTime;
		}
		m_meshRenderer.material.SetFloat("_SliceAmount", 1f);

		TransitionOutComplete();
	}
}
