/*
 * Tests of small components driven inside a LevelRun. Controller detection is expected to switch
 * both the input manager and the prompts from keyboard to Xbox, and the controller axes are
 * expected to walk the character. A title object is expected to outlive scene loads until Level
 * 01, the version text is expected to be filled in, and a set of components is expected to take
 * themselves away. Each test builds objects in Host.Build, advances frames with level.Run or
 * Host.Step, then checks scene state and the log.
 */
using UnityEngine;
using Xunit;

public class SmallPartTests
{
	/// <summary>
	/// Builds a platform prompt under the given parent; the tests look up the loaded child by the
	/// keyboard or Xbox string, so each string doubles as the name to find.
	/// </summary>
	static PlatformSpecificLoadPrefab Prompt(Transform parent)
	{
		PlatformSpecificLoadPrefab prompt = ExampleLevel.Make("Prompt").AddComponent<PlatformSpecificLoadPrefab>();
		prompt.m_parentTransform = parent;
		prompt.m_keyboard = "Prompt Keyboard";
		prompt.m_xbox = "Prompt Xbox";
		return prompt;
	}

	[Fact]
	public void AJoystickThatAppearsAddsTheControllerSchemeWhoseAxesWalkTheCharacter()
	{
		using (LevelRun level = new LevelRun()) {
			// The finally puts hasController back to false whatever the assertions do, so the
			// controller state set by the joystick is not left on the shared MgrInput instance.
			try {
				Transform prompts = ExampleLevel.Make("Prompts").transform;
				// This prompt is built before any joystick name is set, so it is expected to load
				// the keyboard variant.
				Host.Build(() => {
					ExampleLevel.Make("Controller Detection").AddComponent<ControllerDetection>();
					Prompt(prompts);
				});
				level.StartLevel();
				Assert.NotNull(prompts.Find("Prompt Keyboard"));
				Assert.False(MgrInput.Instance.IsUsingController);

				// After one frame with a controller name present, ControllerDetection is expected
				// to switch on controller use; a fresh prompt then shows that later prompts pick
				// the Xbox variant.
				Host.SetJoystickNames("Controller (Xbox 360 For Windows)");
				level.Run(1);
				Assert.True(MgrInput.Instance.IsUsingController);
				Host.Build(() => Prompt(prompts));
				Assert.NotNull(prompts.Find("Prompt Xbox"));

				Vector3 start = level.Character.transform.position;
				// Horizontal at 0.8 for 30 frames, then 0.3 for 10, must carry the character more
				// than 0.5 right. A Vertical of -1 is then expected to raise z by more than 0.5
				// while x stays equal to one decimal.
				Host.SetAxis("Horizontal", 0.8f);
				level.Run(30);
				Host.SetAxis("Horizontal", 0.3f);
				level.Run(10);
				Vector3 walked = level.Character.transform.position;
				Assert.True(walked.x > start.x + 0.5f);
				Host.SetAxis("Vertical", -1f);
				level.Run(30);
				Host.SetAxis("Vertical", 0f);
				level.Run(10);
				Assert.True(level.Character.transform.position.z > walked.z + 0.5f);
				Assert.Equal(walked.x, level.Character.transform.position.x, 1);
			} finally {
				MgrInput.Instance.hasController = false;
			}
		}
	}

	[Fact]
	public void TheTitleStaysThroughLoadsUntilLevel01AndAHelperLoadsItsScene()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject title = null;
			Host.Build(() => {
				// The title starts under the GUI object; one frame later it is expected to sit at
				// the root with no parent.
				title = ExampleLevel.Make("Title", GameObject.Find("GUI").transform);
				title.AddComponent<LoadingTitleAfter00>();
				ExampleLevel.Make("Loader").AddComponent<HelperLoadScene>();
			});
			level.Run(1);
			Assert.Null(title.transform.parent);
			// The first loader keeps its default scene, and the test steps frames until Level 02
			// is the loaded level.
			while (Application.loadedLevelName != "Level 02") {
				Host.Step();
			}
			level.Run(2);
			// Written as title != null rather than Assert.NotNull, because Unity's == reports a
			// destroyed object as null while the C# reference itself stays set.
			Assert.True(title != null);

			Host.Build(() => ExampleLevel.Make("Loader").AddComponent<HelperLoadScene>().m_sceneToLoad = "Level 01");
			while (Application.loadedLevelName != "Level 01") {
				Host.Step();
			}
			level.Run(1);
			// Loading Level 01 is expected to destroy the title; the Unity == null check catches
			// the destroyed object.
			Assert.True(title == null);
		}
	}

	[Fact]
	public void TheVersionIsShownAndTheEditorOnlyPartsTakeThemselvesAway()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject version = null, noText = null, debug = null, parts = null;
			Host.Build(() => {
				TextAsset versionFile = new TextAsset();
				versionFile.text = "v1.0.4";
				version = ExampleLevel.Make("Version");
				version.AddComponent<GUIText>();
				version.AddComponent<VersionGUI>().m_versionFile = versionFile;
				// A VersionGUI with no GUIText on its object is expected to disable itself and log
				// the message checked below.
				noText = ExampleLevel.Make("Version Without Text");
				noText.AddComponent<VersionGUI>().m_versionFile = versionFile;

				debug = ExampleLevel.Make("Debug");
				debug.AddComponent<MgrDebug>();
				parts = ExampleLevel.Make("Button");
				parts.AddComponent<CameraDebugLineDraw>();
				parts.AddComponent<EastAsiaButtonChangeMat>();
				parts.AddComponent<GUITextScaleInterface>();
				parts.AddComponent<HelperLoadPoint>();
				parts.AddComponent<HelperPressureToggleMoveSet>();
				parts.AddComponent<HelperSwitchPathGrabberSet>();
				parts.AddComponent<HelperSwitchPathSendOffSet>();
				parts.AddComponent<UITextSetter>();
				parts.AddComponent<EastAsiaButtonChangeText>();
			});
			level.Run(2);
			Assert.Equal("v1.0.4", version.GetComponent<GUIText>().text);
			// With a GUIText present, the text is copied and the VersionGUI component is then
			// expected to be gone.
			Assert.Null(version.GetComponent<VersionGUI>());
			Assert.False(noText.GetComponent<VersionGUI>().enabled);
			Assert.Contains("UtilityFramesPerSecond needs a GUIText component!", level.m_log);

			Assert.True(debug == null);
			Assert.Null(parts.GetComponent<CameraDebugLineDraw>());
			Assert.Null(parts.GetComponent<EastAsiaButtonChangeMat>());
			Assert.Null(parts.GetComponent<GUITextScaleInterface>());
			// The test adds no TextMesh itself, yet one is expected on the object after the other
			// components have gone.
			Assert.NotNull(parts.GetComponent<TextMesh>());
			Assert.Null(parts.GetComponent<HelperLoadPoint>());
			Assert.Null(parts.GetComponent<HelperPressureToggleMoveSet>());
			Assert.Null(parts.GetComponent<HelperSwitchPathGrabberSet>());
			Assert.Null(parts.GetComponent<HelperSwitchPathSendOffSet>());
			Assert.Null(parts.GetComponent<UITextSetter>());
			// Host.Exceptions collects exceptions thrown during the frames, so none of these
			// components may throw while removing itself.
			Assert.Empty(Host.Exceptions);
		}
	}
}
