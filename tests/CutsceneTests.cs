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

	// Steps frames until the condition holds (at most the given number).
	static void RunUntil(System.Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++) {
			Host.Step();
		}
		Assert.True(done());
	}

	static GameObject Actor(string name, float clipLength, params string[] clips)
	{
		GameObject gob = ExampleLevel.Make(name);
		Animation anim = gob.AddComponent<Animation>();
		foreach (string clip in clips) {
			anim.AddClip(new AnimationClip(clip, clipLength), clip);
		}
		return gob;
	}

	[Fact]
	public void TheFirstCutsceneTalksHandsTheBagOverAsksForThreeEchoesAndOpensTheDoor()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			DialoguePanel panel = DialogueTests.MakePanel();
			CutscenePlayer player = MakeCutscene(6f);
			GameObject gob = player.gameObject;
			CutsceneCustom0901 custom = null;
			Mesh withBag = new Mesh();
			Camera pickupCam = null;
			Host.Build(() => {
				player.m_cameraAnimation.AddClip(new AnimationClip("shot 2", 2f), "shot 2");
				custom = gob.AddComponent<CutsceneCustom0901>();
				player.m_custom = custom;
				custom.m_main = Main.Instance;
				custom.m_npc = Actor("NPC", 1f, "walking", "idle_01", "dialogue pointing");
				custom.m_npc.AddComponent<Rigidbody>().useGravity = false;
				custom.m_charCutsceneNoBag = ExampleLevel.Make("Char No Bag");
				ExampleLevel.Make("Model", custom.m_charCutsceneNoBag.transform).AddComponent<MeshRenderer>();
				custom.m_charCutsceneNoBag.SetActive(false);
				custom.m_charCutsceneWithBag = ExampleLevel.Make("Char With Bag");
				ExampleLevel.Make("Model", custom.m_charCutsceneWithBag.transform).AddComponent<SkinnedMeshRenderer>().sharedMesh = withBag;
				custom.m_charCutsceneWithBag.SetActive(false);
				custom.m_slingbagAndDevice = ExampleLevel.Make("Slingbag");
				custom.m_slingbagAndDevice.AddComponent<MeshRenderer>();
				GameObject plate = ExampleLevel.Make("Plate", null, new Vector3(-2f, 0f, 2f));
				plate.AddComponent<BoxCollider>().isTrigger = true;
				custom.m_pressurePlateAnim = ExampleLevel.Make("Plate Anim", plate.transform).AddComponent<PressurePlateAnim>();
				custom.m_camAnimPickup = Actor("Pickup Camera", 6f, "pickup").GetComponent<Animation>();
				pickupCam = ExampleLevel.Make("Camera", custom.m_camAnimPickup.transform).AddComponent<Camera>();
				pickupCam.enabled = false;
				custom.m_camAnimPickup.gameObject.SetActive(false);
				custom.m_bloomEffect = gob.AddComponent<BloomAndLensFlares>();
			});
			string[] ids = { "showDialogue1", "showDialogue2", "showDialogue3" };
			foreach (string id in ids) {
				DialogueTests.MakeDialogue(gob, id, DialogueTests.Line(DialogueSettings.Speaker.OtherNpc, id, 0.5f));
			}
			DialogueTests.MakeDialogue(gob, "hideDialogue");
			int doorOpened = 0;
			gob.GetComponent<TriggerBase>().AddFireCallBack("openDoor", delegate() { ++doorOpened; });
			level.Run(2);

			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			RunUntil(() => panel.IsDisplaying, 900);
			level.Run(20);
			Assert.Equal("showDialogue1", panel.m_dialogueText[0].GetComponent<TextMesh>().text);
			RunUntil(() => pickupCam.enabled, 300);
			Assert.False(level.Character.activeSelf);
			RunUntil(() => level.Character.activeSelf, 700);
			Assert.Same(withBag, level.Character.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh);
			RunUntil(() => Main.Instance.enabled, 900);
			for (int i = 0; i < 3; i++) {
				Assert.True(Main.Instance.enabled);
				level.Run(1, KeyCode.LeftControl);
				level.Run(10);
			}
			Assert.False(Main.Instance.enabled);
			RunUntil(() => custom.hasFinished, 1200);
			Assert.Equal(custom.m_pressurePlateAnim.transform.position, custom.m_npc.transform.position);
			level.Run(200);
			Assert.Equal(1, doorOpened);
			Assert.True(Main.Instance.enabled);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}
}
