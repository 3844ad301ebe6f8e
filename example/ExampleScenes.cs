// The host's part of the game's scenes, as a build holds them: their order, and the objects of each scene built in code
// from the game's own classes. The levels are ExampleLevel's; their GUI and the main menu's are built here.
using System.Collections.Generic;
using UnityEngine;

public static class ExampleScenes
{
	public const string BOOT = "Screen Steam Init";
	public const string PS4_INIT = "Screen PS4 Init";
	public const string MAIN_MENU = "Screen Main Menu";
	public const string LEVEL_00 = "Level 00";
	public const string CREDITS = "Screen Credits";
	public const string EMPTY = "Screen Empty";
	public const string FAKE_ENDING = "Cutscene Ending (Fake)";
	public static readonly Vector3 SCENIC_CAM_POS = new Vector3(4f, 12f, -10f);

	// Registers every scene in the build's order: the boot scenes, the main menu, the loading screen, the levels, then the rest.
	public static void Register()
	{
		List<string> scenes = new List<string>();
		Add(scenes, BOOT, () => ExampleLevel.Make("Steam").AddComponent<SteamInit>());
		Add(scenes, PS4_INIT, () => ExampleLevel.Make("Save Load Init").AddComponent<PS4SaveLoadInit>());
		Add(scenes, MgrLevel.SCREEN_PUBLISHER, BuildSplash);
		Add(scenes, MAIN_MENU, () => BuildMainMenu(false));
		Add(scenes, ExampleLevel.SCREEN_LOADING, () => ExampleLevel.Make("Screen Loading").AddComponent<ScreenLoading>());
		Add(scenes, LEVEL_00, BuildLevel00);
		foreach (KeyValuePair<string, int> level in MgrLevel.LEVELS) {
			Add(scenes, level.Key, ExampleLevel.Build);
		}
		Add(scenes, FAKE_ENDING, BuildFakeEnding);
		Add(scenes, CREDITS, BuildCredits);
		Add(scenes, EMPTY, BuildEmpty);
		Host.SetSceneList(scenes.ToArray());
	}

	static void Add(List<string> scenes, string name, System.Action build)
	{
		scenes.Add(name);
		Host.RegisterScene(name, build);
	}

	// With no scene named, starts at the first scene as the game does; else at that scene through MgrLevel.
	public static void Start(string sceneName)
	{
		Register();
		if (sceneName == null) {
			Application.LoadLevel(0);
			return;
		}
		ExampleLevel.BuildAudio();
		MgrLevel.Instance.IsFirstLoad = true;
		MgrLevel.Instance.LoadLevel(sceneName);
	}

	static void BuildSplash()
	{
		ExampleLevel.BuildAudio();
		GameObject splash = ExampleLevel.Make("Splash Sprite");
		splash.AddComponent<MeshRenderer>();
		AnimTextureSplash anim = splash.AddComponent<AnimTextureSplash>();
		anim.m_firstFrame = 0;
		anim.m_lastFrame = 50;
		LoadMainMenuAfter(splash, 3f);
	}

	static void BuildCredits()
	{
		ExampleLevel.BuildAudio();
		GameObject credits = Text("Credits", null, Vector3.zero, null, 0);
		credits.GetComponent<TextMesh>().text = "Light and shadow";
		LoadMainMenuAfter(credits, 5f);
	}

	// The fake ending that Load Chapter's last level loads: the cutscene, ended by its "endlevel" or by Cancel, over a fading GUI.
	static void BuildFakeEnding()
	{
		BuildAudioCameraAndGUI();
		GameObject ending = ExampleLevel.Make("Fake Ending");
		ending.AddComponent<TriggerBase>();
		ending.AddComponent<CutsceneFakeEnding>();
	}

	static void BuildEmpty()
	{
		ExampleLevel.BuildAudio();
		ExampleLevel.Make("Clear GUI").AddComponent<ClearGUIPrefab>();
	}

	// After the delay, a spawned ClearGUIPrefab drops the GUI and enters the main menu.
	static void LoadMainMenuAfter(GameObject gob, float delay)
	{
		GameObject loader = ExampleLevel.Make("Main Menu Loader");
		loader.AddComponent<ClearGUIPrefab>();
		loader.SetActive(false);
		gob.AddComponent<TriggerBase>();
		TriggerElement spawn = new TriggerElement("spawnPrefab");
		spawn.delay = delay;
		gob.AddComponent<TriggerOnEnable>().m_triggerData.triggers = new TriggerElement[] { spawn };
		BhvrSpawnPrefab spawner = gob.AddComponent<BhvrSpawnPrefab>();
		spawner.m_prefab = loader;
		spawner.m_poolSize = 1;
	}

	// The first level's story start: the example level with no checkpoint (it is not one of MgrLevel.LEVELS), ending in "Level 01".
	static void BuildLevel00()
	{
		ExampleLevel.Build();
		GameObject.Find("Checkpoint 1").SetActive(false);
		GameObject.Find("Exit").GetComponent<BhvrEndLevel>().m_levelName = "Level 01";
	}

	// The main menu: its GUI, kept into the level that its ScreenLoading then loads (MgrLevel.LoadMainMenu stored it).
	public static void BuildMainMenu(bool ps4)
	{
		GameObject gui = BuildAudioCameraAndGUI();
		gui.GetComponent<MgrGUI>().m_persistToNextScreen = true;
		BuildScreens(gui, true, ps4);

		ExampleLevel.Make("Screen Loading").AddComponent<ScreenLoading>();
	}

	// A scene without a level: the audio, a main camera and the GUI.
	static GameObject BuildAudioCameraAndGUI()
	{
		ExampleLevel.BuildAudio();
		GameObject cam = ExampleLevel.Make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		return ExampleLevel.BuildGUI();
	}

	// The GUI's screens: a level's HUD, or the main menu's screens; both with the pause screen, its screens and the dialog.
	public static void BuildScreens(GameObject gui, bool mainMenu, bool ps4 = false)
	{
		MgrGUI mgr = gui.GetComponent<MgrGUI>();
		GUIMenuOptionControl dialog = BuildDialog(gui);
		GUIMenuOptionControl pause = Menu(gui, "Pause", GUIScreenType.PopUp, "pause", 5);
		GUIActionPause pauseAction = pause.gameObject.AddComponent<GUIActionPause>();
		pauseAction.m_dialogPopUp = dialog;
		pauseAction.m_loadChapter = BuildLoadChapter(gui, pause, dialog, "Pause ");
		pauseAction.m_settings = BuildSettings(gui, pause, "Pause ");
		pauseAction.m_optionResumeGame = pause.m_menuOptions[0].gameObject;
		pauseAction.m_optionRestartGame = pause.m_menuOptions[1].gameObject;
		pauseAction.m_optionLoadChapter = pause.m_menuOptions[2].gameObject;
		pauseAction.m_optionSettings = pause.m_menuOptions[3].gameObject;
		pauseAction.m_optionToMainMenu = pause.m_menuOptions[4].gameObject;
		pauseAction.m_body = ExampleLevel.Make("Body", pause.transform);
		mgr.m_pauseScreen = pause;

		if (!mainMenu) {
			mgr.m_startingScreen = Screen<GUIScreen>(gui, "HUD", GUIScreenType.Frame);
			return;
		}

		GUIMenuOptionControl menu = Menu(gui, "Main Menu", GUIScreenType.Screen, "main menu", ps4 ? 5 : 7);
		GameObject logo = ExampleLevel.Make("Logo", menu.transform, new Vector3(0f, 0f, 200f));
		logo.AddComponent<MeshRenderer>();
		LoadLocalizedTexture logoTexture = logo.AddComponent<LoadLocalizedTexture>();
		logoTexture.m_folder = "Title";
		logoTexture.m_file = "Logo";
		logoTexture.m_mode = LoadLocalizedTexture.LoadMode.LoadOnEnable;
		GUIMenuOptionControl language = Menu(gui, "Language", GUIScreenType.Screen, null, MgrLanguage.FullName.Length);
		for (int i = 0; i < MgrLanguage.FullName.Length; ++i) {
			language.m_menuOptions[i].GetComponent<TextMesh>().text = MgrLanguage.FullName[i];
		}
		GUIActionLanguage languageAction = language.gameObject.AddComponent<GUIActionLanguage>();
		languageAction.m_objectsToHide = new GameObject[0];
		languageAction.m_backToScreen = menu;
		GUIScreen loadChapter = BuildLoadChapter(gui, menu, dialog, "");
		GameObject[] options = new GameObject[menu.m_menuOptions.Count];
		for (int i = 0; i < options.Length; ++i) {
			options[i] = menu.m_menuOptions[i].gameObject;
		}
		if (ps4) {
			// Resume, New Game, Load Chapter, Language (dropped by the PS4 menu), Credits
			options[4].GetComponent<UITextSetter>().m_index = 5;
			GUIActionMainMenuPS4 actionPS4 = menu.gameObject.AddComponent<GUIActionMainMenuPS4>();
			actionPS4.m_dialogPopUp = dialog;
			actionPS4.m_loadChapter = loadChapter;
			actionPS4.m_language = language;
			actionPS4.m_USlanguage = language;
			actionPS4.m_objResumeGame = options[0];
			actionPS4.m_objNewGame = options[1];
			actionPS4.m_objLoadChapter = options[2];
			actionPS4.m_objLanguage = options[3];
			actionPS4.m_objCredits = options[4];
		} else {
			GUIActionMainMenu action = menu.gameObject.AddComponent<GUIActionMainMenu>();
			action.m_dialogPopUp = dialog;
			action.m_loadChapter = loadChapter;
			action.m_language = language;
			action.m_settings = BuildSettings(gui, menu, "");
			action.m_objResumeGame = options[0];
			action.m_objNewGame = options[1];
			action.m_objLoadChapter = options[2];
			action.m_objLanguage = options[3];
			action.m_objSettings = options[4];
			action.m_objCredits = options[5];
			action.m_objQuit = options[6];
		}
		GUIMenuOptionControl resume = Menu(gui, "Resume Pop Up", GUIScreenType.PopUp, "resume pop up", 1);
		resume.m_menuOptions[0].name = "Cancel";
		resume.gameObject.AddComponent<GUIActionResumePopUp>();
		mgr.m_startingScreen = menu;
	}

	static GUIMenuOptionControl BuildDialog(GameObject gui)
	{
		GUIMenuOptionControl dialog = Screen<GUIMenuOptionControl>(gui, "Dialog Pop Up", GUIScreenType.PopUp);
		GUIDialogPopUp popUp = dialog.gameObject.AddComponent<GUIDialogPopUp>();
		popUp.m_dialogText = Text("Question", dialog.transform, new Vector3(0f, 0f, 100f), "dialog question", 0).GetComponent<TextMesh>();
		popUp.m_dialogOption = Option(null, "Option", "dialog option", 0).gameObject;
		popUp.m_dialogOption.transform.parent = dialog.transform;
		popUp.m_dialogOption.SetActive(false);
		return dialog;
	}

	// Load Chapter: a level each (locked until reached), then Back; a level opens its journal page. The pause's are named "Pause ...".
	static GUIScreen BuildLoadChapter(GameObject gui, GUIScreen back, GUIScreen dialog, string prefix)
	{
		GUIMenuOptionControl chapters = Menu(gui, prefix + "Load Chapter", GUIScreenType.Screen, "chapters", MgrLevel.LEVELS.Count + 1);
		int i = 0;
		foreach (string level in MgrLevel.LEVELS.Keys) {
			chapters.m_menuOptions[i].name = level;
			chapters.m_menuOptions[i++].gameObject.AddComponent<GUIMenuLevelAutoLock>();
		}
		chapters.m_menuOptions[i].name = "Back";

		GUIScreen page = Screen<GUIScreen>(gui, prefix + "Journal Page", GUIScreenType.PopUp);
		GUIActionLevelPreview preview = page.gameObject.AddComponent<GUIActionLevelPreview>();
		preview.m_backToScreen = chapters;
		preview.m_journalPrefabs = new GameObject[MgrLevel.LEVELS.Count];
		Font cyrillic = new Font();
		cyrillic.material = new Material();
		for (int j = 0; j < preview.m_journalPrefabs.Length; ++j) {
			GameObject journal = ExampleLevel.Make("Journal " + (j + 1));
			journal.AddComponent<MeshRenderer>();
			journal.AddComponent<LoadJournalTexture>().m_journalIndex = j + 1;
			journal.AddComponent<JournalRussian>().referenceFont = cyrillic;
			Text("Notes", journal.transform, Vector3.zero, null, 0);
			Host.RegisterResource("Journals/Journal " + (j + 1), journal);
			preview.m_journalPrefabs[j] = journal;
		}

		GUIActionLoadChapter action = chapters.gameObject.AddComponent<GUIActionLoadChapter>();
		action.m_journalPagePopUp = page;
		action.m_dialogPopUp = dialog;
		action.m_backToScreen = back;
		return chapters;
	}

	// Settings: each row is its own screen (a Frame over the settings), then Default and OK.
	static GUIScreen BuildSettings(GameObject gui, GUIScreen back, string prefix)
	{
		GUIMenuOptionControl settings = Menu(gui, prefix + "Settings", GUIScreenType.Screen, "settings", 6);
		GUIActionSettings action = settings.gameObject.AddComponent<GUIActionSettings>();
		action.m_backMenu = back;
		action.m_objDefault = settings.m_menuOptions[4].gameObject;
		action.m_objOK = settings.m_menuOptions[5].gameObject;

		GameObject volume = settings.m_menuOptions[0].gameObject;
		action.m_subMenuVolume = Row<GUIMenuSlider>(volume);
		volume.AddComponent<GUIActionVolume>().m_value = Text("Value", volume.transform, new Vector3(300f, 0f, 0f), null, 0);

		GameObject quality = settings.m_menuOptions[1].gameObject;
		action.m_subMenuQuality = Row<GUIMenuOptionControl>(quality);
		quality.AddComponent<GUIActionSettingsQuality>().m_qualityOption = Choice(quality, "Quality", null, 0).gameObject;

		GameObject resolution = settings.m_menuOptions[2].gameObject;
		action.m_subMenuResolution = Row<GUIMenuOptionControl>(resolution);
		resolution.AddComponent<GUIActionSettingsResolution>().m_resolutionOption = Choice(resolution, "Res", null, 0).gameObject;

		GameObject windowed = settings.m_menuOptions[3].gameObject;
		GUIMenuOptionControl windowedCtrl = Row<GUIMenuOptionControl>(windowed);
		action.m_subMenuWindowed = windowedCtrl;
		GUIMenuOption windowedOption = Choice(windowed, "Display 0", "display", 0);
		GUIMenuOption fullScreenOption = Choice(windowed, "Display 1", "display", 1);
		windowedOption.m_right = fullScreenOption;
		fullScreenOption.m_left = windowedOption;
		windowedCtrl.m_menuOptions.Add(windowedOption);
		windowedCtrl.m_menuOptions.Add(fullScreenOption);
		windowed.AddComponent<GUIActionSettingsWindowed>();
		return settings;
	}

	// A settings row as a screen: its arrows show while it takes the input.
	static T Row<T>(GameObject row) where T : GUIScreen
	{
		T screen = row.AddComponent<T>();
		screen.m_type = GUIScreenType.Frame;
		GUIMenuArrowsLR arrows = row.AddComponent<GUIMenuArrowsLR>();
		arrows.m_arrowLeft = ExampleLevel.Make("Arrow Left", row.transform, new Vector3(200f, 0f, 0f));
		arrows.m_arrowLeft.AddComponent<MeshRenderer>();
		arrows.m_arrowRight = ExampleLevel.Make("Arrow Right", row.transform, new Vector3(500f, 0f, 0f));
		arrows.m_arrowRight.AddComponent<MeshRenderer>();
		return screen;
	}

	// A value of a settings row: shown only while selected.
	static GUIMenuOption Choice(GameObject row, string name, string key, int index)
	{
		GameObject gob = Text(name, row.transform, new Vector3(350f, 0f, 0f), key, index);
		gob.AddComponent<GUIMenuOptionTextRenderToggle>();
		return gob.AddComponent<GUIMenuOption>();
	}

	// A screen waits inactive until MgrGUI loads it; a frame (the HUD) is always shown.
	static T Screen<T>(GameObject gui, string name, GUIScreenType type) where T : GUIScreen
	{
		GameObject gob = ExampleLevel.Make(name, gui.transform);
		gob.SetActive(type == GUIScreenType.Frame);
		T screen = gob.AddComponent<T>();
		screen.m_type = type;
		gob.AddComponent<GUIScale>();
		return screen;
	}

	// A menu screen with its options in a column (the last leads back to the first), their texts entries 0.. of the key.
	static GUIMenuOptionControl Menu(GameObject gui, string name, GUIScreenType type, string key, int count)
	{
		GUIMenuOptionControl control = Screen<GUIMenuOptionControl>(gui, name, type);
		GUIMenuColour colours = new GUIMenuColour();
		GUIMenuScale scale = new GUIMenuScale();
		for (int i = 0; i < count; ++i) {
			GUIMenuOption option = Option(control.transform, name + " " + i, key, i);
			option.GetComponent<GUIMenuOptionTextColour>().m_colourScheme = colours;
			option.GetComponent<GUIMenuOptionTransform>().m_scaleScheme = scale;
			option.gameObject.AddComponent<GUIMenuOptionColour>().m_colourScheme = colours;
			option.transform.localPosition = new Vector3(0f, 0f, -60f * i);
			control.m_menuOptions.Add(option);
		}
		for (int i = 0; i < count; ++i) {
			control.m_menuOptions[i].m_below = control.m_menuOptions[(i + 1) % count];
			control.m_menuOptions[(i + 1) % count].m_above = control.m_menuOptions[i];
		}
		return control;
	}

	static GUIMenuOption Option(Transform parent, string name, string key, int index)
	{
		GameObject gob = Text(name, parent, Vector3.zero, key, index);
		GUIMenuOptionTextColour colour = gob.AddComponent<GUIMenuOptionTextColour>();
		colour.m_colourScheme = new GUIMenuColour();
		gob.AddComponent<GUIMenuOptionTransform>().m_scaleScheme = new GUIMenuScale();
		return gob.AddComponent<GUIMenuOption>();
	}

	static GameObject Text(string name, Transform parent, Vector3 position, string key, int index)
	{
		GameObject gob = ExampleLevel.Make(name, parent, position);
		gob.AddComponent<MeshRenderer>();
		gob.AddComponent<TextMesh>();
		if (key != null) {
			UITextSetter setter = gob.AddComponent<UITextSetter>();
			setter.m_key = key;
			setter.m_index = index;
		}
		return gob;
	}
}
