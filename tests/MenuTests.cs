/*
 * Drives the game's scenes and GUI screens through Host. Each test either boots or enters the main
 * menu with MenuRun, or plays a level through LevelRun, then presses keys a frame at a time and
 * reads results back from scene names, the screens found under the GUI object, option height,
 * TextMesh texts and recorded messages. Press and Wait turn keys and seconds into steps, and the
 * lookup helpers turn screen names into objects. One test shares a save folder between a LevelRun
 * and a later MenuRun, and RunExample runs the game's command-line program against scripted input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game's start and its menus, driven by the keys: arrows move, Space accepts, Escape cancels or pauses.
public class MenuTests
{
	// A run of the game from its first scene, or from the main menu as MgrLevel enters it; a save folder of its own unless given one.
	sealed class MenuRun : IDisposable
	{
		/// <summary>
		/// Every message of the types passed to Record, in arrival order; Count filters it by type.
		/// </summary>
		public readonly List<Message> m_messages = new List<Message>();
		/// <summary>
		/// True when the constructor made up a temp folder itself, so Dispose deletes only that
		/// folder; a folder passed in stays the caller's to remove.
		/// </summary>
		readonly bool m_ownFolder;

		/// <summary>
		/// With boot, the run starts from the first scene through ExampleScenes.Start; otherwise
		/// scenes are registered, audio is built and the main menu is loaded directly, followed by
		/// three steps. system sets the language the host reports.
		/// </summary>
		public MenuRun(bool boot = false, string dataPath = null, SystemLanguage system = SystemLanguage.English)
		{
			Host.Reset();
			Host.SystemLanguage = system;
			m_ownFolder = dataPath == null;
			// A fresh folder per run under the temp path, named with a GUID written without
			// dashes, so saves from one run don't reach another.
			Host.PersistentDataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "shadow-tests-" + Guid.NewGuid().ToString("N"));
			// Silences the game's log for the run; Dispose sets it back to writing to the console.
			Host.Log = s => { };
			// The game's statics outlive a scene, as in one run of the game: start each run clean.
			MgrCheckpoint.ContinueFromSave = false;
			MgrInput.Instance.EnableAllInput();
			MgrLanguage.currLanguage = Language.EnglishUS;
			MgrLevel.Instance.IsFirstLoad = true;
			SteamSavedGame.readComplete = null;
			// initializing is non-public and static, so it is set through reflection with a null
			// target.
			typeof(SteamSavedGame).GetField("initializing", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, true);
			if (boot) {
				ExampleScenes.Start(null);
			} else {
				ExampleScenes.Register();
				ExampleLevel.BuildAudio();
				MgrLevel.Instance.LoadMainMenu();
			}
			// A booted run takes no steps here, so the test sees the scene sequence from its first
			// frame.
			Host.Step(boot ? 0 : 3);
		}

		public void Record(params Type[] types)
		{
			foreach (Type type in types) {
				Messenger.Listen(type, m_messages.Add);
			}
		}

		public int Count<T>() where T : Message
		{
			// The is test also counts subclasses of T as T.
			return m_messages.FindAll(m => m is T).Count;
		}

		public void Dispose()
		{
			// The host is reset first, then the language and log go back to their defaults; the
			// own folder is removed last, and only if it exists, since a run need not write a
			// save.
			Host.Reset();
			MgrLanguage.currLanguage = Language.EnglishUS;
			Host.Log = Console.WriteLine;
			if (m_ownFolder && Directory.Exists(Host.PersistentDataPath)) {
				Directory.Delete(Host.PersistentDataPath, true);
			}
		}
	}

	// Presses each key once (down one frame, then up one frame).
	static void Press(params KeyCode[] keys)
	{
		foreach (KeyCode key in keys) {
			Host.SetKeys(key);
			Host.Step();
			Host.SetKeys();
			Host.Step();
		}
	}

	static void Wait(float seconds)
	{
		// Converts at 60 steps a second and truncates the fraction: Wait(6f) gives 360 steps,
		// Wait(0.01f) gives none.
		Host.Step((int)(seconds * 60f));
	}

	static GameObject Option(string screen, int index)
	{
		// Options are named after their screen plus an index under GUI/screen; the result is null
		// when that screen is not shown or the index is absent, which the PS4 test relies on.
		return GameObject.Find("GUI/" + screen + "/" + screen + " " + index);
	}

	// GUIMenuOptionTransform lifts the selected option.
	static bool Selected(GameObject option)
	{
		return option.transform.position.y > 5f;
	}

	static string TextOf(GameObject gob)
	{
		return gob.GetComponent<TextMesh>().text;
	}

	static bool Shown(string screen)
	{
		// GameObject.Find returns only active objects, so a hidden screen counts as not shown.
		return GameObject.Find("GUI/" + screen) != null;
	}

	static CameraMain Cam
	{
		// CameraMain sits on the main camera's parent, not on the camera itself.
		get { return Camera.main.transform.parent.GetComponent<CameraMain>(); }
	}

	[Fact]
	public void TheGameBootsThroughItsScenesToTheMainMenuOverTheFirstLevelInMenuMode()
	{
		using (new MenuRun(true)) {
			List<string> scenes = new List<string>();
			for (int i = 0; i < 400; ++i) {
				Host.Step();
				// A name is appended only when it differs from the last one, so the list is the
				// order of scenes visited across the 400 steps.
				if (scenes.Count == 0 || scenes[scenes.Count - 1] != Application.loadedLevelName) {
					scenes.Add(Application.loadedLevelName);
				}
			}
			Assert.Equal(new string[] { ExampleScenes.BOOT, ExampleScenes.PS4_INIT, MgrLevel.SCREEN_PUBLISHER, ExampleScenes.MAIN_MENU, "Level 01" }, scenes.ToArray());
			Assert.True(Shown("Main Menu"));
			Assert.Equal("Resume", TextOf(Option("Main Menu", 0)));
			Assert.True(Cam.IsInMenu);
			Assert.Equal(ExampleScenes.SCENIC_CAM_POS, Cam.transform.position);
			Assert.Equal(ExampleLevel.CHARACTER_START, MgrCharacter.Instance.activeCharacter.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void BootPicksTheLanguageOfTheSystemAndANamedSceneStartsThroughTheLoadingScreen()
	{
		using (new MenuRun(true, null, SystemLanguage.German)) {
			Host.Step(3);
			Assert.Equal(MgrLevel.SCREEN_PUBLISHER, Application.loadedLevelName);
			Assert.Equal(Language.German, MgrLanguage.currLanguage);
			Wait(6f);
			Assert.Equal("Resume", TextOf(Option("Main Menu", 0)));	// no German texts ship: English US's
			Assert.Empty(Host.Exceptions);
		}
		using (new MenuRun(true)) {
			Host.Step(3);
			Assert.Equal(Language.EnglishUS, MgrLanguage.currLanguage);
			// A named scene goes through the loading screen for one step before the level itself
			// loads.
			ExampleScenes.Start("Level 03");
			Host.Step();
			Assert.Equal(ExampleLevel.SCREEN_LOADING, Application.loadedLevelName);
			Host.Step();
			Assert.Equal("Level 03", Application.loadedLevelName);
		}
	}

	[Fact]
	public void TheArrowsMoveBetweenLinkedOptionsSkippingLockedOnesWithTheirSoundsAndLooks()
	{
		using (new MenuRun()) {
			int moves = 0, selects = 0;
			// Counts fires of the GUI's move and select sounds through callbacks on its trigger.
			MgrGUI.Instance.GetComponent<TriggerBase>().AddFireCallBack(MgrGUI.Instance.m_idAudioUiMove, () => ++moves);
			MgrGUI.Instance.GetComponent<TriggerBase>().AddFireCallBack(MgrGUI.Instance.m_idAudioUiSelect, () => ++selects);
			Assert.True(Selected(Option("Main Menu", 0)));
			Press(KeyCode.DownArrow);
			Assert.True(Selected(Option("Main Menu", 1)));
			Assert.False(Selected(Option("Main Menu", 0)));
			// Two Ups from option 1 pass option 0 and wrap to option 6, which makes three moves
			// counting the earlier Down.
			Press(KeyCode.UpArrow, KeyCode.UpArrow);
			Assert.True(Selected(Option("Main Menu", 6)));
			Assert.Equal(3, moves);
			Wait(1f);
			// After a second the colours have settled: the selected option shows the selected
			// colour, the others the normal one.
			Assert.Equal(new GUIMenuColour().selectedColour, Option("Main Menu", 6).GetComponent<TextMesh>().color);
			Assert.Equal(new GUIMenuColour().normalColour, Option("Main Menu", 0).renderer.material.color);

			// Input waits while a level loads
			ScreenLoading.hasFinished = false;
			Press(KeyCode.DownArrow);
			// Set back before asserting, so later presses are not held up by it.
			ScreenLoading.hasFinished = true;
			Assert.True(Selected(Option("Main Menu", 6)));

			// Three Downs from option 6 and Space open Load Chapter, the first select sound.
			Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space);
			Assert.Equal(1, selects);
			Assert.True(Shown("Load Chapter"));
			Assert.False(Shown("Main Menu"));
			// Levels are unlocked as the run of tests reached them
			int lastUnlocked = 20, lastLocked = 20;
			// Both loops scan down from index 20; an index i matches the option named Level i+1 in
			// two digits, so 4 gives "Level 05".
			while (!MgrLevel.Instance.IsLevelUnlocked(lastUnlocked)) {
				--lastUnlocked;
			}
			while (MgrLevel.Instance.IsLevelUnlocked(lastLocked)) {
				--lastLocked;
			}
			GameObject locked = GameObject.Find("GUI/Load Chapter/Level " + (lastLocked + 1).ToString("00"));
			Assert.True(locked.GetComponent<GUIMenuOption>().locked);
			Assert.Equal("?", TextOf(locked));
			Assert.Equal("Level 1", TextOf(GameObject.Find("GUI/Load Chapter/Level 01")));
			// One Up selects Back; a second Up skips the locked chapters and lands on the last
			// unlocked one.
			Press(KeyCode.UpArrow);
			Assert.True(Selected(GameObject.Find("GUI/Load Chapter/Back")));
			Press(KeyCode.UpArrow);
			Assert.True(Selected(GameObject.Find("GUI/Load Chapter/Level " + (lastUnlocked + 1).ToString("00"))));
			// Down returns to Back, and Space on it goes back to the main menu.
			Press(KeyCode.DownArrow, KeyCode.Space);
			Assert.True(Shown("Main Menu"));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ALockedOptionAtAChainsEndKeepsTheSelectionAndAMenuWithNoDefaultSelectsNone()
	{
		using (new MenuRun()) {
			GUIMenuOption resume = Option("Main Menu", 0).GetComponent<GUIMenuOption>();
			// Locked and unlinked upward, Resume ends the chain: Up from option 1 has nowhere to
			// go, and the selection stays.
			resume.locked = true;
			resume.m_above = null;
			Press(KeyCode.DownArrow, KeyCode.UpArrow);
			Assert.True(Selected(Option("Main Menu", 1)));
			GUIMenuOptionControl chapters = (GUIMenuOptionControl)GameObject.Find("GUI/Main Menu").GetComponent<GUIActionMainMenu>().m_loadChapter;
			// A default index of -1 leaves the chapter screen with nothing selected when it opens.
			chapters.m_defaultSelectionIndex = -1;
			Press(KeyCode.DownArrow, KeyCode.Space);
			Assert.True(Shown("Load Chapter"));
			Assert.False(Selected(GameObject.Find("GUI/Load Chapter/Level 01")));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ResumeLeavesTheMenuAndPansToTheCharacterThenPlayGoesOn()
	{
		using (MenuRun run = new MenuRun()) {
			run.Record(typeof(MessageGameResumeLast));
			// Two seconds in, the menu still holds the camera and the character cannot move.
			Wait(2f);
			Assert.True(Cam.IsInMenu);
			Assert.False(MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>().movable);
			Press(KeyCode.Space);
			Assert.Equal(1, run.Count<MessageGameResumeLast>());
			Assert.False(Shown("Main Menu"));
			// Twelve seconds cover the pan to the character; after it the character can move.
			Wait(12f);
			Assert.False(Cam.IsInMenu);
			Assert.False(Cam.IsPanning);
			Assert.True(MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	/// <summary>
	/// A bare object saved as a Transform memento at checkpoints, so its position comes back when a
	/// save is continued.
	/// </summary>
	static GameObject Crate()
	{
		GameObject crate = new GameObject("Crate");
		crate.AddComponent<SaveableFromCheckpoint>().m_type = MementoBase.Identifier.Transform;
		return crate;
	}

	[Fact]
	public void ContinuingAfterARestartLoadsTheSavedLevelAtItsCheckpointBehindTheMenu()
	{
		string folder;
		// The first run walks past the checkpoint and saves with a crate moved to (6, 0, 3); its
		// folder is kept, and a new one is swapped in before disposal, leaving the saved one for
		// the menu run below.
		using (LevelRun level = new LevelRun()) {
			Crate().transform.position = new Vector3(6f, 0f, 3f);
			level.StartLevel();
			level.Run(120, KeyCode.RightArrow);
			Assert.Equal(1, MgrSave.GetLastCheckpoint());
			folder = Host.PersistentDataPath;
			Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "shadow-tests-" + Guid.NewGuid().ToString("N"));
		}
		// The finally removes the kept folder even when an assertion fails, since MenuRun deletes
		// only folders it made itself.
		try {
			using (new MenuRun(false, folder)) {
				// Level 01 is registered again with a crate at its default place, so the asserted
				// position can only come from the save.
				Host.RegisterScene("Level 01", () => { ExampleLevel.Build(); Crate(); });
				MgrLevel.Instance.LoadMainMenu();
				// Six steps are enough for the menu to bring up the saved level behind it, at its
				// checkpoint.
				Host.Step(6);
				Assert.Equal("Level 01", Application.loadedLevelName);
				Assert.Equal(1, MgrCheckpoint.Instance.CurrCheckPointIndex);
				Assert.Equal(new Vector3(6f, 0f, 3f), GameObject.Find("Crate").transform.position);
				Assert.Equal(ExampleLevel.CHECKPOINT_POS.x, MgrCharacter.Instance.activeCharacter.transform.position.x, 2);
				Wait(2f);
				Assert.True(Cam.IsInMenu);
				Assert.Equal(ExampleScenes.SCENIC_CAM_POS, Cam.transform.position);
				Press(KeyCode.Space);
				Wait(12f);
				Assert.False(Cam.IsInMenu);
				Assert.Equal(ExampleLevel.CHECKPOINT_POS.x, Cam.transform.position.x, 1);
				Assert.True(MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>().movable);
				// ContinueFromSave is cleared once the continue has been used.
				Assert.False(MgrCheckpoint.ContinueFromSave);
			}
		} finally {
			Directory.Delete(folder, true);
		}
	}

	[Fact]
	public void NewGameStartsAtOnceWithNoSaveAndAsksFirstWithOne()
	{
		using (new MenuRun()) {
			Press(KeyCode.DownArrow, KeyCode.Space);
			Assert.False(Shown("Dialog Pop Up"));
			Wait(1.2f);
			Assert.Equal("Level 00", Application.loadedLevelName);
			Assert.Null(GameObject.Find("Checkpoint 1"));
		}
		using (new MenuRun()) {
			// With a checkpoint saved, New Game asks before overwriting it, and the dialog opens
			// with No selected.
			MgrSave.SaveCheckPoint(1, 1, string.Empty);
			Press(KeyCode.DownArrow, KeyCode.Space);
			Assert.True(Shown("Dialog Pop Up"));
			Assert.Equal("Start a new game? Your saved progress will be lost.", TextOf(GameObject.Find("GUI/Dialog Pop Up/Question")));
			Assert.Equal("Yes", TextOf(GameObject.Find("GUI/Dialog Pop Up/Yes")));
			Assert.Equal("No", TextOf(GameObject.Find("GUI/Dialog Pop Up/No")));
			Assert.True(Selected(GameObject.Find("GUI/Dialog Pop Up/No")));
			Press(KeyCode.Space);
			Assert.False(Shown("Dialog Pop Up"));
			Assert.True(Shown("Main Menu"));

			// Space reopens the dialog, Up moves from No to Yes, and Space confirms.
			Press(KeyCode.Space, KeyCode.UpArrow, KeyCode.Space);
			Wait(1.2f);
			Assert.Equal("Level 00", Application.loadedLevelName);
			Assert.False(MgrCheckpoint.ContinueFromSave);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void QuitAndEscapeAskFirstAndYesQuits()
	{
		using (new MenuRun()) {
			// Escape on the main menu opens the quit dialog, and Escape again closes it.
			Press(KeyCode.Escape);
			Assert.True(Shown("Dialog Pop Up"));
			Assert.Equal("Quit the game?", TextOf(GameObject.Find("GUI/Dialog Pop Up/Question")));
			Press(KeyCode.Escape);
			Assert.True(Shown("Main Menu"));
			Assert.False(Shown("Dialog Pop Up"));

			// Up from Resume reaches Quit; in the dialog Up moves from No to Yes.
			Press(KeyCode.UpArrow, KeyCode.Space);
			Assert.True(Shown("Dialog Pop Up"));
			Press(KeyCode.UpArrow, KeyCode.Space);
			Assert.True(Host.HasQuit);

			// The resume pop-up's Cancel goes back
			MgrGUI.Instance.LoadScreen(GameObject.Find("GUI").transform.Find("Resume Pop Up").GetComponent<GUIScreen>());
			Press(KeyCode.Space);
			Assert.False(Shown("Resume Pop Up"));
			Assert.True(Shown("Main Menu"));
		}
	}

	// Runs the example's program on these input lines, with these arguments; gives what it printed.
	static string RunExample(string input, params string[] args)
	{
		// Console streams are swapped for the call and put back in the finally, with the data-path
		// variable cleared, so a failing Main leaves no redirection behind for later tests.
		TextReader stdin = Console.In;
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetIn(new StringReader(input));
		Console.SetOut(output);
		Host.Log = Console.WriteLine;
		// The program gets the run's save folder through this environment variable.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Host.PersistentDataPath);
		try {
			Assert.Equal(0, Program.Main(args));
		} finally {
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
			Console.SetIn(stdin);
			Console.SetOut(stdout);
		}
		return output.ToString();
	}

	[Fact]
	public void TheExampleEndsWhenTheGameQuitsAndLoadsNoSceneTheBuildLacks()
	{
		// the program starts the game as the run's boot does
		using (new MenuRun(true)) {
			// The script waits, opens the quit dialog with Escape, moves to Yes and accepts; the
			// final line comes after the quit and must not show up in the output, which ends with
			// the screens line.
			string output = RunExample("wait 300\nEscape 1\nwait 1\nUpArrow 1\nwait 1\nSpace 1\nwait 1\nnot a line\n");
			Assert.True(Host.HasQuit);
			Assert.EndsWith("screens: Main Menu" + Environment.NewLine, output);
			Assert.DoesNotContain("not a line", output);
		}
		using (new MenuRun(true)) {
			// A scene the build lacks is reported, and the game stays on the loading screen.
			string output = RunExample("wait 5\n", "Level 99");
			Assert.Contains("Level 'Level 99' couldn't be loaded", output);
			Assert.Equal(ExampleLevel.SCREEN_LOADING, Application.loadedLevelName);
		}
	}

	[Fact]
	public void CreditsFadeOutToTheirSceneThenTheMainMenuComesBack()
	{
		using (new MenuRun()) {
			// Credits keep Level 01 loaded while they fade, then run their own scene and come back
			// to the main menu over Level 01.
			Press(KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Space);
			Assert.Equal("Level 01", Application.loadedLevelName);
			Wait(1.2f);
			Assert.Equal(ExampleScenes.CREDITS, Application.loadedLevelName);
			Wait(6f);
			Assert.Equal("Level 01", Application.loadedLevelName);
			Assert.True(Shown("Main Menu"));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AChapterOpensItsJournalPageAndAcceptLoadsIt()
	{
		using (LevelRun level = new LevelRun()) {
			level.Run(1);
			// NextLevel and StartLevel move the run on to Level 02.
			MgrLevel.Instance.NextLevel();
			level.StartLevel();
			Assert.Equal("Level 02", Application.loadedLevelName);
			// Escape pauses; two Downs and Space open the chapter list, then Down and Space open a
			// journal page.
			level.Run(1, KeyCode.Escape);
			Assert.True(Shown("Pause"));
			level.Run(1, KeyCode.DownArrow);
			level.Run(1, KeyCode.DownArrow);
			level.Run(1, KeyCode.Space);
			Assert.True(Shown("Pause Load Chapter"));
			level.Run(1, KeyCode.DownArrow);
			level.Run(1, KeyCode.Space);
			Assert.True(Shown("Pause Journal Page"));
			// The journal may be a clone or a scene object, so both names are tried.
			GameObject journal = GameObject.Find("Journal 2(Clone)") ?? GameObject.Find("Journal 2");
			Assert.NotNull(journal);
			Assert.Equal(2, journal.GetComponent<LoadJournalTexture>().m_journalIndex);
			// Back, and the page again: it waits for Accept
			level.Run(1, KeyCode.Escape);
			Assert.False(Shown("Pause Journal Page"));
			level.Run(1, KeyCode.Space);
			// Seventy idle frames leave the page open: nothing loads until Accept.
			level.Run(70);
			Assert.True(Shown("Pause Journal Page"));
			level.Run(1, KeyCode.Space);
			level.Run(70);
			Assert.Equal("Level 02", Application.loadedLevelName);
			// A chapter load counts as a first load and puts the character back at the start.
			Assert.True(MgrLevel.Instance.IsFirstLoad);
			Assert.Equal(ExampleLevel.CHARACTER_START, level.Character.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AcceptAgainWhileTheLastChapterFadesOutLoadsItOnceInLoopMode()
	{
		using (LevelRun level = new LevelRun()) {
			// Loop mode, unlocked before the level starts, changes where the last chapter leads.
			MgrLevel.Instance.UnlockLoopMode();
			level.StartLevel();
			// Escape, two Downs and Space open the chapter list; two Ups reach the last chapter
			// and Space opens its page.
			foreach (KeyCode key in new KeyCode[] { KeyCode.Escape, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space, KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.Space }) {
				level.Run(1, key);
			}
			Assert.True(Shown("Pause Journal Page"));
			level.Record(typeof(MessageStartFadeout));
			// Two Accepts one frame apart start only one fade-out, and the load goes to the fake
			// ending scene.
			level.Run(1, KeyCode.Space);
			level.Run(1, KeyCode.Space);
			level.Run(70);
			Assert.Equal(1, level.Count<MessageStartFadeout>());
			Assert.Equal(ExampleScenes.FAKE_ENDING, Application.loadedLevelName);
			Assert.True(MgrSave.IsInLoopMode());
		}
	}

	[Fact]
	public void PauseOpensThePauseScreenWhoseOptionsResumeRestartAndLeaveForTheMainMenu()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Run(60, KeyCode.RightArrow);
			// Recording starts after the walk, so only the pause and unpause messages of the menu
			// are counted.
			level.Record(typeof(MessageGamePause), typeof(MessageGameUnpause));
			level.Run(1, KeyCode.Escape);
			Assert.Equal(1, level.Count<MessageGamePause>());
			Assert.True(Shown("Pause"));
			// The HUD stays shown under the pause screen.
			Assert.True(Shown("HUD"));
			Assert.Equal("Resume", TextOf(Option("Pause", 0)));
			level.Run(1, KeyCode.Space);
			Assert.Equal(1, level.Count<MessageGameUnpause>());
			Assert.False(Shown("Pause"));

			// Escape closes it too; Settings opens its screen and Escape comes back
			level.Run(1, KeyCode.Escape);
			// This Escape closes the pause screen; the next reopens it, and two Ups with Space
			// reach Settings.
			level.Run(1, KeyCode.Escape);
			Assert.False(Shown("Pause"));
			level.Run(1, KeyCode.Escape);
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.Space);
			Assert.True(Shown("Pause Settings"));
			level.Run(1, KeyCode.Escape);
			Assert.True(Shown("Pause"));

			// Restart asks, then reloads the level from its start
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.Space);
			Assert.Equal("Restart the level?", TextOf(GameObject.Find("GUI/Dialog Pop Up/Question")));
			// Up moves the dialog from No to Yes, Space confirms, and 70 frames cover the reload.
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.Space);
			level.Run(70);
			Assert.Equal("Level 01", Application.loadedLevelName);
			Assert.Equal(ExampleLevel.CHARACTER_START, level.Character.transform.position);
			Assert.True(MgrLevel.Instance.IsFirstLoad);

			// Main menu asks, then enters the main menu over the level
			level.StartLevel();
			level.Run(1, KeyCode.Escape);
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.Space);
			Assert.Equal("Return to the main menu?", TextOf(GameObject.Find("GUI/Dialog Pop Up/Question")));
			level.Run(1, KeyCode.UpArrow);
			level.Run(1, KeyCode.Space);
			level.Run(70);
			Assert.Equal("Level 01", Application.loadedLevelName);
			Assert.True(Shown("Main Menu"));
			Assert.True(Cam.IsInMenu);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void SettingsSetTheVolumeQualityResolutionAndWindowAndSaveThem()
	{
		using (new MenuRun()) {
			// Host.Build adds a sun with GlobalLightShadowDisable to the current scene; its
			// shadows start Hard.
			Host.Build(() => {
				GameObject sun = ExampleLevel.Make("Sun");
				sun.AddComponent<Light>();
				sun.AddComponent<GlobalLightShadowDisable>();
			});
			Assert.Equal(LightShadows.Hard, GameObject.Find("Sun").light.shadows);
			Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space);
			Assert.True(Shown("Settings"));

			// Volume: the arrows show while it takes the input; Down and Left lower, Accept saves, Cancel puts the saved one back
			GameObject volume = Option("Settings", 0);
			Press(KeyCode.Space);
			Assert.True(volume.transform.Find("Arrow Left").renderer.enabled);
			// Each press changes the volume by 0.1: two Lefts and a Down take it to 0.7, shown as
			// "70".
			Press(KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.DownArrow);
			float lowered = AudioManager.Instance.GetMasterVolume();
			Assert.Equal(0.7f, lowered, 3);
			Assert.Equal("70", TextOf(volume.transform.Find("Value").gameObject));
			Press(KeyCode.Space);
			Assert.False(volume.transform.Find("Arrow Left").renderer.enabled);
			Assert.Equal(lowered, MgrSave.GetVolume());
			// Accept again, then Up, raises it to 0.8 without saving; Escape then puts back the
			// saved 0.7.
			Press(KeyCode.Space, KeyCode.UpArrow);
			Assert.Equal(0.8f, AudioManager.Instance.GetMasterVolume(), 3);
			Press(KeyCode.Escape);
			Assert.Equal(lowered, AudioManager.Instance.GetMasterVolume());
			Assert.Equal("70", TextOf(volume.transform.Find("Value").gameObject));
			Assert.True(Shown("Settings"));
			// Right raises, from the saved value
			Press(KeyCode.Space, KeyCode.RightArrow);
			Assert.Equal(0.8f, AudioManager.Instance.GetMasterVolume(), 3);
			Press(KeyCode.Escape);

			// Quality: the value shows while selected; Accept sets and saves it, and the light's shadows follow
			Press(KeyCode.DownArrow, KeyCode.Space, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow);
			// While Left is held, the arrow is drawn at half alpha; it goes back to full once
			// released.
			GameObject arrow = Option("Settings", 1).transform.Find("Arrow Left").gameObject;
			Host.SetKeys(KeyCode.LeftArrow);
			Host.Step();
			Assert.Equal(0.5f, arrow.renderer.material.color.a);
			Host.SetKeys();
			Host.Step();
			Assert.Equal(1f, arrow.renderer.material.color.a);
			Assert.True(Option("Settings", 1).transform.Find("Quality 1").renderer.enabled);
			Assert.False(Option("Settings", 1).transform.Find("Quality 5").renderer.enabled);
			Press(KeyCode.Space);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(1, MgrSave.GetGraphicsQuality());
			// Quality 1 turns the sun's shadows off.
			Assert.Equal(LightShadows.None, GameObject.Find("Sun").light.shadows);

			// Resolution: 1024 x 768, and the GUI rescales to 4:3
			Press(KeyCode.DownArrow, KeyCode.Space);
			// Five Lefts step down to 1024 x 768; two steps after Accept let the new size take
			// effect.
			for (int i = 0; i < 5; ++i) {
				Press(KeyCode.LeftArrow);
			}
			Press(KeyCode.Space);
			Host.Step(2);
			Assert.Equal(1024, UnityEngine.Screen.width);
			Assert.Equal(new Vector2(1024, 768), MgrSave.GetScreenResolution());
			// The GUI's x scale is the aspect over 1.778: 1024 / 768 = 1.333, and 1.333 / 1.778 is
			// about 0.75.
			Assert.Equal(1024f / 768f / 1.778f, GameObject.Find("GUI/Settings").transform.localScale.x, 3);

			// Windowed
			Press(KeyCode.DownArrow, KeyCode.Space, KeyCode.LeftArrow, KeyCode.Space);
			Assert.False(UnityEngine.Screen.fullScreen);
			Assert.False(MgrSave.GetIsFullScreen());

			Press(KeyCode.Escape);
			Assert.True(Shown("Main Menu"));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ALanguageIsSavedAndTheMainMenuComesBackInItThroughTheEmptyScene()
	{
		using (new MenuRun()) {
			Texture logo = new Texture2D(4, 4);
			// The French logo is registered first, so the main menu picks it up once it comes back
			// in French.
			Host.RegisterResource("Title/fr/Logo", logo);
			// The language in use goes back to the main menu, as Cancel does
			Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space);
			Assert.True(Shown("Language"));
			// One step lets the Language screen select its default, the language in use.
			Host.Step();
			Assert.True(Selected(Option("Language", 0)));
			Press(KeyCode.Space);
			Assert.False(Shown("Language"));
			// m_guiStack is private, so it is read through reflection to check that only Main Menu
			// is left on it.
			Stack<GUIScreen> stack = (Stack<GUIScreen>)typeof(MgrGUI).GetField("m_guiStack", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(MgrGUI.Instance);
			Assert.Equal(new[] { "Main Menu" }, Array.ConvertAll(stack.ToArray(), screen => screen.name));
			Assert.Equal(Language.EnglishUS, MgrLanguage.currLanguage);

			Press(KeyCode.Space);
			Assert.True(Shown("Language"));
			Host.Step();
			// Four Downs reach French; choosing it saves its index and reloads the menu through
			// the empty scene.
			Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.Space);
			Assert.Equal(Language.French, MgrLanguage.currLanguage);
			Assert.Equal((int)Language.French, MgrSave.GetLanguage());
			List<string> scenes = new List<string>();
			// Ninety steps, keeping each scene name the first time it shows up.
			for (int i = 0; i < 90; ++i) {
				Host.Step();
				if (!scenes.Contains(Application.loadedLevelName)) {
					scenes.Add(Application.loadedLevelName);
				}
			}
			Assert.Contains(ExampleScenes.EMPTY, scenes);
			Assert.Equal("Level 01", Application.loadedLevelName);
			Assert.Equal("Reprendre", TextOf(Option("Main Menu", 0)));
			Assert.Same(logo, GameObject.Find("GUI/Main Menu/Logo").renderer.material.mainTexture);
			Press(KeyCode.Escape);
			Assert.Equal("Quitter le jeu ?", TextOf(GameObject.Find("GUI/Dialog Pop Up/Question")));
			Assert.Equal("Non", TextOf(GameObject.Find("GUI/Dialog Pop Up/No")));

			// A journal page in Russian: its texture and its font
			MgrLanguage.currLanguage = Language.Russian;
			Texture page = new Texture2D(4, 4);
			Host.RegisterResource("Journal Pages/ru/Level02", page);
			GameObject journal = (GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Journals/Journal 2"));
			// One step lets the journal pick its Russian texture and font.
			Host.Step();
			Assert.Same(page, journal.renderer.material.mainTexture);
			Assert.Same(journal.GetComponent<JournalRussian>().referenceFont, journal.GetComponentInChildren<TextMesh>().font);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ThePS4MainMenuActsAsTheMainMenuWithoutItsLanguageOption()
	{
		using (new MenuRun()) {
			// The main menu scene is registered again to build its PS4 variant, then loaded.
			Host.RegisterScene(ExampleScenes.MAIN_MENU, () => ExampleScenes.BuildMainMenu(true));
			MgrLevel.Instance.LoadMainMenu();
			Host.Step(3);
			Assert.NotNull(GameObject.Find("GUI").GetComponentInChildren<GUIActionMainMenuPS4>());
			// Three Downs reach option 4, Credits; no option 3 exists, since the language option
			// is left out.
			Press(KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.DownArrow);
			Assert.True(Selected(Option("Main Menu", 4)));
			Assert.Equal("Credits", TextOf(Option("Main Menu", 4)));
			Assert.Null(Option("Main Menu", 3));
			Press(KeyCode.UpArrow, KeyCode.Space);
			Assert.True(Shown("Load Chapter"));
			Press(KeyCode.Escape);
			Assert.True(Shown("Main Menu"));
			Press(KeyCode.DownArrow, KeyCode.Space);
			Wait(1.2f);
			Assert.Equal(ExampleScenes.CREDITS, Application.loadedLevelName);
			Wait(6f);
			Assert.NotNull(GameObject.Find("GUI").GetComponentInChildren<GUIActionMainMenuPS4>());
			// After the credits the PS4 menu is back; Down and Space start a new game in Level 00.
			Press(KeyCode.DownArrow, KeyCode.Space);
			Wait(1.2f);
			Assert.Equal("Level 00", Application.loadedLevelName);
			Assert.Empty(Host.Exceptions);
		}
	}
}
