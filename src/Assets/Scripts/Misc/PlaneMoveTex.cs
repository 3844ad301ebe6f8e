/*
 * Cuts one frame out of the material's atlas texture and scrolls it. Start finds the m_frame-th
 * entry of the JSON frames, counting from 1. It copies that entry's pixels into a new texture the
 * size of the untrimmed source, with a transparent margin, and makes that the main texture.
 * Rotated frames are copied as they lie, with the mesh UVs and the scroll vector turned -90° to
 * match. Update then shifts the texture offset by m_movement times the fractional part of
 * Time.time.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlaneMoveTex : MonoBehaviour
{
    public bool m_enabled = true;
    public Vector2 m_movement = new Vector2(0f,0f);
    /// <summary>
    /// One-based position in the frames object. The default 0 never matches, so no texture is cut
    /// and Update scrolls the material's own texture.
    /// </summary>
    public int m_frame = 0;
    public TextAsset m_textureData;

    private Dictionary<string, object> m_textureDataDict = new Dictionary<string, object>();
    private Dictionary<string, object> m_frameDataDict = new Dictionary<string, object>();

    private Texture2D m_cutTexture;

    private AtlasFrameData frameData;

    private Color[] m_rotatedColours;
    
	private void Start()
    {	
        int curFrame = 0;

        if (m_textureData != null)
        {
            m_textureDataDict = MiniJSON.Json.Deserialize(m_textureData.text) as Dictionary<string, object>;

            Dictionary<string, object> frames = (Dictionary<string, object>)m_textureDataDict["frames"];
            Dictionary<string, object> meta = (Dictionary<string, object>)m_textureDataDict["meta"];
            Dictionary<string, object> atlasSize = meta["size"] as Dictionary<string, object>;

            foreach (KeyValuePair<string, object> item in frames)
            {
                ++curFrame;

                if (curFrame == m_frame)
                {
                    frameData = new AtlasFrameData();

                    m_frameDataDict = (Dictionary<string, object>)item.Value;
                    frameData.rotated = (bool)m_frameDataDict["rotated"];
                    frameData.trimmed = (bool)m_frameDataDict["trimmed"];

                    Dictionary<string, object> frame_rect = m_frameDataDict["frame"] as Dictionary<string, object>;
                    frameData.frame.x = (float)(long)frame_rect["x"];
                    frameData.frame.y = (float)(long)frame_rect["y"];

                    if (frameData.rotated)
                    {
                        frameData.frame.width = (float)(long)frame_rect["h"];
                        frameData.frame.height = (float)(long)frame_rect["w"];
                    }
                    else
                    {
                        frameData.frame.width = (float)(long)frame_rect["w"];
                        frameData.frame.height = (float)(long)frame_rect["h"];
                    }
                    
                    Dictionary<string, object> sprite_rect = m_frameDataDict["spriteSourceSize"] as Dictionary<string, object>;
                    frameData.spriteSize.x = (float)(long)sprite_rect["x"];
                    frameData.spriteSize.y = (float)(long)sprite_rect["y"];

                    if (frameData.rotated)
                    {
                        frameData.spriteSize.width = (float)(long)sprite_rect["h"];
                        frameData.spriteSize.height = (float)(long)sprite_rect["w"];
                    }
                    else
                    {
                        frameData.spriteSize.width = (float)(long)sprite_rect["w"];
                        frameData.spriteSize.height = (float)(long)sprite_rect["h"];
                    }
                    
                    Dictionary<string, object> source_rect = m_frameDataDict["sourceSize"] as Dictionary<string, object>;
                    frameData.frameSize.x = (long)source_rect["w"];
                    frameData.frameSize.y = (long)source_rect["h"];

                    frameData.atlasSize.x = (long)atlasSize["w"];
                    frameData.atlasSize.y = (long)atlasSize["h"];

                    break;
                }
            }
        }
        else
        {
            // Without JSON there is nothing to cut, and scrolling is switched off too.
            m_enabled = false;
        }

        if (frameData != null)
        {
            // A rotated frame's block is copied as it lies in the atlas: the cut texture is rotated too.
            m_cutTexture = frameData.rotated ? new Texture2D((int)frameData.frameSize.y, (int)frameData.frameSize.x) : new Texture2D((int)frameData.frameSize.x, (int)frameData.frameSize.y);

            Texture2D srcTex = (renderer.material.GetTexture("_MainTex") as Texture2D);
            // Reads the block with a bottom-up y of atlas height - frame.y - frame.height.
            // GetPixels needs the atlas texture to be readable.
            Color[] colours = srcTex.GetPixels((int)frameData.frame.x, (int)(frameData.atlasSize.y - frameData.frame.y - frameData.frame.height), (int)frameData.frame.width, (int)frameData.frame.height);

            // Fills the whole cut texture with clear, so everything outside the trimmed sprite
            // stays transparent.
            Color[] blankColours = new Color[m_cutTexture.width * m_cutTexture.height];

            for (int i=0; i<(m_cutTexture.width * m_cutTexture.height); i++)
            {
                blankColours[i] = Color.clear;
            }

            m_cutTexture.SetPixels(0, 0, m_cutTexture.width, m_cutTexture.height, blankColours);

            // Moves the trimmed offset into the rotated texture's axes, where x becomes sourceH -
            // y - width and y becomes x. Example: for a 64×32 source with offset (4, 2) and width
            // 28 after the swap, the cut texture is 32×64 and the new offset is (32 - 2 - 28, 4) =
            // (2, 4).
            if (frameData.rotated)
            {
                Vector2 temp = new Vector2(frameData.spriteSize.x, frameData.spriteSize.y);

                frameData.spriteSize.x = frameData.frameSize.y - temp.y - frameData.spriteSize.width;
                frameData.spriteSize.y = temp.x;

                // Reorientate UVs.
                Mesh mesh = GetComponent<MeshFilter>().mesh;
                // MeshFilter.mesh returns this object's own mesh instance, so the UV change stays
                // on this object.
                Vector2[] originalUVs = mesh.uv;

                Quaternion rot = Quaternion.Euler(0.0f, 0.0f, -90.0f);
                Vector2 centre = new Vector3(0.5f, 0.5f);

                // Turns each UV -90° about (0.5, 0.5), so (x, y) maps to (y, 1 - x) and (0, 0)
                // becomes (0, 1).
                for (int i = 0; i < originalUVs.Length; i++)
                {
                    originalUVs[i] = (Vector2)(rot * (originalUVs[i] - centre));
                    originalUVs[i] = originalUVs[i] + centre;
                }

                mesh.uv = originalUVs;

                // Gives the scroll vector the same turn, (x, y) to (y, -x), so (1, 0) becomes (0,
                // -1).
                float tempF = m_movement.x;
                m_movement.x = m_movement.y;
                m_movement.y = -tempF;
            }

            // Pastes the block at the trimmed offset, again flipping y to bottom-up. Continuing
            // the example with a block 50 high, y = 64 - 4 - 50 = 10.
            m_cutTexture.SetPixels((int)frameData.spriteSize.x, m_cutTexture.height - (int)frameData.spriteSize.y - (int)frameData.frame.height, (int)frameData.frame.width, (int)frameData.frame.height, colours);
            m_cutTexture.Apply();

            renderer.material.mainTexture = m_cutTexture;
        }
	}
	
	private void Update()
    {
	    // The offset grows from 0 to m_movement over each second, then snaps back. With
	    // whole-number components and a repeating texture the snap is invisible, so (1, 0) moves
	    // one full width per second.
	    if (m_enabled)
	        renderer.material.SetTextureOffset("_MainTex", m_movement * (Time.time%1));
	}

    private void RotateColours(Color[] col)
    {
        m_rotatedColours = new Color[col.Length];

        int k = 0;

        for (int i=(int)frameData.frame.height-1; i>=0; i--)
        {
            for (int j=0; j<(int)frameData.frame.width; j++)
            {
                m_rotatedColours[k] = col[i*(int)frameData.frame.width+j];
                ++k;
            }
        }
    }
}
