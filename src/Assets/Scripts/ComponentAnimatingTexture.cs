using UnityEngine;

// Scrolls its renderer's main texture offset at speed (UV per second) while enabled
public class ComponentAnimatingTexture : MonoBehaviour
{
	public Vector2 speed = Vector2.zero;
	private Vector2 m_offset = Vector2.zero;

	void Update()
	{
		m_offset += Time.deltaTime * speed;
		// Wrap into (-1, 1) so the accumulated offset stays small and keeps float precision.
		m_offset = new Vector2(m_offset.x % 1, m_offset.y % 1);
		renderer.material.SetTextureOffset("_MainTex", m_offset);
	}
}
