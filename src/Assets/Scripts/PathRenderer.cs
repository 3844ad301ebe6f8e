/*
 * Draws the iTweenPath on this object as a 0.5-wide line, using iTween.GetSmoothPath with
 * smoothAmount and flattening every point to a height of 0.05.
 */
using UnityEngine;

[RequireComponent(typeof(iTweenPath))]
public class PathRenderer : MonoBehaviour {
	
	public Material m_pathMaterial;
	public int smoothAmount = 5;

	private LineRenderer m_lr;
	
	// Use this for initialization
	void Start () {
		
		m_lr = gameObject.AddComponent<LineRenderer>();
		m_lr.material = m_pathMaterial;		
		
		iTweenPath path = GetComponent<iTweenPath>();
		Vector3[] pathNodes = iTween.GetSmoothPath(path.nodes.ToArray(), smoothAmount);
		
		m_lr.SetWidth(0.5f, 0.5f);
		m_lr.SetVertexCount(pathNodes.Length);
		
		for(int i = 0; i < pathNodes.Length; i++)
		{
			pathNodes[i].y = 0.05f;
			m_lr.SetPosition(i, pathNodes[i]);	
		}
	}
}
