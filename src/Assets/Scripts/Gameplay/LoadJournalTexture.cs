/*
 * Loads the journal page texture for the current language when enabled in play mode, unless the
 * material already has a texture.
 */
using UnityEngine;

public class LoadJournalTexture : MonoBehaviour 
{
    public int m_journalIndex;

    void OnEnable()
    {
        // The index is zero-padded to two digits, so 3 gives "Level03" and 12 gives "Level12".
        if (Application.isPlaying && renderer.material.mainTexture == null)
            renderer.material.mainTexture = Resources.Load<Texture>("Journal Pages/" + MgrLanguage.currLanguageName + "/Level" + m_journalIndex.ToString().PadLeft(2, '0'));
    }
}
