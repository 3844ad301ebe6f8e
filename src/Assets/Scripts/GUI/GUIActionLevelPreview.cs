/*
 * Shows a journal page preview for a chosen level and loads that level on Accept. OnEnable parses
 * the level number from LevelToLoad and spawns the matching journal prefab, and OnDisable destroys
 * it. Accept starts the level through a fade-out, with level 21 replaced by the fake ending
 * cutscene in loop mode; Cancel returns to the previous screen.
 */
using UnityEngine;

public class GUIActionLevelPreview : MonoBehaviour 
{
    /// <summary>
    /// One journal prefab per level; level 1 uses element 0.
    /// </summary>
    public GameObject[] m_journalPrefabs = new GameObject[MgrLevel.LEVELS.Count];
    public GUIScreen m_backToScreen;

    GameObject m_journalInstance;
    string m_levelToLoad;

    public string LevelToLoad
    {
        get { return m_levelToLoad; }
        set { m_levelToLoad = value; }
    }

    void OnEnable()
    {
        // Instatiate journal
        int levelIndex = int.Parse(m_levelToLoad.Split(' ')[1]);
        // LevelToLoad must be set before enabling; "Level 05" splits to "05", parses to 5 and
        // picks prefab 4.
        m_journalInstance = Instantiate(m_journalPrefabs[levelIndex-1]) as GameObject;
        m_journalInstance.transform.position = transform.position;
    }
    void OnDisable()
    {
        Destroy(m_journalInstance);
        m_journalInstance = null;
    }

    void Update()
    {
        if (MgrInput.Instance.GetInputDown(InputKey.GUI_Accept))
        {
            ScreenFadeTransition t = MgrGUI.Instance.GetComponentInChildren<ScreenFadeTransition>();
            // Accept is ignored while a screen fade is running, so repeated presses during a fade
            // do not start another load.
            if (t == null || !t.IsFading)
                LoadLevel();
        }
        else if (MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel))
        {
            Back();
        }
    }

    void Back()
    {
        MgrGUI.Instance.LoadScreen(m_backToScreen);
    }

    void LoadLevel()
    {
        // Continue time
        Time.timeScale = 1;

        // Stop all sounds
        AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
        AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
        AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);

        // If chosen level is 21, need to load the fake one
        if (m_levelToLoad.Contains("Level 21"))
        {
            // Level 21 is replaced by the fake ending cutscene with loop mode on; every other
            // choice turns loop mode off.
            m_levelToLoad = "Cutscene Ending (Fake)";
            MgrSave.SetLoopMode(true);
        }
        else // Reset loop mode
            MgrSave.SetLoopMode(false);

        // Load chosen level
        new MessageStartFadeout(delegate(){
            MgrLevel.Instance.IsFirstLoad = true;
            MgrCheckpoint.Instance.Reset();
            // The delegate reads m_levelToLoad when the fade ends, so a replaced name is the one
            // loaded.
            MgrLevel.Instance.LoadLevel(m_levelToLoad);
        });
    }
}
