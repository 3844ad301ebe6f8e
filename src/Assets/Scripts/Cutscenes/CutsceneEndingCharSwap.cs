/*
 * Swaps between three character renderers at frame numbers converted at 30 fps. Only the first
 * shows at start; the second replaces it at m_swapFrame1, and the third replaces the second and
 * the lab coat object at m_swapFrame2.
 */
using UnityEngine;
using System.Collections;

public class CutsceneEndingCharSwap : MonoBehaviour
{
    //==========================================================================================
    // PUBLIC VARS.
    //==========================================================================================
    public Renderer m_char1;
    public Renderer m_char2;
    public Renderer m_char3;
    public Renderer m_labCoatSpecs;
    public int m_swapFrame1 = 1900;
    public int m_swapFrame2 = 2500;
    //==========================================================================================
    // PRIVATE VARS.
    //==========================================================================================
    private const float FPS = 30f;

    IEnumerator Start ()
    {
        m_char2.enabled = false;
        m_char3.enabled = false;
        // With the defaults, the first swap comes after 1900 / 30 ≈ 63.3 s, and the second (2500 -
        // 1900) / 30 = 20 s later.
        yield return new WaitForSeconds(m_swapFrame1 / FPS);
        Destroy(m_char1.gameObject);
        m_char2.enabled = true;
        yield return new WaitForSeconds((m_swapFrame2 - m_swapFrame1) / FPS);
        Destroy(m_char2.gameObject);
        Destroy(m_labCoatSpecs.gameObject);
        m_char3.enabled = true;
    }
}
