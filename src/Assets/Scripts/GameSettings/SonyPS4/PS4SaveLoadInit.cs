/*
 * Boot step that generates an IV and picks the UI language from the system language. It then calls
 * SteamSavedGame.Load on each frame and loads the splash scene once readComplete fires.
 */
using UnityEngine;

public class PS4SaveLoadInit : MonoBehaviour {
    private bool initComplete = false;
    void Start()
    {
        Crypt.GenerateIV();

        SelectLanguage();
        string[] joyStickNames = Input.GetJoystickNames();
        Debug.Log(joyStickNames.Length);

        // LoadComplete is subscribed before initComplete is set, so it is attached before Update
        // first calls Load.
        SteamSavedGame.readComplete += LoadComplete;
        initComplete = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Load is called on every frame once Start has run, not only once.
        if (initComplete) SteamSavedGame.Load();
    }
    void LoadComplete()
    {
        Application.LoadLevel("Screen Splash Sprite");
    }

    void SelectLanguage()
    {
        // Only five system languages are mapped; any other, such as Italian, falls back to
        // EnglishUS.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.French:
                MgrLanguage.currLanguage = Language.French;
                break;
            case SystemLanguage.Spanish:
                MgrLanguage.currLanguage = Language.Spanish;
                break;
            case SystemLanguage.Portuguese:
                MgrLanguage.currLanguage = Language.Portuguese;
                break;
            case SystemLanguage.Russian:
                MgrLanguage.currLanguage = Language.Russian;
                break;
            case SystemLanguage.German:
                MgrLanguage.currLanguage = Language.German;
                break;
            default:
                MgrLanguage.currLanguage = Language.EnglishUS;
                break;
        }
    }
}
