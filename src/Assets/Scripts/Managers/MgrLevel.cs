/*
 * Tracks which of the 21 levels are unlocked and routes scene changes through one preparation
 * step. The static constructor builds the single instance, whose Awake reads saved progress from
 * MgrSave, and then fills LEVELS with scene names mapped to level numbers 1 to 21. LoadLevel
 * clears audio, the character and messages, stores the target name or build index, and then opens
 * the loading scene. The target is handed out once through the GetLevelToLoad...AndReset pair,
 * which clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class MgrLevel {
	const string SCREEN_LOADING = "Screen Loading";
	const string SCREEN_MAINMENU = "Screen Main Menu";
	public const string SCREEN_PUBLISHER = "Screen Splash Sprite";
	const int TOTAL_LEVELS = 21;

	// Singleton
	static readonly MgrLevel instance;
	public static readonly Dictionary<string, int> LEVELS;
	private bool m_bIsFirstLoad = true;
	private int m_levelToLoadIndex = -1;
	private string m_levelToLoadName = string.Empty;
	/// <summary>
	/// Index i stands for level i + 1, so level 1 is index 0 and level 21 is index 20.
	/// </summary>
	private bool[] m_bLevelUnlocked = new bool[TOTAL_LEVELS];
	private bool m_bJustCompletedLevel = false;

	#region Singleton Constructor
	// Prevent compiler from creating default constructor and mark it for lazy instantiation.
	private MgrLevel() {
		Awake();
	}

	// Static constructor provides thread safety guarantees.
	static MgrLevel() {
		// The instance is created before LEVELS is filled, so Awake must not read LEVELS.
		instance = new MgrLevel();

		LEVELS = new Dictionary<string, int>();
		LEVELS.Add("Level 01", 1);
		LEVELS.Add("Level 02", 2);
		LEVELS.Add("Level 03", 3);
		LEVELS.Add("Level 04", 4);
		LEVELS.Add("Level 05", 5);
		LEVELS.Add("Level 06", 6);
		LEVELS.Add("Level 07", 7);
		LEVELS.Add("Level 08", 8);
		LEVELS.Add("Level 09", 9);
		LEVELS.Add("Level 10", 10);
		LEVELS.Add("Level 11", 11);
		LEVELS.Add("Level 12", 12);
		LEVELS.Add("Level 13", 13);
		LEVELS.Add("Level 14", 14);
		LEVELS.Add("Level 15", 15);
		LEVELS.Add("Level 16", 16);
		LEVELS.Add("Level 17", 17);
		LEVELS.Add("Level 18", 18);
		LEVELS.Add("Level 19", 19);
		LEVELS.Add("Level 20", 20);
		LEVELS.Add("Level 21", 21);
	}

	/// <summary>
	/// Fetches singleton instance of level manager.
	/// </summary>
	/// <value>The instance.</value>
	public static MgrLevel Instance {
		get {
			return instance;
		}
	}
	#endregion

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	private void Awake() {
		int progress = MgrSave.GetLevelProgress();
		// With saved progress 3, indices 0 to 2 become true and the rest false.
		for (int i = 0; i < TOTAL_LEVELS; ++i) {
			if (i < progress) {
				m_bLevelUnlocked[i] = true;
			} else {
				m_bLevelUnlocked[i] = false;
			}
		}
	}

	public bool IsFirstLoad {
		get { return m_bIsFirstLoad; }
		set { m_bIsFirstLoad = value; }
	}

	public bool IsLevelUnlocked(int level) {
		// Takes a 0-based index; anything outside 0 to 20 throws.
		return m_bLevelUnlocked[level];
	}

	public bool IsLevelEnabled(int level) {
		// True only for level numbers 1 to 21, the values held in LEVELS.
		return LEVELS.ContainsValue(level);
	}

	#region accessors
	public bool IsLevelEnabled(string levelName) {
		if (LEVELS.ContainsKey(levelName)) {
			return LEVELS[levelName] > 0;
		}
		
		Debug.LogWarning("Does not contain key: " + levelName);
		return false;
	}
	#endregion

	#region LevelManagement
	public void SetJustCompleted() {
		m_bJustCompletedLevel = true;
	}

	public void UnlockLoopMode() {
		// Index 20 is the last level; saving 21 as progress only takes effect if it is above the
		// stored value.
		m_bLevelUnlocked[20] = true;
		MgrSave.SaveLevelProgress(TOTAL_LEVELS);
	}

	public void NextLevel09() {
		// Writes a fresh checkpoint for level 9 with checkpoint 0 and no saveables before
		// unlocking index 8 and saving progress 9.
		MgrSave.SaveCheckPoint(9, 0, string.Empty);
		MgrCheckpoint.Instance.Reset();
		MgrCharacter.Instance.ClearCharacter();

		int nextLevelIndex = 9;
		m_bLevelUnlocked[nextLevelIndex - 1] = true;
		MgrSave.SaveLevelProgress(nextLevelIndex);

		m_bIsFirstLoad = true;
		LoadLevel("Level 09");
	}

	public void NextLevel() {
		MgrCheckpoint.Instance.Reset();
		MgrCharacter.Instance.ClearCharacter();

		// Throws KeyNotFoundException if the current scene is not one of the LEVELS names. From
		// Level 05 this gives 6, unlocking index 5 and saving progress 6; from Level 20 or 21 the
		// value reaches 21 or more and wraps to 0 without saving.
		int nextLevelIndex = LEVELS[Application.loadedLevelName] + 1;
		if (nextLevelIndex >= TOTAL_LEVELS) {  // Go to first level after finishing LAST level.
			nextLevelIndex = 0;
		} else {
			m_bLevelUnlocked[nextLevelIndex - 1] = true;  // Saved index starts at 0.
			MgrSave.SaveLevelProgress(nextLevelIndex);
		}

		m_bIsFirstLoad = true;

		// After the wrap, only loop mode restarts at Level 01; otherwise the next scene in build
		// order is loaded by index.
		if (nextLevelIndex == 0 && MgrSave.IsInLoopMode()) {
			LoadLevel("Level 01");
		} else {
			LoadLevel(Application.loadedLevel + 1);
		}
	}

	public void PrevLevel() {
		Debug.Log("Previous Level");
		MgrCheckpoint.Instance.Reset();
		MgrCharacter.Instance.ClearCharacter();

		int gotoLevel = Application.loadedLevel - 1;
		// Going back from build index 0 wraps to the last scene in the build.
		if (gotoLevel < 0) { gotoLevel = Application.levelCount - 1; }

		m_bIsFirstLoad = true;
		LoadLevel(gotoLevel);
	}

	/// <summary>
	/// Determines whether level was just completed.
	/// </summary>
	/// <returns><c>true</c> if level just completed; otherwise, <c>false</c>.</returns>
	public bool HasJustCompletedLevel() {
		// Read-once flag: the first call after SetJustCompleted returns true, and later calls
		// return false.
		bool value = m_bJustCompletedLevel;
		m_bJustCompletedLevel = false;
		return value;
	}

	public void LoadLevel(string levelName) {
		PrepareLoadLevel();
		m_levelToLoadName = levelName;
		Application.LoadLevel(SCREEN_LOADING);
	}
	
	public void LoadLevel(int levelIndex) {
		PrepareLoadLevel();
		m_levelToLoadIndex = levelIndex;
		Application.LoadLevel(SCREEN_LOADING);
	}

	public void LoadLevelNoLoadingScreen(string levelName) {
		PrepareLoadLevel();
		// Skips the loading scene and records no target, so the stored name and index are left as
		// they were.
		Application.LoadLevel(levelName);
	}

	public void LoadPublisher(){
		// Unlike the other loads, this skips PrepareLoadLevel, so playing sounds and the character
		// are left in place.
		Application.LoadLevel(SCREEN_PUBLISHER);
	}

	public void LoadMainMenu(){
		PrepareLoadLevel();
		// "Screen Main Menu" loads the saved level (else the first) in menu mode, through its ScreenLoading
		MgrCheckpoint.ContinueFromSave = true;
		int lastLevel = MgrSave.LastSavedLevel();
		// Saved level 7 gives "Level 07"; with no checkpoint LastSavedLevel returns -1, so Level
		// 01 is used.
		m_levelToLoadName = lastLevel > 0 ? "Level " + lastLevel.ToString("00") : "Level 01";
		Application.LoadLevel(SCREEN_MAINMENU);
	}

	public int GetLevelToLoadIndexAndReset() {
		// -1 means no index was stored.
		int loadLevel = m_levelToLoadIndex;
		m_levelToLoadIndex = -1;
		return loadLevel;
	}

	public string GetLevelToLoadNameAndReset() {
		// Empty means no name was stored.
		string loadLevel = m_levelToLoadName;
		m_levelToLoadName = string.Empty;
		return loadLevel;
	}

	private void PrepareLoadLevel() {
		AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
		AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.BGM);
		AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.GUI);
		MgrCharacter.Instance.ClearCharacter();
		Messenger.CleanUp();
		// Restores normal time so a paused time scale does not carry into the next scene.
		Time.timeScale = 1f;
		Resources.UnloadUnusedAssets();
	}
	#endregion
}
