/*
 * Saves progress to one Steam Remote Storage file and loads it back, through SteamCloudSaveData
 * and MgrSave. Load does its work at most once, on the first call after SteamManager reports
 * initialized. It applies the cloud data only when something was read and MgrSave.CompareSaves
 * accepts it.
 */
using UnityEngine;
using Steamworks;

public static class SteamSavedGame {
  private static string MESSAGE_FILE_NAME = "OUL.dat";
  private static bool initializing = true;
	
	public delegate void ReadCompleteCallback();
	public static ReadCompleteCallback readComplete;
	
	public delegate void WriteCompleteCallback();
	public static WriteCompleteCallback writeComplete;
	
	public static void Init(){}

  public static void Save()
  {
	  SteamCloudSaveData data = new SteamCloudSaveData();
      
      data.levelProgress = MgrSave.GetLevelProgress();
      data.lastLevel = MgrSave.LastSavedLevel();
      data.lastCheckpoint = MgrSave.GetLastCheckpoint();
      data.saveables = MgrSave.GetSaveablesString();
      data.isLoop = 	(MgrSave.IsInLoopMode() ? 1 : 0);
      data.language = MgrSave.GetLanguage();
      
      byte[] buffer = data.WriteToBuffer();
      
      SteamRemoteStorage.FileWrite(MESSAGE_FILE_NAME, buffer, buffer.Length);
  }
  
  public static void Load()
  {
	// Calls made before Steam initializes return without invoking readComplete and leave
	// initializing set, so a later call can still load.
	if(!initializing)
	  	return;
	if(SteamManager.Initialized)
	{
	  	initializing = false;
	}
	else
		return;
	
	Debug.Log("intialized!!!");
	  SteamCloudSaveData data = new SteamCloudSaveData();
      byte[] buffer = new byte[SteamCloudSaveData.SAVE_DATA_MAX_SIZE];
      int read = SteamRemoteStorage.FileRead(MESSAGE_FILE_NAME, buffer, buffer.Length);
      
      // The buffer starts zeroed, so a failed read parses as all-zero fields; the read > 0 check
      // keeps those from being applied.
      data.ReadFromBuffer(buffer);
      
      if(read > 0)
      {
	  	if(MgrSave.CompareSaves(data.levelProgress, data.lastCheckpoint))
	  	{
	      MgrSave.SaveLevelProgress(data.levelProgress);
	      MgrSave.SaveCheckPoint(data.lastLevel, data.lastCheckpoint, data.saveables);
	      MgrSave.SetLoopMode(data.isLoop > 0);
	  	 }
	  }
	  if(readComplete != null)
		  readComplete();
  }
}
