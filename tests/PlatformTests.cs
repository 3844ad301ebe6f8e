/*
 * Exercises the platform layers around achievements, the overlay and saving: Steam achievements
 * through the stats callbacks, achievements on objects without the Steam component, PS4 sign-in
 * and trophies, the Steam overlay's effect on time, the PS4 saved game with its error dialog, and
 * DeleteData. IsAchieved reads MgrAchievement's private bit set by reflection, so the tests check
 * the game's own record beside each platform's record. The PS4 save tests share SaveLoadHandler,
 * which sets PS4SavedGame.FlagForSave before building the handler, so saving has happened within
 * the first five frames.
 */
using System.IO;
using System.Reflection;
using Steamworks;
using UnityEngine;
using Xunit;

public class PlatformTests
{
	/// <summary>
	/// Builds an object that unlocks the given achievement on its "unlockAchievement" id, with a
	/// SteamAchievement component beside the unlock behaviour, unlike the object in the test
	/// without it.
	/// </summary>
	static GameObject UnlockAchievement(Achievement achievement)
	{
		GameObject gob = null;
		Host.Build(() => {
			gob = ExampleLevel.Make("Achievement " + achievement);
			gob.AddComponent<SteamAchievement>();
			gob.AddComponent<BhvrUnlockAchievement>().m_achievement = achievement;
		});
		return gob;
	}

	static bool IsAchieved(Achievement achievement)
	{
		// Each Achievement value is a bit index into the private field: for a value of 3 the mask
		// is 1 << 3 = 8, and the achievement counts as set when that bit is on.
		int bits = (int)typeof(MgrAchievement).GetField("m_achievedBits", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MgrAchievement.Instance);
		return (bits & (1 << (int)achievement)) != 0;
	}

	[Fact]
	public void AnAchievementIsStoredOnSteamOnceThroughTheStatsCallbacks()
	{
		using (LevelRun level = new LevelRun()) {
			SteamClientHost.Reset();
			int stored = 0;
			// Counts the stored notifications, so the second fire below can be shown not to store
			// again.
			Callback<UserAchievementStored_t>.Create(p => ++stored);
			GameObject gob = UnlockAchievement(Achievement.Sciamachy);
			level.Run(2);
			Assert.Contains("Sciamachy False", level.m_log);
			for (int i = 0; i < 2; ++i) {
				gob.GetComponent<TriggerBase>().Fire(new TriggerElement("unlockAchievement"));
				level.Run(2);
			}
			bool achieved = false;
			SteamUserStats.GetAchievement("Sciamachy", ref achieved);
			Assert.True(achieved);
			Assert.Equal(1, stored);
			Assert.Contains("StoreStats - success", level.m_log);
			Assert.True(IsAchieved(Achievement.Sciamachy));
		}
	}

	[Fact]
	public void AnAchievementUnlocksOnAnObjectWithoutTheSteamComponent()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject gob = null;
			// No SteamAchievement here; the unlock must still reach MgrAchievement without
			// throwing.
			Host.Build(() => (gob = ExampleLevel.Make("Trophyless")).AddComponent<BhvrUnlockAchievement>().m_achievement = Achievement.NotTheSun);
			level.Run(2);
			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("unlockAchievement"));
			level.Run(2);
			Assert.True(IsAchieved(Achievement.NotTheSun));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void OnPS4TheUserSignsInAnAchievementAwardsItsTrophyAndUnlockedTrophiesComeBackAsAchieved()
	{
		using (LevelRun level = new LevelRun()) {
			PS4Main.Init();
			PS4Trophies.Init();
			level.Run(3);
			Assert.True(PS4Main.HasInitialized);
			Assert.True(Sony.NP.User.IsSignedIn);
			GameObject gob = UnlockAchievement(Achievement.ArtificialNocturne);
			level.Run(2);
			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("unlockAchievement"));
			// Earned on the console in an earlier run
			Sony.NP.Trophies.AwardTrophy((int)Achievement.GlitteringBlackness);
			// The request stays pending until frames run. Two frames later the cached data shows
			// the awarded trophy unlocked, and the trophy awarded directly above has been copied
			// into the game's achieved bits.
			PS4Trophies.RequestTrophyInfo();
			Assert.True(PS4Trophies.IsGettingInfo);
			level.Run(2);
			Assert.False(PS4Trophies.IsGettingInfo);
			Assert.True(Sony.NP.Trophies.GetCachedTrophyData()[(int)Achievement.ArtificialNocturne].unlocked);
			Assert.True(IsAchieved(Achievement.GlitteringBlackness));
		}
	}

	[Fact]
	public void TheSteamOverlayFreezesTimeWhileOpen()
	{
		using (LevelRun level = new LevelRun()) {
			SteamClientHost.Reset();
			Host.Build(() => ExampleLevel.Make("Steam").AddComponent<SteamScript>());
			level.Run(2);
			// The time scale is checked with no frame in between, so the overlay change takes
			// effect at once.
			SteamClientHost.SetOverlayActive(true);
			Assert.Equal(0f, Time.timeScale);
			SteamClientHost.SetOverlayActive(false);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	static PS4SaveLoadHandler SaveLoadHandler()
	{
		PS4SaveLoadHandler handler = null;
		PS4SavedGame.FlagForSave = true;
		Host.Build(() => {
			GameObject popup = ExampleLevel.Make("Error Popup", GameObject.Find("GUI").transform);
			popup.SetActive(false);
			GameObject text = ExampleLevel.Make("Text", popup.transform);
			text.AddComponent<TextMesh>();
			text.AddComponent<UITextSetter>();
			GameObject option = ExampleLevel.Make("Option", popup.transform);
			option.SetActive(false);
			option.AddComponent<TextMesh>();
			option.AddComponent<UITextSetter>();
			option.AddComponent<GUIMenuOption>();
			GUIDialogPopUp dialog = popup.AddComponent<GUIDialogPopUp>();
			dialog.m_dialogText = text.GetComponent<TextMesh>();
			dialog.m_dialogOption = option;
			// The control is read from the popup after GUIDialogPopUp is added, and it is set to
			// the pop-up screen type.
			popup.GetComponent<GUIMenuOptionControl>().m_type = GUIScreenType.PopUp;
			handler = ExampleLevel.Make("PS4 Save Load").AddComponent<PS4SaveLoadHandler>();
			handler.m_errorPopup = popup.GetComponent<GUIMenuOptionControl>();
		});
		return handler;
	}

	[Fact]
	public void ThePS4SavedGameSavesTheGameStateLoadsItBackAndDeletesIt()
	{
		using (LevelRun level = new LevelRun()) {
			MgrSave.SaveCheckPoint(3, 2, "Crate:0~1|0|2|0|0|0");
			MgrSave.SaveLevelProgress(3);
			MgrSave.SetLoopMode(true);
			PS4SaveLoadHandler handler = SaveLoadHandler();
			level.Run(5);
			Assert.Equal(PS4SavedGame.Status.SaveSuccess, PS4SavedGame.ReturnStatus);
			Assert.True(handler.HasFinished);
			// Unity's equality treats a destroyed component as null, so this shows the handler
			// removed itself once finished.
			Assert.True(handler == null);
			Assert.False(PS4SavedGame.FlagForSave);

			// The local save is cleared so that every value checked next can only come from the
			// PS4 saved game.
			MgrSave.ClearAllSave();
			PS4SavedGame.Load(false);
			Assert.True(PS4SavedGame.IsLoading);
			Sony.PS4.SavedGame.Main.Update();
			Assert.False(PS4SavedGame.IsLoading);
			Assert.Equal(PS4SavedGame.Status.LoadSuccess, PS4SavedGame.ReturnStatus);
			Assert.Equal(3, MgrSave.LastSavedLevel());
			Assert.Equal(2, MgrSave.GetLastCheckpoint());
			Assert.Equal(3, MgrSave.GetLevelProgress());
			Assert.True(MgrSave.IsInLoopMode());
			Assert.Equal("Crate:0~1|0|2|0|0|0", MgrSave.GetSaveablesString());

			// Deleting and then loading again reports no data rather than an error.
			PS4SavedGame.Delete(false);
			Sony.PS4.SavedGame.Main.Update();
			PS4SavedGame.Load(false);
			Sony.PS4.SavedGame.Main.Update();
			Assert.Equal(PS4SavedGame.Status.LoadNoData, PS4SavedGame.ReturnStatus);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void WhenPS4SavingFailsTheHandlerShowsItsErrorDialogUntilAnswered()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			// An empty file at this path in the data folder is how this test makes the PS4 save
			// fail.
			File.WriteAllText(Path.Combine(Host.PersistentDataPath, "ps4_saves"), "");
			PS4SaveLoadHandler handler = SaveLoadHandler();
			level.Run(5);
			Assert.Equal(PS4SavedGame.Status.SaveFail, PS4SavedGame.ReturnStatus);
			GameObject popup = handler.m_errorPopup.gameObject;
			Assert.False(popup.activeSelf);
			// The popup stays hidden for a while after the failure and is active after 305 more
			// frames, with Yes and No options.
			level.Run(305);
			Assert.True(popup.activeSelf);
			Assert.NotNull(GameObject.Find("Yes"));
			Assert.NotNull(GameObject.Find("No"));
			// Space answers the dialog; the handler then finishes, hides the popup and is
			// destroyed.
			level.Run(1, KeyCode.Space);
			level.Run(2);
			Assert.True(handler.HasFinished);
			Assert.False(popup.activeSelf);
			Assert.True(handler == null);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void DeleteDataClearsPlayerPrefsAndTheCloudFile()
	{
		using (LevelRun level = new LevelRun()) {
			MgrSave.SaveCheckPoint(1, 1, string.Empty);
			// A checkpoint save also writes this cloud file. DeleteData removes it along with the
			// saved level, which then reads -1.
			string cloud = Path.Combine(Host.PersistentDataPath, "steam_remote", "OUL.dat");
			Assert.True(File.Exists(cloud));
			Host.Build(() => ExampleLevel.Make("Delete").AddComponent<DeleteData>());
			level.Run(2);
			Assert.Equal(-1, MgrSave.LastSavedLevel());
			Assert.False(File.Exists(cloud));
		}
	}
}
