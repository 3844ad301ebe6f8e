/*
 * Reads and writes game progress and options through PlayerPrefs. Level and checkpoint numbers are
 * stored as strings passed through Crypt, while saveables and option values are stored as given.
 * Several getters that find no stored value write a default and return it, so reading can also
 * write. Each path that calls SaveToDisk flushes PlayerPrefs and, once SteamManager is
 * initialized, also calls SteamSavedGame.Save.
 */
using UnityEngine;

public static class MgrSave {
	// LOCAL ONLY
	public const string KEY_CHKPT_LAST_LEVEL = "lastLevel";
	public const string KEY_CHKPT_LAST_CHECKPOINT = "lastCheckpoint";
	public const string KEY_IS_IN_LOOP = "isLooping";
	public const string KEY_SAVEABLES = "saveables";

	public const string KEY_LEVEL_PROGRESS = "progress";

	// Options
	public const string KEY_LANGUAGE = "language";
	public const string KEY_VOLUME = "volume";
	public const string KEY_GFX_QUALITY = "gfxQuality";
	public const string KEY_GFX_SCRN_WIDTH = "gfxScrnWidth";
	public const string KEY_GFX_SCRN_HEIGHT = "gfxScrnHeight";
	public const string KEY_GFX_FULLSCREEN = "gfxFullscreen";

	/// <summary>
	/// Returned by getters when a key is missing; FAIL_DEFAULT_STRING is its string form for the
	/// encrypted keys.
	/// </summary>
	public const int FAIL_DEFAULT_VALUE = -1;
	public const string FAIL_DEFAULT_STRING = "-1";

	public static void ClearAllSave() {
		PlayerPrefs.DeleteAll();
	}

	public static void ClearLastCheckpoint() {
		PlayerPrefs.DeleteKey(KEY_CHKPT_LAST_LEVEL);
		PlayerPrefs.DeleteKey(KEY_CHKPT_LAST_CHECKPOINT);
		PlayerPrefs.DeleteKey(KEY_SAVEABLES);
		Debug.Log("Last Checkpoint cleared");
	}

	/// <summary>
	/// Level and checkpoint are encrypted; saveables are stored unencrypted exactly as given.
	/// </summary>
	public static void SaveCheckPoint(int lastLevel, int chkPt, string saveables) {
		Debug.Log("saving!!! " + saveables + "   " + chkPt);
		string enL = Crypt.EncryptStringToBytes(lastLevel.ToString());
		string enC = Crypt.EncryptStringToBytes(chkPt.ToString());
		PlayerPrefs.SetString(KEY_CHKPT_LAST_LEVEL, enL);
		PlayerPrefs.SetString(KEY_CHKPT_LAST_CHECKPOINT, enC);
		PlayerPrefs.SetString(KEY_SAVEABLES, saveables);
		SaveToDisk();
	}

	public static int GetLastCheckpoint() {
		string enC = PlayerPrefs.GetString(KEY_CHKPT_LAST_CHECKPOINT, FAIL_DEFAULT_STRING);
		string deC = FAIL_DEFAULT_STRING;
		// A missing key keeps "-1", so the method returns -1 without decrypting; int.Parse throws
		// if the decrypted text is not a number.
		if (!enC.Equals(FAIL_DEFAULT_STRING)) {
			deC = Crypt.DecryptStringFromBytes(enC);
		}

		Debug.Log("the checkpoint " + deC);
		return int.Parse(deC);
	}

	public static string GetSaveablesString() {
		return PlayerPrefs.GetString(KEY_SAVEABLES, string.Empty);
	}

	public static bool IsInLoopMode() {
		// A missing key reads as -1 and a stored 0 stays 0, and both give false.
		return PlayerPrefs.GetInt(KEY_IS_IN_LOOP, FAIL_DEFAULT_VALUE) > 0;
	}

	public static void SetLoopMode(bool enable) {
		// Unlike the Save methods, this does not call SaveToDisk.
		PlayerPrefs.SetInt(KEY_IS_IN_LOOP, enable ? 1 : 0);
	}

	public static bool CompareSaves(int levelIndex, int checkPointIndex) {
		// With progress 5, level 6 counts as newer; level 5 counts only if checkPointIndex exceeds
		// the saved checkpoint; level 4 never does.
		if (levelIndex > GetLevelProgress()) {
			return true;
		} else if (levelIndex == GetLevelProgress()) {
			if (checkPointIndex > GetLastCheckpoint()) {
				return true;
			}
		}
		return false;
	}

	public static void SaveLevelProgress(int levelIndex) {
		// We only save progress if we have not saved it before.
		if (levelIndex > GetLevelProgress()) {
			SaveLevelProgressInternal(levelIndex);
		}
	}

	// Doesn't compare level index.
	private static void SaveLevelProgressInternal(int levelIndex) {
		// Writes without comparing, which GetLevelProgress needs in order to store its default
		// without recursing through SaveLevelProgress.
		string en = Crypt.EncryptStringToBytes(levelIndex.ToString());
		PlayerPrefs.SetString(KEY_LEVEL_PROGRESS, en);
		SaveToDisk();
	}

	public static int GetLevelProgress() {
		Crypt.GenerateIV();
		// A missing key reads as "0" and skips decryption.
		string en = PlayerPrefs.GetString(KEY_LEVEL_PROGRESS, "0");
		int value = 0;
		if (!en.Equals("0")) {
			string de = Crypt.DecryptStringFromBytes(en);
			value = int.Parse(de);
		}

		// Stored progress never reads as 0: a fresh save becomes 1 and is written back, which
		// MgrLevel.Awake turns into index 0 unlocked.
		if (value == 0) {
			value = 1;
			SaveLevelProgressInternal(value);
		}

		return value;
	}

	public static int LastSavedLevel() {
		// Returns -1 when no checkpoint was saved, which MgrLevel.LoadMainMenu treats as no saved
		// level.
		string enLastLevel = PlayerPrefs.GetString(KEY_CHKPT_LAST_LEVEL, FAIL_DEFAULT_STRING);
		string deLastLevel = FAIL_DEFAULT_STRING;
		if (!enLastLevel.Equals(FAIL_DEFAULT_STRING)) {
			deLastLevel = Crypt.DecryptStringFromBytes(enLastLevel);
		}
		return int.Parse(deLastLevel);
	}

	public static void SaveVolume(float volume) {
		PlayerPrefs.SetFloat(KEY_VOLUME, volume);
		SaveToDisk();
	}

	public static float GetVolume() {
		float volume = PlayerPrefs.GetFloat(KEY_VOLUME, -1f);
		// A missing key returns -1, which is replaced by full volume 1 and saved.
		if (volume == -1f) {
			volume = 1f;
			SaveVolume(volume);
		}
		return volume;
	}

	public static void SaveGraphicSettings(int quality, int screenWidth, int screenHeight, bool bIsFullScreen) {
		PlayerPrefs.SetInt(KEY_GFX_QUALITY, quality);
		PlayerPrefs.SetInt(KEY_GFX_SCRN_WIDTH, screenWidth);
		PlayerPrefs.SetInt(KEY_GFX_SCRN_HEIGHT, screenHeight);
		PlayerPrefs.SetInt(KEY_GFX_FULLSCREEN, bIsFullScreen ? 1 : 0);
		SaveToDisk();
	}

	public static void SaveGraphicQuality(int quality) {
		PlayerPrefs.SetInt(KEY_GFX_QUALITY, quality);
		SaveToDisk();
	}

	public static int GetGraphicsQuality() {
		int quality = PlayerPrefs.GetInt(KEY_GFX_QUALITY, FAIL_DEFAULT_VALUE);
		if (quality == FAIL_DEFAULT_VALUE) {
			quality = QualitySettings.GetQualityLevel();
			SaveGraphicQuality(quality);
		}
		return quality;
	}

	public static void SaveScreenDimensions(int screenWidth, int screenHeight) {
		PlayerPrefs.SetInt(KEY_GFX_SCRN_WIDTH, screenWidth);
		PlayerPrefs.SetInt(KEY_GFX_SCRN_HEIGHT, screenHeight);
		SaveToDisk();
	}

	public static Vector2 GetScreenResolution() {
		Vector2 resolution = Vector2.zero;
		resolution.x = PlayerPrefs.GetInt(KEY_GFX_SCRN_WIDTH, 0);
		resolution.y = PlayerPrefs.GetInt(KEY_GFX_SCRN_HEIGHT, 0);
		// Only an all-zero pair counts as unset; the last entry of Screen.resolutions is then
		// used, or 1366 by 768 if that list is empty, and the choice is saved.
		if (resolution == Vector2.zero) {
			if (Screen.resolutions.Length > 0) {
				resolution.x = Screen.resolutions[Screen.resolutions.Length - 1].width;
				resolution.y = Screen.resolutions[Screen.resolutions.Length - 1].height;
			} else {
				resolution.x = 1366;
				resolution.y = 768;
			}
			SaveScreenDimensions((int)resolution.x, (int)resolution.y);
		}
		return resolution;
	}

	public static void SaveIsFullScreen(bool bIsFullScreen) {
		PlayerPrefs.SetInt(KEY_GFX_FULLSCREEN, bIsFullScreen ? 1 : 0);
		SaveToDisk();
	}

	public static bool GetIsFullScreen() {
		int isFullScreen = PlayerPrefs.GetInt(KEY_GFX_FULLSCREEN, FAIL_DEFAULT_VALUE);
		if (isFullScreen == FAIL_DEFAULT_VALUE) {
			// A missing value defaults to fullscreen and is saved.
			isFullScreen = 1;
			SaveIsFullScreen(isFullScreen > 0);
		}
		return isFullScreen > 0;
	}

	public static void SaveLanguage(int language) {
		Debug.Log("Language Saved");
		PlayerPrefs.SetInt(KEY_LANGUAGE, language);
		SaveToDisk();
	}

	public static int GetLanguage() {
		int language = PlayerPrefs.GetInt(KEY_LANGUAGE, FAIL_DEFAULT_VALUE);
		Debug.Log("Getting Language " + language);
		if (language == FAIL_DEFAULT_VALUE) {  // Failed to load data: Save default settings
			Debug.Log("Language!!");
			// The default is whatever MgrLanguage.currLanguage holds when this is first read, cast
			// to its int value.
			language = (int)MgrLanguage.currLanguage;
			SaveLanguage(language);
		}
		return language;
	}

	private static void SaveToDisk() {
		Debug.Log ("Saving local!!");
		PlayerPrefs.Save();

		// The Steam save runs only after PlayerPrefs.Save, and only when SteamManager reports that
		// it is initialized.
		if(SteamManager.Initialized) {
			SteamSavedGame.Save();
		}
	}
}
