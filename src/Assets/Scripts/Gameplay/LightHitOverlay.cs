/*
 * Shows a light-hit overlay while the character is in at least one light. In-light and in-dark
 * messages adjust a counter of overlapping lights; the first light shows the renderer and starts a
 * fade, and leaving the last one hides it. After a death message the counter is frozen until a
 * level-restore message resets everything.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Renderer))]
public class LightHitOverlay : MonoBehaviour 
{
    public AnimationCurve m_opacityCurve;

    int m_inLightCtr;

    bool m_bHasDied;

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageCharacterInLight), InLightHandler);
        Messenger.Listen(typeof(MessageCharacterInDark), InDarkHandler);
        Messenger.Listen(typeof(MessageCharacterDies), OnDie);
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageCharacterInLight), InLightHandler);
        Messenger.Remove(typeof(MessageCharacterInDark), InDarkHandler);
        Messenger.Remove(typeof(MessageCharacterDies), OnDie);
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    void InLightHandler(Message m)
    {
        // Light changes after death are ignored until the level is restored.
        if (m_bHasDied) return;

        ++m_inLightCtr;

        if (m_inLightCtr == 1)
        {
            renderer.enabled = true;
            // one overlay fade at a time: a second light starts none
            StartCoroutine(OverlayUpdate());
        }
    }

    void InDarkHandler(Message m)
    {
        if (m_bHasDied) return;

        // The guard keeps the counter from going negative on unmatched dark messages.
        if (m_inLightCtr > 0)
        {
            --m_inLightCtr;
            if (m_inLightCtr == 0)
                renderer.enabled = false;
        }
    }

    void OnDie(Message m)
    {
        m_bHasDied = true;
    }

    void OnLevelRestore(Message m)
    {
        // Restoring stops any running fade and hides the overlay.
        StopAllCoroutines();
        m_bHasDied = false;
        m_inLightCtr = 0;
        renderer.enabled = false;
    }

    IEnumerator OverlayUpdate()
    {
        float ctr = 0; 
        Color matColor = renderer.material.color;
        // The fade lasts four seconds and ends early once the counter drops to zero.
        while (ctr < 4f && m_inLightCtr > 0)
        {
            // Maps 0 to 4 seconds onto the curve's full span: with the last key at 2 and ctr at 1,
            // the curve is evaluated at 0.5; the curve needs at least one key.
            matColor.a = m_opacityCurve.Evaluate(m_opacityCurve[m_opacityCurve.length-1].time * (ctr / 4f));
            renderer.material.color = matColor;
            yield return 0;
            ctr += Time.deltaTime;
        }
    }
}
