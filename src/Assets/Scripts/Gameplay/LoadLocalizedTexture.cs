/*
 * Replaces the material's main texture with a per-language texture from Resources, loaded in Awake
 * or on every enable depending on the mode, and optionally skipped for English.
 */
using UnityEngine;

public class LoadLocalizedTexture : MonoBehaviour 
{
    public enum LoadMode    { LoadOnAwake = 0, LoadOnEnable = 1 }

    public LoadMode m_mode;
    public bool m_ignoreIfEnglish = true;
    public string m_folder = "Folder";
    public string m_file = "File";

    void Awake()
    {
        if (m_mode == LoadMode.LoadOnAwake)
            DoLoad();
    }
    void OnEnable()
    {
        if (m_mode == LoadMode.LoadOnEnable)
            DoLoad();
    }

    void DoLoad()
    {
        // Loads whenever English is not being ignored, or the current language is not English.
        if (!m_ignoreIfEnglish || (m_ignoreIfEnglish && MgrLanguage.currLanguage != Language.English))
        {
            Texture tex = Resources.Load<Texture>(m_folder + "/" + MgrLanguage.currLanguageName + "/" + m_file);
            // A missing texture leaves the current texture in place.
            if (tex != null)    renderer.material.mainTexture = tex;
        }
    }
}
