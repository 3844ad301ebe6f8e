/*
 * Plays a list of cues one after another through child BhvrAudio players, in order or at random.
 * When m_crossFadeTime is above 0, two players alternate so each next cue starts before the
 * current one ends. The last cue can optionally loop forever, and the whole list can be paused,
 * stopped or timed in real time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public class BhvrAudioPlayList : MonoBehaviour 
{
    public AudioCue[] m_cues;
    public AudioLayerName m_audioLayer;
    public bool m_ignoreTimeScale;
    public bool m_randomise;
    public bool m_loopLastCue;
    public float m_crossFadeTime;
    public string m_id = "audio";             //ID to play playlist
    public string m_idStop = "audioStop";     //ID to stop playlist
    
    bool m_bIsPaused;
    BhvrAudio[] m_audioPlayers;
    TriggerBase m_triggerBase;
    /// <summary>
    /// Fired after every advance, so other trigger listeners can react to each new cue.
    /// </summary>
    public TriggerElement m_playingNext = new TriggerElement("play_next");
    int m_curPlayingCue = -1; 
    /// <summary>
    /// Both indices are -1 until the first GetNextCue, which moves them to their first values.
    /// </summary>
    int m_primaryIndex = -1;

    BhvrAudio PrimaryPlayer
    {
        // This is valid only after GetNextCue has run at least once.
        get { return m_audioPlayers[m_primaryIndex]; }
    }

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageGamePause), OnPause);
        Messenger.Listen(typeof(MessageGameUnpause), OnUnpause);
    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageGamePause), OnPause);
        Messenger.Remove(typeof(MessageGameUnpause), OnUnpause);
    }

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.AddFireCallBack(m_id, Run);
        m_triggerBase.AddFireCallBack(m_idStop, Stop);

        if (m_crossFadeTime > 0)
        {
            m_audioPlayers = new BhvrAudio[2];
        }
        else
        {
            m_audioPlayers = new BhvrAudio[1];
        }

        for (int i = 0; i < m_audioPlayers.Length; i++)
        {
            GameObject go = new GameObject("source " + (i+1));
            // Adding BhvrAudio also brings in its required TriggerBase. The AudioSource is added
            // before the player's Start, so the player finds it and registers with the layer.
            m_audioPlayers[i] = go.AddComponent<BhvrAudio>();
            m_audioPlayers[i].m_audioLayer = m_audioLayer;
            go.AddComponent<AudioSource>();
            go.transform.parent = transform;
        }
    }

    void GetNextCue()
    {
        if (m_randomise)
        {
            m_curPlayingCue = Random.Range(0, m_cues.Length);
        }
        else
        {
            // In order, three cues run -1, 0, 1, 2, 0. Random mode may repeat a cue.
            m_curPlayingCue = (m_curPlayingCue + 1) % m_cues.Length;
        }

        // With two players this alternates 0, 1, 0, 1, so the outgoing cue keeps sounding on the
        // other player.
        m_primaryIndex = (m_primaryIndex + 1) % m_audioPlayers.Length;
        PrimaryPlayer.m_cue = m_cues[m_curPlayingCue];
        PrimaryPlayer.m_action = AudioAction.Play;
    }

    void Run()
    {
        StartCoroutine(RunPlayList());
    }

    IEnumerator RunPlayList()
    {
        GetNextCue();
        PrimaryPlayer.Play();

        // Without m_loopLastCue this never ends. With it, the loop ends once the last cue has
        // started, which PlayNext set to loop; in random mode that happens whenever the roll lands
        // on the last cue.
        while (!m_loopLastCue || (m_loopLastCue && m_curPlayingCue < m_cues.Length-1))
        {
            yield return StartCoroutine(PlayNext());
        }
    }

    IEnumerator PlayNext()
    {
        if (m_crossFadeTime > 0)
        {
            // For example, a 60 s clip with a 5 s cross-fade starts the next cue after 55 s, and
            // the wait is never under 1 s. Nothing changes volume, so the two clips simply
            // overlap.
            float waitTime = Mathf.Max(1f, PrimaryPlayer.Source.clip.length - m_crossFadeTime);
            yield return StartCoroutine(WaitForSecondsCustom(waitTime));
        }
        else //if we don't use crossFade, we have to wait for the whole thing to finish
        {
            yield return StartCoroutine(WaitForSecondsCustom(PrimaryPlayer.Source.clip.length));
        }
        
        GetNextCue();

        if (m_loopLastCue && (m_curPlayingCue+1 == m_cues.Length))
        {
            // This overrides the Play action that GetNextCue just set.
            PrimaryPlayer.m_action = AudioAction.PlayLoop;
        }
        PrimaryPlayer.Play();
        m_triggerBase.Fire(m_playingNext);
    }

    IEnumerator WaitForSecondsCustom(float duration)
    {
        if (m_ignoreTimeScale)
        {
            //Custom WaitForSeconds that uses realtime.
            float ctr = 0f;
            float prevTime = 0f;
            while (ctr < duration) 
            {
                prevTime = Time.realtimeSinceStartup;
                yield return 0;
                // Real elapsed time per frame is summed, so the wait continues while time scale is
                // 0.
                ctr += (Time.realtimeSinceStartup - prevTime);
            }
        }
        else
        {
            yield return new WaitForSeconds(duration);
        }
    }

    void Stop()
    {
        StopAllCoroutines();
        foreach (BhvrAudio source in m_audioPlayers)
        {
            source.Source.Stop();
        }
        // Resetting the indices makes the next Run begin again from the first cue.
        m_curPlayingCue = -1;
        m_primaryIndex = -1;
    }

    void OnPause(Message m)
    {
        m_bIsPaused = true;
        // Nothing is paused until a player has been chosen.
        if (m_primaryIndex >= 0)
        {
            StartCoroutine(PauseUpdate());
        }
    }

    void OnUnpause(Message m)
    {
        m_bIsPaused = false;
    }

    IEnumerator PauseUpdate()
    {
        bool bWasPlaying = false;
        // Only the primary player is paused, so an outgoing cue still overlapping keeps playing.
        // Only a player that was actually playing is resumed.
        if (PrimaryPlayer.Source.isPlaying)
        {
            bWasPlaying = true;
            PrimaryPlayer.Source.Pause();
        }
        
        while (m_bIsPaused)
        {
            yield return 0;
        }
        if (bWasPlaying)
        {
            PrimaryPlayer.Source.Play();
        }
    }
}
