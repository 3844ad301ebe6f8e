/*
 * Builds a name-keyed table of AtlasFrameData from a JSON atlas description, computing the same UV
 * offset, UV scale, plane scale and plane offset that PlaneAnimTex computes per frame. Start calls
 * Init, and ExecuteInEditMode makes this happen in the editor as well. Init can be called again,
 * and each call rebuilds the table. GetSpriteNames and GetFrameData only read the table.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class SpriteAtlas : MonoBehaviour
{
    public TextAsset m_textureData;

    private Dictionary<string, object> m_textureDataDict;
    private Dictionary<string, AtlasFrameData> m_frameDataDict = new Dictionary<string, AtlasFrameData>();

    private void Start()
    {
        Init();
    }

    public string[] GetSpriteNames()
    {
        // Returns a new array copy of the keys, so callers can change it without touching the
        // table. Its order is the dictionary's enumeration order.
        var keys = new System.String[m_frameDataDict.Keys.Count];
        m_frameDataDict.Keys.CopyTo(keys, 0);
        return keys;

    }

    public void Init()
    {
        // Without JSON, the table from any earlier Init is left as it was.
        if (m_textureData == null)
            return;

        m_textureDataDict = MiniJSON.Json.Deserialize(m_textureData.text) as Dictionary<string, object>;

        Dictionary<string, object> frames = (Dictionary<string, object>)m_textureDataDict["frames"];
        Dictionary<string, object> meta = (Dictionary<string, object>)m_textureDataDict["meta"];
        Dictionary<string, object> atlasSize = meta["size"] as Dictionary<string, object>;

        // Emptied before refilling, because Dictionary.Add throws on a key already present and
        // Init may run more than once.
        m_frameDataDict.Clear();

        foreach (KeyValuePair<string, object> item in frames)
        {
            Dictionary<string, object> frameDataDict = (Dictionary<string, object>)item.Value;
            AtlasFrameData frameData = new AtlasFrameData();

            frameData.rotated = (bool)frameDataDict["rotated"];
            frameData.trimmed = (bool)frameDataDict["trimmed"];

            Dictionary<string, object> frame_rect = frameDataDict["frame"] as Dictionary<string, object>;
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

            Dictionary<string, object> sprite_rect = frameDataDict["spriteSourceSize"] as Dictionary<string, object>;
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

            Dictionary<string, object> source_rect = frameDataDict["sourceSize"] as Dictionary<string, object>;
            frameData.frameSize.x = (long)source_rect["w"];
            frameData.frameSize.y = (long)source_rect["h"];

            frameData.atlasSize.x = (long)atlasSize["w"];
            frameData.atlasSize.y = (long)atlasSize["h"];

            // UV rect with y flipped from the JSON's top-down rows. The plane scale and offset
            // below place the trimmed sprite inside its untrimmed source frame, as fractions of
            // the source size.
            frameData.uvOffset.x = frameData.frame.x / frameData.atlasSize.x;
            frameData.uvOffset.y = (frameData.atlasSize.y - (frameData.frame.y + frameData.spriteSize.height)) / frameData.atlasSize.y;

            frameData.texScale.x = frameData.spriteSize.width / frameData.atlasSize.x;
            frameData.texScale.y = frameData.spriteSize.height / frameData.atlasSize.y;

            frameData.planeScale.x = frameData.spriteSize.width / frameData.frameSize.x;
            frameData.planeScale.z = frameData.spriteSize.height / frameData.frameSize.y;

            if (frameData.rotated)
            {
                frameData.planeOffset.x = ((-0.5f * frameData.frameSize.x) + frameData.spriteSize.x + frameData.spriteSize.height / 2f) / frameData.frameSize.x;
                frameData.planeOffset.z = ((0.5f * frameData.frameSize.y) - frameData.spriteSize.y - frameData.spriteSize.width / 2f) / frameData.frameSize.y;
            }
            else
            {
                frameData.planeOffset.x = ((-0.5f * frameData.frameSize.x) + frameData.spriteSize.x + frameData.spriteSize.width / 2f) / frameData.frameSize.x;
                frameData.planeOffset.z = ((0.5f * frameData.frameSize.y) - frameData.spriteSize.y - frameData.spriteSize.height / 2f) / frameData.frameSize.y;
            }

            // Keyed by the sprite's name in the frames object.
            m_frameDataDict.Add(item.Key, frameData);
        }
    }

    /// <summary>
    /// Returns a new default AtlasFrameData for an empty name or a name not in the table, so a miss
    /// cannot be told apart from a real frame by a null check.
    /// </summary>
    public AtlasFrameData GetFrameData(string spriteName)
    {
        if (spriteName.Length == 0) return new AtlasFrameData();

        AtlasFrameData frameData;

        if (m_frameDataDict.TryGetValue(spriteName, out frameData))
        {
            return frameData;
        }

        return new AtlasFrameData();
    }
}
