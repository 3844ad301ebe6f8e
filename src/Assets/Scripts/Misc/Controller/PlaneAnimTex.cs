/*
 * Plays a sprite-sheet animation on a plane. It reads a JSON atlas description, then for each
 * frame changes the material's texture offset and scale and the plane's own scale, position and
 * rotation, so that trimmed and rotated atlas frames show at their untrimmed place. Playback steps
 * through m_animationSets: each set runs from its startFrame to its endFrame at its SPF, then a
 * delay coroutine pauses before the next set, a random set, or the next loop. Start must parse the
 * data before Update or SetFrame run, and the plane must have a parent, whose scale each set
 * multiplies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlaneAnimTex : MonoBehaviour
{
    public int m_startFrame = 1;
    public int m_endFrame = 1;
    public bool m_loop = true;
    public bool m_enabled = false;
    /// <summary>
    /// Number of passes through all sets while m_loop is on, where 0 means repeat without limit.
    /// With 2, the counter drops from 2 to 1 after the first pass, so playback continues, and from
    /// 1 to 0 after the second, so it stops and hides.
    /// </summary>
    public int m_loopTimes = 1;

    public TextAsset m_textureData;
    public List<AnimTexSet> m_animationSets = new List<AnimTexSet>();

    /// <summary>
    /// When set, every delay ends by jumping to a random set and the loop count is never consulted,
    /// so playback does not stop on its own.
    /// </summary>
    public bool m_randomiseSets = false;

    private Dictionary<string, object> m_textureDataDict = new Dictionary<string, object>();
    private List<AtlasFrameData> m_frameDataList = new List<AtlasFrameData>();

    private int m_currentSet = 0;
    /// <summary>
    /// Zero-based index into m_frameDataList of the frame now shown, whereas the sets' startFrame
    /// and endFrame are one-based.
    /// </summary>
    private int m_index = 0;
    private float m_elapsedTime = 0f;

    /// <summary>
    /// Start fixes the plane at the parent's origin with identity rotation instead of reading its
    /// transform, so any editor offset is replaced on the first SetFrame.
    /// </summary>
    private Vector3 m_oriPosition = Vector3.zero;
    /// <summary>
    /// Parent scale captured once in Start. Each set's scale multiplies this value rather than the
    /// current parent scale, so scales do not compound from set to set.
    /// </summary>
    private Vector3 m_oriScale = Vector3.one;
    private Quaternion m_oriRotation = Quaternion.identity;

    private Quaternion m_ccwRotation;
    private bool m_bIsRotated = false;

    private bool m_bIsSetUp = true;

    private bool m_bInDelay = false;

    private int m_loopCounter;

    public void Start()
    {
        m_oriPosition = Vector3.zero;
        m_oriScale = this.transform.parent.gameObject.transform.localScale;
        m_oriRotation = Quaternion.identity;
        m_bIsRotated = false;

        m_ccwRotation = Quaternion.Euler(0f, -90f, 0f);

        m_loopCounter = m_loopTimes;

        // Both the JSON asset and at least one set are required, otherwise m_bIsSetUp stays false
        // and Update returns at once from then on.
        if (m_textureData != null && m_animationSets.Count > 0)
        {
            ParseJSonToList();

            // Clamps each set's one-based range into the parsed frames: a startFrame below 1
            // becomes 1, and an endFrame above the frame count becomes the count. Example with 20
            // frames: a set given 0..25 plays indices 0..19.
            for (int i = 0; i < m_animationSets.Count; i++)
            {
                if (m_animationSets[i].startFrame < 1)
                    m_animationSets[i].startFrame = 1;
                if (m_animationSets[i].endFrame > m_frameDataList.Count)
                    m_animationSets[i].endFrame = m_frameDataList.Count;
            }

            m_index = m_animationSets[m_currentSet].startFrame - 1;
            m_animationSets[m_currentSet].index = m_index;
            SetFrame(m_index);
        }
        else
        {
            m_bIsSetUp = false;
            m_enabled = false;
        }
    }

    private void Update()
    {
        if (!m_enabled || !m_bIsSetUp)
            return;

        if (m_bInDelay)
            return;

        m_elapsedTime += Time.deltaTime;

        // Advances at most one frame per Update and then resets the timer, so leftover time is
        // dropped. With SPF 0.05 and 0.02 s frames, the third update reaches 0.06 and advances,
        // giving 0.06 s per frame.
        if (m_elapsedTime > m_animationSets[m_currentSet].SPF)
        {
            m_index = ++m_animationSets[m_currentSet].index;

            m_elapsedTime = 0f;
            // endFrame is one-based and inclusive: with startFrame 3 and endFrame 5, indices 2, 3
            // and 4 are drawn, and reaching 5 starts the delay instead of drawing.
            if (m_index >= m_animationSets[m_currentSet].endFrame)
            {
                m_bInDelay = true;

                float delay;
                if (m_animationSets[m_currentSet].randDelay)
                    delay = Random.Range(m_animationSets[m_currentSet].minDelay, m_animationSets[m_currentSet].maxDelay);
                else
                    delay = m_animationSets[m_currentSet].delay;

                StartCoroutine(StartDelay(delay));
            }
            else
            {
                SetFrame(m_index);
            }
        }
    }

    /// <summary>
    /// Pauses between sets and then loads the next one. A positive delay hides the renderer for
    /// that many seconds, while zero or less waits a single frame with the last frame still
    /// visible. The renderer is shown again unless the loop count has run out.
    /// </summary>
    IEnumerator StartDelay(float delay)
    {
        if (delay > 0f)
        {
            renderer.enabled = false;

            yield return new WaitForSeconds(delay);
        }
        else
        {
            yield return null;
        }

        m_bInDelay = false;
        
        if (m_randomiseSets)
        {
            // Integer Random.Range excludes its upper bound, so this picks 0 to Count - 1 and may
            // pick the current set again.
            m_currentSet = Random.Range(0, m_animationSets.Count);
            renderer.enabled = true;
        }
        else
        {
            if (++m_currentSet >= m_animationSets.Count)
            {
                m_loopCounter--;

                if (m_loop && ((m_loopCounter > 0 && m_loopTimes != 0) || m_loopTimes == 0))
                {
                    renderer.enabled = true;
                }
                else
                {
                    renderer.enabled = false;
                    m_enabled = false;
                    m_elapsedTime = 0f;
                }

                // Returns to set 0 even when stopping, so the frame loaded below is set 0's first
                // frame, left hidden.
                m_currentSet = 0;
            }
            else
                renderer.enabled = true;
        }

        m_index = m_animationSets[m_currentSet].startFrame - 1;
        m_animationSets[m_currentSet].index = m_index;
        SetFrame(m_index);
    }


    /// <summary>
    /// Reads a frames object of per-frame entries and meta.size for the atlas dimensions. List
    /// order follows the enumeration of the frames dictionary, and the sets' frame numbers index
    /// into that order. Numbers are unboxed as long before becoming float, because the values
    /// arrive boxed as long and a boxed long cannot be cast straight to float.
    /// </summary>
    private void ParseJSonToList()
    {
        m_textureDataDict = MiniJSON.Json.Deserialize(m_textureData.text) as Dictionary<string, object>;

        Dictionary<string, object> frames = (Dictionary<string, object>)m_textureDataDict["frames"];
        Dictionary<string, object> meta = (Dictionary<string, object>)m_textureDataDict["meta"];
        Dictionary<string, object> atlasSize = meta["size"] as Dictionary<string, object>;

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

            // UV offset of the block's lower-left corner, with the JSON's top-down y flipped to
            // bottom-up. Example: in a 512×512 atlas, a 32×64 sprite at (64, 128) gives offset
            // (0.125, (512 - 192) / 512 = 0.625) and scale (0.0625, 0.125).
            frameData.uvOffset.x = frameData.frame.x / frameData.atlasSize.x;
            frameData.uvOffset.y = (frameData.atlasSize.y - (frameData.frame.y + frameData.spriteSize.height)) / frameData.atlasSize.y;

            frameData.texScale.x = frameData.spriteSize.width / frameData.atlasSize.x;
            frameData.texScale.y = frameData.spriteSize.height / frameData.atlasSize.y;

            frameData.planeScale.x = frameData.spriteSize.width / frameData.frameSize.x;
            frameData.planeScale.z = frameData.spriteSize.height / frameData.frameSize.y;

            // Centre of the trimmed sprite relative to the source centre, as a fraction of source
            // size, with Z pointing up. Example: a 64×64 source with the sprite at x 8 and 32 wide
            // gives (-32 + 8 + 16) / 64 = -0.125. Rotated frames use the swapped sizes back in
            // upright order.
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

            m_frameDataList.Add(frameData);
        }
    }

    /// <summary>
    /// Public, but needs Start to have parsed the data and frameNo to be a valid zero-based list
    /// index. It writes through renderer.material, which gives this renderer its own material
    /// instance.
    /// </summary>
    public void SetFrame(int frameNo)
    {
        renderer.material.SetTextureOffset("_MainTex", m_frameDataList[frameNo].uvOffset);
        renderer.material.SetTextureScale("_MainTex", m_frameDataList[frameNo].texScale);

        float scale;
        if (m_animationSets[m_currentSet].randScale)
            scale = Random.Range(m_animationSets[m_currentSet].minScale, m_animationSets[m_currentSet].maxScale);
        else
            scale = m_animationSets[m_currentSet].scale;

        if (frameNo == m_animationSets[m_currentSet].startFrame - 1)  // One scale a set.
            this.transform.parent.gameObject.transform.localScale = m_oriScale * scale;
        this.transform.localScale = m_frameDataList[frameNo].planeScale;
        this.transform.localPosition = m_oriPosition + m_oriRotation * m_frameDataList[frameNo].planeOffset;

        if (m_frameDataList[frameNo].rotated && !m_bIsRotated)
        {
            this.transform.localRotation = m_oriRotation * m_ccwRotation;
            m_bIsRotated = true;
        }
        else if (!m_frameDataList[frameNo].rotated && m_bIsRotated)
        {
            this.transform.localRotation = m_oriRotation;
            m_bIsRotated = false;
        }
    }
}
