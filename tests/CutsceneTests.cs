/*
 * Drives cutscenes through a test level. Helpers build, inside Host.Build, the objects a scene
 * would hold. Each test then fires the cutscene's trigger on its TriggerBase, steps frames with
 * level.Run, Host.Step or RunUntil, and checks cameras, the character, recorded messages and what
 * objects remain. The tests cover the plain player, the first level's custom cutscene, level 2's
 * teacher, the ending's character swap and the rock dropper in turn, and most of them end by
 * requiring that the host logged no exception. Dialogue lines and the panel come from the
 * DialogueTests helpers.
 */
using UnityEngine;
using Xunit;

public class CutsceneTests
{
	// A cutscene as a scene holds it: its camera rig (an Animation with a shot of this length over a camera tagged
	// MainCamera) and one animated actor, both inactive until the cutscene plays.
	static CutscenePlayer MakeCutscene(float shotLength)
	{
		// The player is set inside the Build callback and returned after it, so this helper relies
		// on Build running the callback before it returns.
		CutscenePlayer player = null;
		Host.Build(() => {
			GameObject rig = ExampleLevel.Make("Cutscene Rig");
			rig.SetActive(false);
			rig.AddComponent<Animation>().AddClip(new AnimationClip("shot", shotLength), "shot");
			GameObject cam = ExampleLevel.Make("Cutscene Camera", rig.transform);
			// The tag is what lets Camera.main return this camera once the cutscene enables it.
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>().enabled = false;
			GameObject actor = ExampleLevel.Make("Actor");
			actor.SetActive(false);
			actor.AddComponent<Animation>().AddClip(new AnimationClip("act", shotLength), "act");

			GameObject gob = ExampleLevel.Make("Cutscene");
			// The tests fire startScene through this TriggerBase.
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
			// Recording starts here, after level start and two frames, so the counts below only
			// cover what happened after the cutscene was set up.
			level.Record(typeof(MessageStartFadeout), typeof(MessageStartFadein));
			player.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			level.Run(65);
			// After 65 frames one fade-in has been recorded and the level's camera and character
			// are off. The cutscene camera is enabled and tagged MainCamera, so Camera.main
			// returns it.
			Assert.Equal(1, level.Count<MessageStartFadein>());
			Assert.False(main.enabled);
			Assert.False(level.Character.activeSelf);
			Assert.False(level.Character.GetComponent<CharacterMove>().movable);
			Camera cutsceneCam = GameObject.Find("Cutscene Camera").GetComponent<Camera>();
			Assert.Same(cutsceneCam, Camera.main);
			Assert.True(GameObject.Find("Actor").GetComponent<Animation>().isPlaying);
			// After 240 more frames GameObject.Find no longer finds the actor, which means it is
			// destroyed or inactive. The level's camera is Camera.main again and the character is
			// active and movable.
			level.Run(240);
			Assert.Null(GameObject.Find("Actor"));
			Assert.Same(main, Camera.main);
			Assert.True(level.Character.activeSelf);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			level.Run(100);
			// By the end two fade-outs and two fade-ins have been recorded, against the single
			// fade-in seen 65 frames after the start.
			Assert.Equal(2, level.Count<MessageStartFadeout>());
			Assert.Equal(2, level.Count<MessageStartFadein>());
			// Escape still reads as Pause after the cutscene, so input is usable again.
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
			// A shot 100 long keeps the cutscene running past the 180 frames stepped below, so
			// Escape arrives mid-cutscene.
			CutscenePlayer player = MakeCutscene(100f);
			level.Run(2);
			player.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			level.Run(180);
			Assert.False(level.Character.activeSelf);
			level.Record(typeof(MessageGamePause));
			level.Run(1, KeyCode.Escape);
			// During a cutscene Escape cancels it and sends no game pause.
			Assert.Equal(0, level.Count<MessageGamePause>());
			level.Run(65);
			Assert.True(level.Character.activeSelf);
			// After the cancel the character is active again and the rig can no longer be found.
			Assert.Null(GameObject.Find("Cutscene Rig"));
			level.Run(100);
			Assert.Empty(Host.Exceptions);
		}
	}

	// Steps frames until the condition holds (at most the given number).
	static void RunUntil(System.Func<bool> done, int maxFrames)
	{
		// done is checked before every step, so a condition that already holds costs no frames.
		// Reaching maxFrames first makes the assertion below fail.
		for (int i = 0; i < maxFrames && !done(); i++) {
			Host.Step();
		}
		Assert.True(done());
	}

	static GameObject Actor(string name, float clipLength, params string[] clips)
	{
		GameObject gob = ExampleLevel.Make(name);
		Animation anim = gob.AddComponent<Animation>();
		// Each clip is added under its own name, and all of them get the same length.
		foreach (string clip in clips) {
			anim.AddClip(new AnimationClip(clip, clipLength), clip);
		}
		return gob;
	}

	// The first level's cutscene: the player with two shots and its custom part, the NPC, the cutscene's models of the
	// character without and with the bag, the pickup camera, the pressure plate, and the dialogue on its ids.
	static CutsceneCustom0901 MakeFirstCutscene(out Camera pickupCam)
	{
		// The first cutscene reuses the plain player with a 6-long first shot, and a 2-long "shot
		// 2" is added below.
		CutscenePlayer player = MakeCutscene(6f);
		GameObject gob = player.gameObject;
		CutsceneCustom0901 custom = null;
		Camera cam = null;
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
			// A fresh Mesh gives WithBag a unique instance, so the tests can tell by reference
			// whether the character was given this model's mesh.
			ExampleLevel.Make("Model", custom.m_charCutsceneWithBag.transform).AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh();
			custom.m_charCutsceneWithBag.SetActive(false);
			custom.m_slingbagAndDevice = ExampleLevel.Make("Slingbag");
			custom.m_slingbagAndDevice.AddComponent<MeshRenderer>();
			// The plate is a trigger at (-2, 0, 2). The tests later expect the NPC to end at the
			// position of the plate's animation child.
			GameObject plate = ExampleLevel.Make("Plate", null, new Vector3(-2f, 0f, 2f));
			plate.AddComponent<BoxCollider>().isTrigger = true;
			custom.m_pressurePlateAnim = ExampleLevel.Make("Plate Anim", plate.transform).AddComponent<PressurePlateAnim>();
			custom.m_camAnimPickup = Actor("Pickup Camera", 6f, "pickup").GetComponent<Animation>();
			cam = ExampleLevel.Make("Camera", custom.m_camAnimPickup.transform).AddComponent<Camera>();
			cam.enabled = false;
			// The pickup rig and its camera both start off. The tests take the camera's enabled
			// flag as the sign that the pickup part has begun.
			custom.m_camAnimPickup.gameObject.SetActive(false);
			custom.m_bloomEffect = gob.AddComponent<BloomAndLensFlares>();
		});
		foreach (string id in new string[] { "showDialogue1", "showDialogue2", "showDialogue3" }) {
			// Each of the three dialogues is one line whose text is its own id, spoken by the
			// other NPC with a 0.5 delay, so the panel's text shows which one is up.
			DialogueTests.MakeDialogue(gob, id, DialogueTests.Line(DialogueSettings.Speaker.OtherNpc, id, 0.5f));
		}
		// hideDialogue is registered with no lines.
		DialogueTests.MakeDialogue(gob, "hideDialogue");
		// cam is only set inside the Build callback, so it is handed to the out parameter
		// afterwards.
		pickupCam = cam;
		return custom;
	}

	static Mesh WithBag(CutsceneCustom0901 custom)
	{
		// Returns the mesh instance itself, which the tests compare with Assert.Same.
		return custom.m_charCutsceneWithBag.transform.Find("Model").GetComponent<SkinnedMeshRenderer>().sharedMesh;
	}

	[Fact]
	public void TheFirstCutsceneTalksHandsTheBagOverAsksForThreeEchoesAndOpensTheDoor()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			DialoguePanel panel = DialogueTests.GUIPanel();
			Camera pickupCam;
			CutsceneCustom0901 custom = MakeFirstCutscene(out pickupCam);
			GameObject gob = custom.gameObject;
			Mesh withBag = WithBag(custom);
			int doorOpened = 0;
			// Counts every openDoor fire so the test can require exactly one.
			gob.GetComponent<TriggerBase>().AddFireCallBack("openDoor", delegate() { ++doorOpened; });
			level.Run(2);

			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			RunUntil(() => panel.IsDisplaying, 900);
			level.Run(20);
			Assert.Equal("showDialogue1", panel.m_dialogueText[0].GetComponent<TextMesh>().text);
			// the cutscene waits on the panel: a line that waits for Interact holds it
			panel.Show(DialogueTests.Line(DialogueSettings.Speaker.OtherNpc, "more", 0f));
			// After 120 frames with that line up, the panel is still displaying and the pickup
			// camera has not come on, so the cutscene is held.
			level.Run(120);
			Assert.True(panel.IsDisplaying);
			Assert.False(pickupCam.enabled);
			// A single Space frame answers the line. The pickup camera must then come on within
			// 300 frames, with the character switched off meanwhile.
			level.Run(1, KeyCode.Space);
			RunUntil(() => pickupCam.enabled, 300);
			Assert.False(level.Character.activeSelf);
			RunUntil(() => level.Character.activeSelf, 700);
			// The character comes back wearing the same mesh instance as the cutscene's with-bag
			// model.
			Assert.Same(withBag, level.Character.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh);
			RunUntil(() => Main.Instance.enabled, 900);
			// Main stays enabled up to each of three LeftControl presses, each followed by 10 idle
			// frames, and is disabled after the third.
			for (int i = 0; i < 3; i++) {
				Assert.True(Main.Instance.enabled);
				level.Run(1, KeyCode.LeftControl);
				level.Run(10);
			}
			Assert.False(Main.Instance.enabled);
			RunUntil(() => custom.hasFinished, 1200);
			// Once the custom part has finished, the NPC stands exactly at the pressure plate
			// animation's position.
			Assert.Equal(custom.m_pressurePlateAnim.transform.position, custom.m_npc.transform.position);
			level.Run(200);
			// 200 frames later the door has opened exactly once, Main is enabled and the character
			// can move.
			Assert.Equal(1, doorOpened);
			Assert.True(Main.Instance.enabled);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void CancelSkipsTheFirstCutsceneToItsEnd()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			DialoguePanel panel = DialogueTests.GUIPanel();
			Camera pickupCam;
			CutsceneCustom0901 custom = MakeFirstCutscene(out pickupCam);
			int doorOpened = 0;
			custom.GetComponent<TriggerBase>().AddFireCallBack("openDoor", delegate() { ++doorOpened; });
			level.Run(2);
			custom.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			RunUntil(() => panel.IsDisplaying, 900);
			// Escape is pressed while the first dialogue is up.
			level.Run(1, KeyCode.Escape);
			level.Run(65);
			// 65 frames after the cancel the end state is already in place: door opened once, NPC
			// on the plate, character wearing the bag mesh and standing at m_charDialogPos.
			Assert.Equal(1, doorOpened);
			Assert.Equal(custom.m_pressurePlateAnim.transform.position, custom.m_npc.transform.position);
			Assert.Same(WithBag(custom), level.Character.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh);
			Assert.Equal(custom.m_charDialogPos, level.Character.transform.position);
			level.Run(100);
			Assert.False(panel.IsDisplaying);
			// 100 frames on, the panel is hidden and slid back to z 0 even though its dialogue was
			// cut short.
			Assert.Equal(0f, panel.transform.localPosition.z);
			Assert.True(Main.Instance.enabled);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void CancelDuringThePickupGivesTheCharacterAndTheBloomBack()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			Camera pickupCam;
			CutsceneCustom0901 custom = MakeFirstCutscene(out pickupCam);
			level.Run(2);
			custom.GetComponent<TriggerBase>().Fire(new TriggerElement("startScene"));
			RunUntil(() => pickupCam.enabled, 900);
			level.Run(1, KeyCode.Escape);
			level.Run(65);
			Assert.True(level.Character.activeSelf);
			// Cancelling during the pickup brings the character back and leaves bloom intensity at
			// 1.
			Assert.Equal(1f, custom.m_bloomEffect.bloomIntensity);
		}
	}

	[Fact]
	public void AfterTheFirstLoadTheFirstCutsceneIsGoneAndTheCharacterHasTheBag()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			// Cleared before the cutscene is built, so its components find a level that is not on
			// its first load.
			MgrLevel.Instance.IsFirstLoad = false;
			Camera pickupCam;
			CutsceneCustom0901 custom = MakeFirstCutscene(out pickupCam);
			Mesh withBag = WithBag(custom);
			level.Run(2);
			// Two frames on, the cutscene and its NPC can no longer be found, and the character
			// already wears the bag mesh although nothing was played.
			Assert.Null(GameObject.Find("Cutscene"));
			Assert.Null(GameObject.Find("NPC"));
			Assert.Same(withBag, level.Character.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh);
			Assert.Empty(Host.Exceptions);
		}
	}

	// Level 2's teacher: the NPC, the crate it pulls, the switch it throws, a blocker, the dialogue, and the
	// first checkpoint locked until the cutscene unlocks it through a sender.
	static CutsceneEgoTeachesPhasing MakeTeacher(out SwitchMainOnePress lever, out Checkpoint cp)
	{
		CutsceneEgoTeachesPhasing teacher = null;
		SwitchMainOnePress main = null;
		// Checkpoint 1 comes from the example level and is looked up before Build.
		Checkpoint checkpoint = GameObject.Find("Checkpoint 1").GetComponent<Checkpoint>();
		Host.Build(() => {
			GameObject npc = Actor("NPC", 1f, "walking_01", "walking_02", "idle_01", "idle_02", "push", "pulling", "switch left right");
			npc.transform.position = new Vector3(-2f, 0f, -15f);
			GameObject crate = ExampleLevel.Make("Crate", null, new Vector3(-1f, 0f, -17f));
			crate.AddComponent<BoxCollider>();
			crate.AddComponent<FocusGetter>();

			GameObject switchGob = ExampleLevel.Make("Switch", null, new Vector3(4f, 0f, -19f));
			main = switchGob.AddComponent<SwitchMainOnePress>();
			main.m_cooldownBar = ExampleLevel.Make("Cooldown", switchGob.transform).AddComponent<SwitchCooldownBar>();
			GameObject input = ExampleLevel.Make("Input", switchGob.transform);
			input.AddComponent<BoxCollider>().isTrigger = true;
			input.AddComponent<FocusGetter>();
			SwitchInputOnePress switchInput = input.AddComponent<SwitchInputOnePress>();
			switchInput.m_switchAudio = input.AddComponent<SwitchAudio>();
			switchInput.m_switchAudio.m_audioSets = new SwitchAudio.Set[] { new SwitchAudio.Set() };
			switchInput.m_switchAudio.m_audioSets[0].success = new SwitchAudio.BhvrIdWithDelay[0];
			GameObject anim = ExampleLevel.Make("Anim", switchGob.transform);
			anim.AddComponent<MeshRenderer>();
			anim.AddComponent<ComponentAnimatingTexture>();
			switchInput.m_switchAnimation = anim.AddComponent<SwitchAnimBase>();

			// The checkpoint starts locked. Its receiver answers setCheckpoint, with
			// BhvrSetLockCheckpoint beside it. The teacher's sender, id unlockCP1, reaches it
			// through the receiver listed in its receiverData.
			checkpoint.m_locked = true;
			TriggerReceiver receiver = checkpoint.gameObject.AddComponent<TriggerReceiver>();
			receiver.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("setCheckpoint") };
			checkpoint.gameObject.AddComponent<BhvrSetLockCheckpoint>();

			GameObject gob = ExampleLevel.Make("Teacher");
			gob.AddComponent<TriggerBase>();
			BhvrSender sender = gob.AddComponent<BhvrSender>();
			sender.m_id = "unlockCP1";
			ReceiverElement toCheckpoint = new ReceiverElement();
			toCheckpoint.value = receiver;
			sender.receiverData.receivers = new ReceiverElement[] { toCheckpoint };
			teacher = gob.AddComponent<CutsceneEgoTeachesPhasing>();
			teacher.m_npc = npc.transform;
			teacher.m_crate = crate.transform;
			teacher.m_pathingBlocker = ExampleLevel.Make("Blocker");
			teacher.m_switch = main;
		});
		foreach (string id in new string[] { "showDialogue1", "showDialogue2", "showDialogue3" }) {
			// These are the same three one-line dialogues as in the first cutscene, but spoken by
			// Ego.
			DialogueTests.MakeDialogue(teacher.gameObject, id, DialogueTests.Line(DialogueSettings.Speaker.Ego, id, 0.5f));
		}
		lever = main;
		cp = checkpoint;
		return teacher;
	}

	[Fact]
	public void TheTeacherPullsTheCrateThrowsTheSwitchAndUnlocksTheFirstCheckpoint()
	{
		using (LevelRun level = new LevelRun()) {
			DialoguePanel panel = DialogueTests.GUIPanel();
			SwitchMainOnePress lever;
			Checkpoint checkpoint;
			// The teacher is built before StartLevel and never fired, so it starts on its own once
			// the level starts.
			CutsceneEgoTeachesPhasing teacher = MakeTeacher(out lever, out checkpoint);
			Transform crate = teacher.m_crate;
			int thrown = 0;
			lever.GetComponent<TriggerBase>().AddFireCallBack("sender", delegate() { ++thrown; });
			level.StartLevel();
			RunUntil(() => panel.IsDisplaying, 600);
			// The crate gets pulled from x = -1 to at least x = 4, the switch's x.
			RunUntil(() => crate.position.x >= 4f, 600);
			// When the teacher throws the lever, the lever's own TriggerBase fires "sender" once.
			RunUntil(() => thrown == 1, 900);
			// The blocker must be gone within 60 frames of the throw.
			RunUntil(() => GameObject.Find("Blocker") == null, 60);
			RunUntil(() => !checkpoint.m_locked, 600);
			RunUntil(() => GameObject.Find("Teacher") == null, 900);
			Assert.Null(GameObject.Find("NPC"));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheTeacherStopsWhenTheCharacterDiesAndStartsOverOnRestore()
	{
		using (LevelRun level = new LevelRun()) {
			DialoguePanel panel = DialogueTests.GUIPanel();
			SwitchMainOnePress lever;
			Checkpoint checkpoint;
			CutsceneEgoTeachesPhasing teacher = MakeTeacher(out lever, out checkpoint);
			Transform npc = teacher.m_npc;
			Vector3 start = npc.position;
			level.StartLevel();
			RunUntil(() => teacher.m_crate.position.x >= 2f, 900);
			level.Record(typeof(MessageLevelRestore));
			// Constructing the message is all the test does to announce the death.
			new MessageCharacterDies(level.Character);
			Vector3 stopped = npc.position;
			level.Run(10);
			// Ten frames after the death the NPC is where it stopped.
			Assert.Equal(stopped, npc.position);
			RunUntil(() => level.Count<MessageLevelRestore>() == 1, 400);
			level.Run(2);
			// Two frames after the restore the NPC is back at its start with the panel hidden. 120
			// frames later it has moved toward +x again, so the teacher has started over.
			Assert.Equal(start, npc.position);
			Assert.False(panel.IsDisplaying);
			level.Run(120);
			Assert.True(npc.position.x > start.x);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheEndingSwapsItsCharactersAtTheirFrames()
	{
		using (LevelRun level = new LevelRun()) {
			Renderer[] chars = new Renderer[4];
			Host.Build(() => {
				for (int i = 0; i < 4; i++) {
					chars[i] = ExampleLevel.Make("Char " + i).AddComponent<MeshRenderer>();
				}
				CutsceneEndingCharSwap swap = ExampleLevel.Make("Ending").AddComponent<CutsceneEndingCharSwap>();
				swap.m_char1 = chars[0];
				swap.m_char2 = chars[1];
				swap.m_char3 = chars[2];
				swap.m_labCoatSpecs = chars[3];
				// With swaps at 30 and 90, only the first swap is due after 62 frames, and both
				// are due after 182.
				swap.m_swapFrame1 = 30;
				swap.m_swapFrame2 = 90;
			});
			level.Run(2);
			Assert.True(chars[0].enabled);
			Assert.False(chars[1].enabled || chars[2].enabled);
			level.Run(60);
			// At the first swap char 0 is gone and char 1 is shown. At the second, char 1 and the
			// lab coat renderer are gone and char 2 is shown.
			Assert.Null(GameObject.Find("Char 0"));
			Assert.True(chars[1].enabled);
			Assert.False(chars[2].enabled);
			level.Run(120);
			Assert.Null(GameObject.Find("Char 1"));
			Assert.Null(GameObject.Find("Char 3"));
			Assert.True(chars[2].enabled);
		}
	}

	[Fact]
	public void TheRockDropperHoldsEachRockThenDropsItAfterItsDelay()
	{
		using (LevelRun level = new LevelRun()) {
			Rigidbody rock = null;
			Host.Step();	// the level has started (ScreenLoading.hasFinished)
			Host.Build(() => {
				rock = ExampleLevel.Make("Rock", null, new Vector3(0f, 10f, 0f)).AddComponent<Rigidbody>();
				CutsceneRockDropper dropper = ExampleLevel.Make("Dropper").AddComponent<CutsceneRockDropper>();
				CutsceneRockDropper.DropObject drop = new CutsceneRockDropper.DropObject();
				drop.m_object = rock;
				// With a delay of 1, the rock must still be held kinematic at y 10 after 50
				// frames, and must be released and falling after 90.
				drop.m_delayBeforeDrop = 1f;
				dropper.m_dropObjects = new CutsceneRockDropper.DropObject[] { drop };
			});
			level.Run(50);
			Assert.True(rock.isKinematic);
			Assert.Equal(10f, rock.position.y);
			level.Run(40);
			Assert.False(rock.isKinematic);
			Assert.True(rock.position.y < 10f);
		}
	}
}
