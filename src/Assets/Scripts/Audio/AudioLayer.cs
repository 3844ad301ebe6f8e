/*
 * Groups audio sources under a named layer so their volume, stop, pause and resume can be applied
 * together. The layer owns its own AudioSource, and registered sources are added through
 * AddSource.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioLayer : MonoBehaviour
{
    public string layerName;    //Must match AudioManager's enum - AudioLayerName
    public bool m_affectedByPause;
    /// <summary>
    /// Holds the Inspector volume captured in Awake, which is the base that master volume scales.
    /// </summary>
    float m_origVolume;
    public float volume = 1;

    protected List<AudioSource> m_sources = new List<AudioSource>(); 
    
	void Awake()
    {
        // `audio` is the AudioSource on this object; one is added if absent so the calls below
        // always have a target.
        if (audio == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
        audio.volume = volume;
        audio.playOnAwake = false;
        audio.loop = false;
        m_origVolume = volume;
    }

    void OnEnable()
    {
        // Subscription depends on the flag, so the flag must not change while the layer is
        // enabled, or OnDisable would remove different listeners.
        if (m_affectedByPause)
        {
            Messenger.Listen(typeof(MessageGameFreeze), OnGameFreeze);
            Messenger.Listen(typeof(MessageGameUnfreeze), OnGameUnfreeze);
        }
    }

    void OnDisable()
    {
        if (m_affectedByPause)
        {
            Messenger.Remove(typeof(MessageGameFreeze), OnGameFreeze);
            Messenger.Remove(typeof(MessageGameUnfreeze), OnGameUnfreeze);
        }
    }

    public void AddSource(AudioSource source)
    {
        m_sources.Add(source);
    }

    public void RemoveSource(AudioSource source)
    {
        m_sources.Remove(source);
    }

    public void SetVolume(float vol)
    {
        // Scaling always starts from the original value, so repeated calls do not compound. For
        // example, 0.8 at master 0.5 gives 0.4.
        volume = m_origVolume * vol;
        SetVolumeToSourcesOnly(volume);
    }

    /// <summary>
    /// Despite its name, this also sets the layer's own source, but it leaves the stored volume
    /// field unchanged.
    /// </summary>
    public void SetVolumeToSourcesOnly(float vol)
    {
        audio.volume = vol;
        for (int i = 0; i < m_sources.Count; i++)
        {
            m_sources[i].volume = vol;
        }
    }

    public void Stop()
    {
        audio.Stop();
        for (int i = 0; i < m_sources.Count; i++)
        {
            m_sources[i].Stop();
        }
    }

    void OnGameFreeze(Message msg)
    {
        Pause();
    }

    void OnGameUnfreeze(Message msg)
    {
        Unpause();
    }

    public void Pause()
    {
        audio.Pause();
        for (int i = 0; i < m_sources.Count; i++)
        {
            m_sources[i].Pause();
        }
    }

    public void Unpause()
    {
        // Only sources paused partway resume. Stopped sources are at time 0, so they stay silent.
        if(audio.time > 0f)
            audio.Play();
        for (int i = 0; i < m_sources.Count; i++)
        {
            if (m_sources[i].time > 0f)
            {
                m_sources[i].Play();
            }
        }
    }

}
