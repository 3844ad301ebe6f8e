/*
 * Plays a sound while the character stands in light and fades it out once the character is in no
 * light at all. Light and dark messages adjust a counter. The fade lasts as long as the
 * character's time-in-light-before-death, and events are ignored after death or level end until a
 * level restore.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BhvrAudio))]
public class AudioHurtInLight : MonoBehaviour
{
    BhvrAudio m_bhvrAudio;
    AudioLayer m_layer;
    CharacterLightHandler m_charLightHandler;
    bool m_bHasDied;
    bool m_bHasLevelEnded;
    /// <summary>
    /// Counts overlapping light regions: the sound starts on the 0→1 step and the fade starts on
    /// the 1→0 step.
    /// </summary>
    int m_inLightCtr;

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageLevelEnd), OnLevelEnd);
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
        Messenger.Listen(typeof(MessageCharacterDies), OnDeath);
        Messenger.Listen(typeof(MessageCharacterInLight), InLightHandler);
        Messenger.Listen(typeof(MessageCharacterInDark), InDarkHandler);

    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageLevelEnd), OnLevelEnd);
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
        Messenger.Remove(typeof(MessageCharacterDies), OnDeath);
        Messenger.Remove(typeof(MessageCharacterInLight), InLightHandler);
        Messenger.Remove(typeof(MessageCharacterInDark), InDarkHandler);
    }

    void Start()
    {
        m_bhvrAudio = GetComponent<BhvrAudio>();
        AudioManager.Instance.GetLayer(m_bhvrAudio.m_audioLayer.ToString(), out m_layer);
        // With no active character, Fadeout falls back to a 1 second fade.
        m_charLightHandler = (MgrCharacter.Instance.activeCharacter == null)? null : 
                              MgrCharacter.Instance.activeCharacter.GetComponent<CharacterLightHandler>();
    }

    void InLightHandler(Message m)
    {
        if (m_bHasLevelEnded || m_bHasDied) return;
        m_inLightCtr++;
        if (m_inLightCtr == 1)
        {
            // Volume is reset and any running fade is cancelled, since a fade may have lowered the
            // volume.
            m_bhvrAudio.Source.volume = m_layer.volume;
            StopAllCoroutines();
            m_bhvrAudio.Play();
        }
    }

    void InDarkHandler(Message m)
    {
        // Dark messages are still counted after level end, which lets the counter unwind.
        if (m_bHasDied) return;
        if (m_inLightCtr > 0)
        {
            m_inLightCtr--;
            if (m_inLightCtr == 0)
            {
                StopAllCoroutines();
                StartCoroutine(Fadeout());
            }
        }
    }

    void OnLevelEnd(Message m)
    {
        m_bHasLevelEnded = true;
        m_bhvrAudio.Stop();
        // Volume is zeroed as well as stopped, so a later Play stays silent until the next light
        // entry resets it.
        m_bhvrAudio.Source.volume = 0f;
    }

    void OnLevelRestore(Message m)
    {
        StopAllCoroutines();
        m_bhvrAudio.Stop();
        m_bHasDied = false;
        m_inLightCtr = 0;
    }

    void OnDeath(Message m)
    {
        m_bHasDied = true;
    }
    
    IEnumerator Fadeout()
    {
        // The layer volume is re-read every frame so master-volume changes apply during the fade.
        // For example, at layer volume 0.6, duration 2 and 0.5 s left, the volume is 0.15.
        float currMaxVolume = m_layer.volume;
        float fadeDuration = (m_charLightHandler == null) ? 1f : m_charLightHandler.m_timeInLightBeforeDeath;
        float ctr = fadeDuration;

        while (ctr > 0)
        {
            currMaxVolume = m_layer.volume;
            m_bhvrAudio.Source.volume = currMaxVolume * (ctr / fadeDuration);
            yield return 0;
            ctr -= Time.deltaTime;
        }
        m_bhvrAudio.Source.volume = 0f;
        m_bhvrAudio.Stop();
    }

}
