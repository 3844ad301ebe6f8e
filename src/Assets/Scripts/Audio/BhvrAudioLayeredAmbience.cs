/*
 * Plays an evolving ambience in which a main cue and any sub cues each own several channel
 * objects. Every cycle, each set advances to its next channel and plays a new clip, so consecutive
 * clips can overlap. Cycle timing follows only the main set's current clip, starting the next
 * round m_crossDuration seconds before that clip ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public class BhvrAudioLayeredAmbience : MonoBehaviour
{
    [System.Serializable]
    public class LayerSet
    {
        public AudioCue m_cue;
        public AudioLayerName m_layer = AudioLayerName.SFX;
        public int m_numChannels = 2;

        /// <summary>
        /// Starts at -1 so the first advance uses channel 0.
        /// </summary>
        int m_currChannel = -1;
        TriggerBase[] m_triggerBase;
        TriggerElement[] m_triggerPlay;
        BhvrAudio[] m_bhvrAudio;
        AudioSource[] m_audioSource;

        /// <summary>
        /// Builds one child object per channel, each with its own TriggerBase, BhvrAudio and
        /// AudioSource. Because every channel has its own AudioSource, each BhvrAudio registers
        /// with its layer.
        /// </summary>
        public GameObject GenerateChannels(Transform parent)
        {
            GameObject layer = new GameObject(m_cue.name);
            layer.transform.parent = parent;

            GameObject[] channelGo = new GameObject[m_numChannels];
            m_triggerBase = new TriggerBase[m_numChannels];
            m_triggerPlay = new TriggerElement[m_numChannels];
            m_bhvrAudio = new BhvrAudio[m_numChannels];
            m_audioSource = new AudioSource[m_numChannels];

            for (int i = 0; i < m_numChannels; i++)
            {
                channelGo[i] = new GameObject("Channel " + i + " [" + m_cue.name + "]");
                channelGo[i].transform.parent = layer.transform;

                // Every channel shares this id, but each has its own TriggerBase, so a fire
                // reaches only that channel.
                string id = "play " + m_cue.name;
                m_triggerBase[i] = channelGo[i].AddComponent<TriggerBase>();
                m_triggerPlay[i] = new TriggerElement(id);
                m_bhvrAudio[i] = channelGo[i].AddComponent<BhvrAudio>();
                m_bhvrAudio[i].m_id = id;
                m_bhvrAudio[i].m_cue = m_cue;
                m_bhvrAudio[i].m_audioLayer = m_layer;
                m_bhvrAudio[i].m_action = AudioAction.Play;
                m_audioSource[i] = channelGo[i].AddComponent<AudioSource>();
            }
            return layer;
        }
    
        public void AdvanceChannelAndPlay()
        {
            m_currChannel++;
            if (m_currChannel >= m_numChannels)
                m_currChannel = 0;

            // The warning is only a notice: the still-playing channel is fired anyway, which
            // restarts it with a new clip.
            if(IsPlaying())
            {
                Debug.LogWarning("Channel " + m_currChannel + " hasn't finished playing!");
            }
            m_triggerBase[m_currChannel].Fire(m_triggerPlay[m_currChannel]);
        }

        public bool IsPlaying()
        {
            return m_audioSource[m_currChannel].isPlaying;
        }

        public float CurrentClipLength()
        {
            // This reads the clip set by the most recent fire on the current channel.
            return m_audioSource[m_currChannel].clip.length;
        }

        public void Stop()
        {
            foreach (AudioSource ausrc in m_audioSource)
            {
                ausrc.Stop();
            }
        }
    }

    public string m_id = "audio";
    public string m_idStop = "audioStop";
    public LayerSet m_mainLayerSet;
    public LayerSet[] m_subLayerSet;
    /// <summary>
    /// Seconds of overlap between one main clip's end and the next round's start.
    /// </summary>
    public float m_crossDuration = 12f;

    TriggerBase m_trigger;

    void Start()
    {
        m_trigger = GetComponent<TriggerBase>();
        m_trigger.AddFireCallBack(m_id, Run);
        m_trigger.AddFireCallBack(m_idStop, Stop);

        GameObject mainLayer = m_mainLayerSet.GenerateChannels(transform);
        mainLayer.name = "[MAIN] " + mainLayer.name;
        // Sub-layer objects keep the cue name and sit beside the main layer under this object.
        foreach (LayerSet set in m_subLayerSet)
        {
            set.GenerateChannels(transform);
        }

    }

    void Run()
    {
        // Each call starts another endless loop; Stop ends all of them.
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        while (true)
        {
            m_mainLayerSet.AdvanceChannelAndPlay();
            foreach (LayerSet set in m_subLayerSet)
            {
                set.AdvanceChannelAndPlay();
            }
            yield return 0;

            float currClipLength = m_mainLayerSet.CurrentClipLength();
            // a clip no longer than the cross duration plays out before the next starts
            float crossDuration = currClipLength > m_crossDuration ? m_crossDuration : 0f;
            // For example, a 30 s main clip with a 12 s overlap starts the next round after 18 s,
            // while a 10 s clip waits the full 10 s.
            while (currClipLength > crossDuration)
            {
                yield return 0;
                currClipLength -= Time.deltaTime;
            }
        }
    }

    void Stop()
    {
        StopAllCoroutines();
        m_mainLayerSet.Stop();
        foreach (LayerSet set in m_subLayerSet)
        {
            set.Stop();
        }
    }
}
