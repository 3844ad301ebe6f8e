/*
 * Plays cues from an AudioCue through a layer's volume when its trigger fires or Play is called.
 * The chosen AudioAction decides whether it plays, loops, overlaps, stops or pauses.
 */
using UnityEngine;

/// <summary>
/// Bounds are passed to Random.Range for each play; the default of 1 to 1 keeps a fixed pitch.
/// </summary>
[System.Serializable] 
public class PitchRange
{
    public float min;
    public float max;

    public PitchRange(float pMin, float pMax)
    {
        min = pMin;
        max = pMax;
    }
}

[RequireComponent(typeof(TriggerBase))]
public class BhvrAudio : MonoBehaviour 
{
    public AudioCue m_cue;
    public AudioAction m_action;    //This can either be defined in Inspector, or sent in via TriggerReceiver's Send().
    public PitchRange m_pitchRange = new PitchRange(1f, 1f);
    public string m_id = "audio";
    public AudioLayerName m_audioLayer = AudioLayerName.SFX;

    AudioLayer m_layer;
    AudioSource m_source;

    /// <summary>
    /// Run is registered under m_id. The layer must exist, because its volume and source are used
    /// unconditionally.
    /// </summary>
    void Start()
    {
        GetComponent<TriggerBase>().AddFireCallBack(m_id, Run);
        m_source = GetComponent<AudioSource>();
        AudioManager.Instance.GetLayer(m_audioLayer.ToString(), out m_layer);
        if(m_source == null)
        {
            // Without its own AudioSource, this shares the layer's source, which the layer already
            // controls.
            m_source = m_layer.GetComponent<AudioSource>();
        }
        else
        {
            m_source.volume = m_layer.volume;
            // An own source is registered so layer-wide volume, stop and pause reach it.
            m_layer.AddSource(m_source);
        }
    }

    void OnDestroy()
    {
        if (m_layer != null)
        {
            m_layer.RemoveSource(m_source);
        }
    }

    public AudioSource Source
    {
        get { return m_source; }
    }

    public void Play(AudioAction action)
    {
        // The action is stored, so later trigger-driven runs repeat it.
        m_action = action;
        Run();
    }

    public void Play()
    {
        Run();
    }

    public void Stop()
    {
        m_source.Stop();
    }

    void PlayClip(bool bLoop)
    {
        if (m_cue != null)
        {
            m_source.loop = bLoop;
            m_source.pitch = Random.Range(m_pitchRange.min, m_pitchRange.max);
            m_source.clip = m_cue.GetClip();
            m_source.Play();
        }
        else
        {
            Debug.LogWarning("AudioCue in [" + name + "]>[BhvrAudio (ID: " + m_id + ")] is unassigned but Play was called.");
        }
    }

    void Run()
    {
        // Volume is refreshed from the layer each time, picking up master-volume changes.
        m_source.volume = m_layer.volume;

        switch (m_action)
        {
            case AudioAction.Play:
                PlayClip(false);
                break;
            case AudioAction.PlayLoop:
                PlayClip(true);
                break;
            case AudioAction.PlayOneShot:
                m_source.pitch = Random.Range(m_pitchRange.min, m_pitchRange.max);
                // PlayOneShot layers the clip over whatever is playing without replacing the
                // source's clip.
                m_source.PlayOneShot(m_cue.GetClip());
                break;
            case AudioAction.Stop:
                m_source.Stop();
                break;
            case AudioAction.Pause:
                m_source.Pause();
                break;
            case AudioAction.TogglePlay:
                if (m_source.isPlaying)
                {
                    m_source.Stop();
                }
                else
                {
                    // Restarting reuses the loop flag from the last play.
                    PlayClip(m_source.loop);
                }
                break;
            case AudioAction.TogglePause:
                if (m_source.isPlaying)
                {
                    m_source.Pause();
                }
                else
                {
                    // Play resumes a paused clip, or restarts a stopped one from the beginning.
                    m_source.Play();
                }
                break;
        }
    }

}
