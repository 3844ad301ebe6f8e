using UnityEngine;
using System.Collections;


// This class is part of the Save / Load GUI and must be used in conjuction with its prefab.
// To start the Save / Load process in Unity, add the prefab to your scene.
public class PS4SaveLoadHandler : MonoBehaviour
{
    public GUIScreen m_errorPopup;

    private bool m_bHasFinished;
    public bool HasFinished { get { return m_bHasFinished; } }

    public PS4SaveLoadHandler()
    {
    }
    void Awake()
    {
        // Only outside the editor, and only with a save flagged, does the handler survive scene
        // loads. Otherwise it reports finished and destroys itself.
        if (!Application.isEditor && PS4SavedGame.FlagForSave)
        {
            DontDestroyOnLoad(gameObject);
            m_bHasFinished = false;
        }
        else
        {
            m_bHasFinished = true;
            Destroy( gameObject );
        }
    }
    // Use this for initialization
    IEnumerator Start()
    {
        PS4SavedGame.Init();

        // DoUpdate calls SavedGame.Main.Update every frame until HasFinished. It keeps running
        // through the waits below.
        StartCoroutine(DoUpdate());

        // Wait one frame
        yield return 0;

        // Wait until async operation completes
        while (Sony.PS4.SavedGame.SaveLoad.IsBusy)
        {
            yield return 0;
        }

        // PS4SavedGame class contains a flag to indicate whether or not we are able to save.
        PS4SavedGame.HasInitialized = true;

        // Try to save (if necessary) when game is launching up.
        PS4SavedGame.Save(false);
        // The flag is cleared right after the save request, before its result is known.
        PS4SavedGame.FlagForSave = false;

        // Wait until async operation completes
        while (PS4SavedGame.IsSaving || Sony.PS4.SavedGame.SaveLoad.IsDialogOpen)
        {
            yield return 0;
        }

        // Check return status
        if (PS4SavedGame.ReturnStatus != PS4SavedGame.Status.SaveSuccess)
        {
            // After a failed save, a Yes/No error popup appears after 5 seconds.
            yield return new WaitForSeconds(5.0f);
            InitPopup(GUIDialogPopUp.Error.SaveFail);
        }
        else
        {
            m_bHasFinished = true;

            yield return 0;
            Destroy(gameObject);
        }
    }

    private void InitPopup(GUIDialogPopUp.Error error)
    {
        GUIDialogPopUp.SetDialogPopUp(m_errorPopup.gameObject, error, new GUIDialogPopUp.Generic[] { GUIDialogPopUp.Generic.Yes, GUIDialogPopUp.Generic.No }, (string selection) =>
            {
                // Either choice sets finished first, which ends the DoUpdate and DoUpdateScreen
                // loops.
                m_bHasFinished = true;

                if (selection == GUIDialogPopUp.Generic.Yes.ToString())
                {
                    StartCoroutine(WaitOneFrameAndRestart());
                }
                else
                {
                    Destroy(gameObject);
                }
            }, 1);

        MgrGUI.Instance.LoadScreen(m_errorPopup);
        // This handler polls the popup's input each frame until a choice sets HasFinished.
        StartCoroutine(DoUpdateScreen());
    }

    IEnumerator DoUpdate()
    {
        while (!HasFinished)
        {
            Sony.PS4.SavedGame.Main.Update();
            yield return 0;
        }
    }

    IEnumerator DoUpdateScreen()
    {
        while (!HasFinished)
        {
            m_errorPopup.UpdateInput();
            yield return 0;
        }
    }

    IEnumerator WaitOneFrameAndRestart()
    {
        yield return 0;

        // FlagForSave is set before the current scene reloads, so a handler in that scene tries
        // the save again.
        PS4SavedGame.FlagForSave = true;
        MgrCheckpoint.Instance.Reset();
        MgrLevel.Instance.IsFirstLoad = true;
        MgrLevel.Instance.LoadLevel(Application.loadedLevelName);

        Destroy(gameObject);
    }
}
