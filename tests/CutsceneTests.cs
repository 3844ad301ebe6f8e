using UnityEngine;
using Xunit;

public class CutsceneTests
{
	// A cutscene as a scene holds it: its camera rig (an Animation with a shot of this length over a camera tagged
	// MainCamera) and one animated actor, both inactive until the cutscene plays.
	static CutscenePlayer MakeCutscene(float shotLength)
	{
		CutscenePlayer player = null;
		Host.Build(() => {
			GameObject rig = ExampleLevel.Make("Cutscene Rig");
			rig.SetActive(false);
			rig.AddComponent<Animation>().AddClip(new AnimationClip("shot", shotLength), "shot");
			GameObject cam = ExampleLevel.Make("Cutscene Camera", rig.transform);
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().enabled = false;
			GameObject actor = ExampleLevel.Make("Actor");
			actor.SetActive(false);
			actor.AddComponent<Animation>().AddClip(new AnimationClip("act", shotLength), "act");

			GameObject gob = ExampleLevel.Make("Cutscene");
			gob.AddComponent<TriggerBase>();
			player = gob.AddComponent<CutscenePlayer>();
			player.m_cameraAnimation = rig.GetComponent<Animation>();
			player.m_animations = new Animation[] { actor.GetComponent<Animation>() };
		});
		return player;
	}

	[Fact]
	public void ACutsceneTakesCameraAndCharacterPlaysThenGivesThemBack()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			CutscenePlayer player = MakeCutscene(4f);
			Camera main = Camera.main;
			level.Run(2);
			player.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			level.Run(65);
			Assert.False(main.enabled);
			Assert.False(level.Character.activeSelf);
			Camera cutsceneCam = GameObject.Find("Cutscene Camera").GetComponent<Camera>();
			Assert.Same(cutsceneCam, Camera.main);
			Assert.True(GameObject.Find("Actor").GetComponent<Animation>().isPlaying);
			Assert.False(MgrInput.Instance.GetInputDown(InputKey.Pause));
			level.Run(240);
			Assert.Null(GameObject.Find("Actor"));
			Assert.Same(main, Camera.main);
			Assert.True(level.Character.activeSelf);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			level.Run(100);
			Host.SetKeys(KeyCode.Escape);
			Host.Step();
			Assert.True(MgrInput.Instance.GetInputDown(InputKey.Pause));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void CancelSkipsTheRestOfTheCutscene()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			CutscenePlayer player = MakeCutscene(100f);
			level.Run(2);
			player.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			level.Run(180);
			Assert.False(level.Character.activeSelf);
			level.Run(1, KeyCode.Escape);
			level.Run(65);
			Assert.True(level.Character.activeSelf);
			Assert.Null(GameObject.Find("Cutscene Rig"));
			level.Run(100);
			Assert.Empty(Host.Exceptions);
		}
	}
}
