/*
 * Keeps a single manager reachable through Instance and maps each child AudioLayer by its
 * layerName. Master volume is applied to every layer, and whole-game fades drive the global
 * AudioListener.volume.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AudioManager : MonoBehaviour 
{
    static AudioManager m_instance;     //Cleaner than SingletonMono, no one else should be referring to it.
    Dictionary<string, AudioLayer> m_layerList = new Dictionary<string, AudioLayer>();
    float m_masterVolume;
	
    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                Debug.LogWarning("Attempt to access instance of MonoBehaviour singleton earlier than Start or without it being attached to a GameObject.");
            }
            return m_instance;
        }
    }
     
	void Awake()
    {
        // A newer manager destroys the older one's whole GameObject, so the last one to wake wins.
        if(m_instance)
        {
            Destroy(m_instance.gameObject);
        }

        m_instance = this;
        Init();
    }

    void Init()
    {
        // Layer names must be unique, since Dictionary.Add throws on a duplicate key. Inactive
        // children are not included.
        AudioLayer[] layers = GetComponentsInChildren<AudioLayer>();
        foreach (AudioLayer layer in layers)
        {
            m_layerList.Add(layer.layerName, layer);
        }
    }

    void Start()    //After the layers' Awake, which keeps their volume
    {
        SetMasterVolume(MgrSave.GetVolume());
    }

    public bool GetLayer(string layerName, out AudioLayer layer)
    {
        // On failure the warning is logged and layer is left null, so callers must check the
        // return value.
        if (m_layerList.TryGetValue(layerName, out layer))
        {
            return true;
        }
        else
        {
            Debug.LogWarning("No AudioLayer exists: " + layerName);
            return false;
        }
    }

    public void SetMasterVolume(float vol)
    {
        m_masterVolume = vol;
        foreach (KeyValuePair<string, AudioLayer> entry in m_layerList)
        {
            entry.Value.SetVolume(m_masterVolume);
        }
    }

    public float GetMasterVolume()
    {
        return m_masterVolume;
    }
    
    public void FadeOutAllLayers(float fadeDuration)
    {
        StartCoroutine(DoFadeOutAll(fadeDuration));
    }

    public void FadeInAllLayers(float fadeDuration)
    {
        StartCoroutine(DoFadeInAll(fadeDuration));
    }

    public void StopAllSoundsInLayer(AudioLayerName layername)
    {
        AudioLayer layer;
        if ( GetLayer(layername.ToString(), out layer) == false ) {
          Debug.LogWarning ("[AudioManager] Failed to get layer " + layername );
          return;
        }
        
        layer.Stop(); 

    }

    /// <summary>
    /// The fade runs on Time.deltaTime, so it stalls while time scale is 0. For example, with a 2 s
    /// fade, at 0.5 s the volume is 0.25. A duration of 0 skips the loop and jumps straight to the
    /// end value.
    /// </summary>
    IEnumerator DoFadeInAll(float fadeDuration)
    {
        float ctr = 0f;
        while (ctr < fadeDuration)
        {
            AudioListener.volume = (ctr / fadeDuration) * 1f;
            yield return 0;
            ctr += Time.deltaTime;
        }
        AudioListener.volume = 1f;
    }

    IEnumerator DoFadeOutAll(float fadeDuration)
    {
        float ctr = fadeDuration;
        while (ctr > 0)
        {
            AudioListener.volume = (ctr / fadeDuration) * 1f;
            yield return 0;
            ctr -= Time.deltaTime;
        }
        AudioListener.volume = 0f;
    }

}
