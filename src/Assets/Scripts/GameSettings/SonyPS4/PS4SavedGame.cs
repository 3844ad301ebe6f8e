/*
 * Wraps the PS4 saved-game plugin. Save, Load and Delete start plugin requests, and the plugin's
 * events, hooked up in Init, later clear the busy flags and set ReturnStatus. The outcome is
 * exposed only through IsSaving, IsLoading and ReturnStatus. Game data passes through PS4GameData:
 * it is built from MgrSave values on save and written back into MgrSave on a successful load.
 * Without dialogs, every request uses the fixed SaveGame directory.
 */
using Sony.PS4.SavedGame;
using Sony.PS4.SavedGame.Messages;
using UnityEngine;
using System;

public static class PS4SavedGame
{
    /// <summary>
    /// Directory used only when a request runs without the system dialogs.
    /// </summary>
    private const string SAVE_DIR = "SaveGame";
    public enum Status
    {
        /// <summary>
        /// Each request sets the status to None, and one of the event handlers replaces it.
        /// </summary>
        None = 0,

        LoadSuccess,
        SaveSuccess,
        LoadCorrupted,
        LoadNoData,
        LoadFail,
        SaveNoSpace,
        SaveFail,
        Canceled
    }

    /// <summary>
    /// These flags are raised by Save and Load and lowered only by the plugin event handlers.
    /// </summary>
    public static bool IsSaving = false;
    public static bool IsLoading = false;
    public static bool IsSigningIn = false;
    public static bool FlagForSave = false;

    public static PS4SavedGame.Status ReturnStatus = PS4SavedGame.Status.None;

    public static bool HasInitialized = false;

    /// <summary>
    /// Must run before any Save, Load or Delete, otherwise no handler would record the outcome.
    /// Calling it again would attach every handler a second time.
    /// </summary>
    public static void Init()
    {
        Sony.PS4.SavedGame.Main.OnLog += OnLog;
        Sony.PS4.SavedGame.Main.OnLogWarning += OnLogWarning;
        Sony.PS4.SavedGame.Main.OnLogError += OnLogError;

        SaveLoad.OnGameSaved += OnSavedGameSaved;
        SaveLoad.OnGameLoaded += OnSavedGameLoaded;
        SaveLoad.OnGameDeleted += OnSavedGameDeleted;

        SaveLoad.OnCanceled += OnCanceled;
        SaveLoad.OnSaveError += OnSaveError;
        SaveLoad.OnLoadError += OnLoadError;
        SaveLoad.OnLoadNoData += OnLoadNoData;

        // Handlers are attached first so that events raised once the plugin is running reach them.
        Sony.PS4.SavedGame.Main.Initialise();
    }

    public static void Save(bool useDialogs)
    {   
        PS4GameData gameData = new PS4GameData();
        gameData.levelProgress = MgrSave.GetLevelProgress();
        gameData.lastLevel = MgrSave.LastSavedLevel();
        gameData.lastCheckpoint = MgrSave.GetLastCheckpoint();
        gameData.saveables = MgrSave.GetSaveablesString();
        // The bool is stored as 1 or 0; on load, any value above 0 counts as loop mode.
        gameData.isLoop = MgrSave.IsInLoopMode() ? 1: 0;
        gameData.language = MgrSave.GetLanguage();
        
        byte[] data = gameData.WriteToBuffer();        

        SaveLoad.SavedGameSlotParams param = new SaveLoad.SavedGameSlotParams();
        // SetupGameParams blanks dirName, so only the no-dialog path names a directory.
        SetupGameParams(ref param);
        if (!useDialogs)
        {
            param.dirName = SAVE_DIR;
        }
        param.title = "One Upon Light";
        param.newTitle = "One Upon Light savegame";
        param.subTitle = string.Empty;
        param.detail = string.Empty;
        param.iconPath = Application.streamingAssetsPath + "/SaveIcon.png";
        
        // The outcome arrives later through OnSavedGameSaved, OnSaveError or OnCanceled.
        SaveLoad.SaveGame(data, param, useDialogs);

        // The status is reset here, after the request is made.
        IsSaving = true;
        ReturnStatus = PS4SavedGame.Status.None;
        
        Debug.Log("[PS4SavedGame] Do Save!");
    }

    public static void Load(bool useDialogs)
    {
        SaveLoad.SavedGameSlotParams param = new SaveLoad.SavedGameSlotParams();
        SetupGameParams(ref param);
        if (!useDialogs)
        {
            param.dirName = SAVE_DIR;
        }
        // Completion arrives through OnSavedGameLoaded, OnLoadError, OnLoadNoData or OnCanceled.
        SaveLoad.LoadGame(param, useDialogs);

        IsLoading = true;
        ReturnStatus = PS4SavedGame.Status.None;

        Debug.Log("[PS4SavedGame] Do Load!");
    }

    public static void Delete(bool useDialogs)
    {
        SaveLoad.SavedGameSlotParams param = new SaveLoad.SavedGameSlotParams();
        SetupGameParams(ref param);
        if (!useDialogs)
        {
            param.dirName = SAVE_DIR;
        }
        // Delete sets no flag and no status; its event handler only logs.
        SaveLoad.Delete(param, useDialogs);

        Debug.Log("[PS4SavedGame] Do Delete!");
    }

    private static void OnLog(PluginMessage msg)
    {
        Debug.Log(msg.Text);
    }

    private static void OnLogWarning(PluginMessage msg)
    {
        Debug.LogWarning("[PS4SavedGame] WARNING: " + msg.Text);
    }

    private static void OnLogError(PluginMessage msg)
    {
        Debug.LogWarning("[PS4SavedGame] ERROR: " + msg.Text);
    }

    private static void OnSavedGameSaved(PluginMessage msg)
    {
        IsSaving = false;
        ReturnStatus = PS4SavedGame.Status.SaveSuccess;
        Debug.Log("[PS4SavedGame] Game Saved!");
    }

    private static void OnSavedGameDeleted(PluginMessage msg)
    {
        Debug.Log("[PS4SavedGame] Game deleted!");
    }

    private static void OnSavedGameLoaded(PluginMessage msg)
    {
        Debug.Log("[PS4SavedGame] Game Loaded...");

        // Null loaded data is reported as LoadFail rather than LoadNoData.
        byte[] data = SaveLoad.GetLoadedGame();
        if (data != null)
        {
            PS4GameData gameData = new PS4GameData();
            gameData.ReadFromBuffer(data);
            // Restores level progress, then the last level, checkpoint and saveables together,
            // then loop mode.
            MgrSave.SaveLevelProgress(gameData.levelProgress);
            MgrSave.SaveCheckPoint(gameData.lastLevel, gameData.lastCheckpoint, gameData.saveables);
            MgrSave.SetLoopMode(gameData.isLoop > 0);
            
            ReturnStatus = PS4SavedGame.Status.LoadSuccess;

            Debug.Log("[PS4SavedGame] Save String: " + gameData.saveables);
        }
        else
        {
            ReturnStatus = PS4SavedGame.Status.LoadFail;
            Debug.LogWarning("[PS4SavedGame] ERROR: No data");
        }

        IsLoading = false;
    }

    private static void OnCanceled(PluginMessage msg)
    {
        Debug.Log("[PS4SavedGame] Cancelled");
        // Both flags are cleared because the cancel event does not say which request it ended.
        ReturnStatus = PS4SavedGame.Status.Canceled;
        IsLoading = false;
        IsSaving = false;
    }

    private static void OnSaveError(PluginMessage msg)
    {
        Debug.LogWarning("[PS4SavedGame] Failed to save");
        ReturnStatus = PS4SavedGame.Status.SaveFail;

        IsSaving = false;
    }

    private static void OnLoadError(PluginMessage msg)
    {
        Debug.LogWarning("[PS4SavedGame] Failed to load");
        // Corrupted data gets its own status; every other load error maps to LoadFail.
        if (msg.type == MessageType.SaveDataCorrupted)
        {
            ReturnStatus = PS4SavedGame.Status.LoadCorrupted;
        }
        else
        {
            ReturnStatus = PS4SavedGame.Status.LoadFail;
        }

        IsLoading = false;
    }

    private static void OnLoadNoData(PluginMessage msg)
    {
        Debug.Log("[PS4SavedGame] Nothing to load");
        ReturnStatus = PS4SavedGame.Status.LoadNoData;
        IsLoading = false;
    }

    private static void SetupGameParams(ref SaveLoad.SavedGameSlotParams saveParams)
    {
		// These settings are shared by every request: a fixed file name and a 64 KiB slot, with
		// the directory name left blank.
		saveParams.userId = 0;
        saveParams.titleId = null;
        saveParams.dirName = string.Empty;
        saveParams.fileName = "OneUponLightSaveData";
        saveParams.sizeKiB = 64L;
    }
}
