/*
 * Shows one named frame of a sprite atlas on a mesh by setting the material's texture offset and
 * scale, then sizes the transform to match the frame.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[ExecuteInEditMode]
public class GUIAtlasSprite : MonoBehaviour
{
	public SpriteAtlas m_atlas;
	public Material m_material;
	public string m_spriteName;
	public Vector2 m_scale = Vector2.one;

    void Awake()
    {
		InitSprite();
    }
	
	public void InitSprite()
	{
		AtlasFrameData frameData = m_atlas.GetFrameData(m_spriteName);
			
		if (Application.isPlaying)
		{
			renderer.material = m_material;
			renderer.material.SetTextureOffset("_MainTex", frameData.uvOffset);
			renderer.material.SetTextureScale("_MainTex", frameData.texScale);
		}
		else
		{
			// In edit mode a copy of m_material is assigned, so the per-sprite offset and scale do
			// not change the shared material asset.
			Material newMaterial = new Material(m_material);
			renderer.sharedMaterial = newMaterial ;
			renderer.sharedMaterial.SetTextureOffset("_MainTex", frameData.uvOffset);
			renderer.sharedMaterial.SetTextureScale("_MainTex", frameData.texScale);
		}
		
		ApplyScale();
	}
	
	public void ApplyScale()
	{
		AtlasFrameData frameData = m_atlas.GetFrameData(m_spriteName);
		// The quad lies on the X–Z plane, so a 64×32 frame with m_scale (0.5, 1) gives a local
		// scale of (32, 1, 32).
		transform.localScale = new Vector3(frameData.frame.width * m_scale.x, 1, frameData.frame.height * m_scale.y);
	}
}
