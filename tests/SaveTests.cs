/*
 * Tests MgrSave and the checkpoint save path: reaching and locking checkpoints, putting each kind
 * of saveable back from the save string, the cloud save read at boot, settings read after a
 * restart, and comparing a cloud save with the local one. SaveChangeRestore is the shared round
 * trip: it raises a checkpoint save, changes every object, then raises a level restore, and the
 * test asserts the pre-save values. Restart and NewProcess imitate a fresh process on the same
 * save folder by resetting the host and the game statics. Saveable, Add, Focus, Rail and Switch
 * assemble scene objects as prefabs would.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Builds a 1 by 2 by 1 trigger box with a Checkpoint of the given index and lock state, inside
	/// Host.Build.
	/// </summary>
	static Checkpoint MakeCheckpoint(string name, int index, Vector3 position, bool locked)
	{
		Checkpoint cp = null;
		Host.Build(() => {
			GameObject gob = ExampleLevel.Make(name, null, position);
			BoxCollider area = gob.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(1f, 2f, 1f);
			cp = gob.AddComponent<Checkpoint>();
			cp.m_index = index;
			cp.m_locked = locked;
		});
		return cp;
	}

	// Holds the key until the character passes x (right) or z (up / down).
	static void WalkTo(LevelRun level, KeyCode key, float target)
	{
		Host.SetKeys(key);
		// Gives up after 600 steps if the target is never passed; either way, five more frames
		// run.
		for (int i = 0; i < 600; ++i) {
			Vector3 pos = level.Character.transform.position;
			// Left and right measure x, up and down measure z. Right and up stop at or past the
			// target from below, left and down from above; for example, LeftArrow with 2 stops
			// once x <= 2.
			float value = (key == KeyCode.RightArrow || key == KeyCode.LeftArrow) ? pos.x : pos.z;
			if ((key == KeyCode.RightArrow || key == KeyCode.UpArrow) ? value >= target : value <= target) {
				break;
			}
			Host.Step();
		}
		level.Run(5);
	}

	[Fact]
	public void ReachingACheckpointSavesItEncryptedAndAppliesItsUnlocksAndLocks()
	{
		using (LevelRun level = new LevelRun()) {
			Checkpoint first = GameObject.Find("Checkpoint 1").GetComponent<Checkpoint>();
			// The up checkpoint starts locked and is unlocked by the first. The down checkpoint
			// starts unlocked, is locked by the first, and carries BhvrSetLockCheckpoint so its id
			// can change it.
			Checkpoint unlocked = MakeCheckpoint("Checkpoint Up", 2, new Vector3(2f, 0f, 3f), true);
			Checkpoint locked = MakeCheckpoint("Checkpoint Down", 3, new Vector3(2f, 0f, -3f), false);
			locked.gameObject.AddComponent<BhvrSetLockCheckpoint>();
			first.m_unlocks = new Checkpoint[] { unlocked };
			first.m_locks = new Checkpoint[] { locked };
			level.StartLevel();
			level.Record(typeof(MessageCheckpointReached));

			WalkTo(level, KeyCode.RightArrow, 4f);
			Assert.Equal(1, level.Count<MessageCheckpointReached>());
			// Reaching a checkpoint locks it, so the first cannot fire again.
			Assert.True(first.m_locked);
			Assert.False(unlocked.m_locked);
			Assert.True(locked.m_locked);
			Assert.Equal(1, MgrSave.LastSavedLevel());
			Assert.Equal(1, MgrSave.GetLastCheckpoint());
			// The stored checkpoint is not the plain text "1", while the key names are readable in
			// the prefs file.
			Assert.NotEqual("1", PlayerPrefs.GetString(MgrSave.KEY_CHKPT_LAST_CHECKPOINT, ""));
			string file = File.ReadAllText(Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt"));
			Assert.Contains(MgrSave.KEY_CHKPT_LAST_LEVEL, file);
			Assert.Contains(MgrSave.KEY_SAVEABLES, file);

			// Locked, then passed: nothing
			WalkTo(level, KeyCode.LeftArrow, 2f);
			// The route goes down through the locked checkpoint and back past the first.
			WalkTo(level, KeyCode.DownArrow, -3f);
			WalkTo(level, KeyCode.UpArrow, 0f);
			WalkTo(level, KeyCode.RightArrow, 4f);
			Assert.Equal(1, level.Count<MessageCheckpointReached>());

			// Unlocked by the first
			WalkTo(level, KeyCode.LeftArrow, 2f);
			// Checkpoint Up, unlocked by the first, fires when entered at z 3 and becomes the last
			// checkpoint, 2.
			WalkTo(level, KeyCode.UpArrow, 3f);
			Assert.Equal(2, level.Count<MessageCheckpointReached>());
			Assert.Equal(2, MgrSave.GetLastCheckpoint());

			// Unlocked on its id while the character stands in it
			WalkTo(level, KeyCode.DownArrow, -3f);
			// Standing inside the still-locked checkpoint fires nothing until its id unlocks it.
			Assert.Equal(2, level.Count<MessageCheckpointReached>());
			locked.GetComponent<TriggerBase>().Fire(new TriggerElement("setCheckpoint"));
			level.Run(5);
			Assert.Equal(3, level.Count<MessageCheckpointReached>());
			Assert.Equal(3, MgrSave.GetLastCheckpoint());

			// Unlocked again, passed: nothing; then locked on its id
			locked.GetComponent<TriggerBase>().Fire(new TriggerElement("setCheckpoint"));
			level.Run(5);
			// The second fire leaves it unlocked, but with the character already inside it raises
			// no new reach.
			Assert.False(locked.m_locked);
			Assert.Equal(3, level.Count<MessageCheckpointReached>());
			locked.GetComponent<BhvrSetLockCheckpoint>().m_setTo = BhvrSetLockCheckpoint.Action.Lock;
			locked.GetComponent<TriggerBase>().Fire(new TriggerElement("setCheckpoint"));
			// Lock acts at once, with no frame run after the fire.
			Assert.True(locked.m_locked);
			Assert.Empty(Host.Exceptions);
		}
	}

	// The level's checkpoint saves every saveable's state in the save string; the level restore parses it back.
	// The checkpoints listen after the objects, as in a scene that enables them last (TriggerBase resets its data on restore).
	static void SaveChangeRestore(LevelRun level, Action change)
	{
		GameObject checkpoints = GameObject.Find("Checkpoints");
		// Disabling and re-enabling registers the checkpoints again, now after every object built
		// in the test.
		checkpoints.SetActive(false);
		checkpoints.SetActive(true);
		level.Run(5);
		// Constructing the message is all it takes to raise it here, for checkpoint 1; two frames
		// run before the change.
		new MessageCheckpointReached(1);
		level.Run(2);
		change();
		// The restore is raised the same way, and the caller then asserts the values from before
		// the change.
		new MessageLevelRestore();
		level.Run(2);
		Assert.Empty(Host.Exceptions);
	}

	static GameObject Saveable(string name, MementoBase.Identifier type, params Type[] components)
	{
		// Every saveable stands at (0, 0, -20); the given components go on first and
		// SaveableFromCheckpoint last.
		GameObject gob = ExampleLevel.Make(name, null, new Vector3(0f, 0f, -20f));
		foreach (Type component in components) {
			gob.AddComponent(component);
		}
		gob.AddComponent<SaveableFromCheckpoint>().m_type = type;
		return gob;
	}

	static TriggerElement[] Triggers(params string[] names)
	{
		// Returns one TriggerElement per name, in the given order.
		return Array.ConvertAll(names, name => new TriggerElement(name));
	}

	[Fact]
	public void TriggerLightAudioSenderAndSparkStatesArePutBackFromTheSaveString()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerData exit = null, receiverData = null, connection = null;
			Light light = null;
			BhvrAudio audio = null;
			BhvrSender sender = null, targetSender = null;
			TriggerReceiver receiverA = null, receiverB = null;
			ParticleSystem sparks = null;
			Host.Build(() => {
				GameObject area = Saveable("Area", MementoBase.Identifier.TriggerAreaExit, typeof(BoxCollider));
				area.GetComponent<BoxCollider>().isTrigger = true;
				exit = area.AddComponent<TriggerAreaExit>().m_triggerData;
				exit.triggers = Triggers("a", "b", "c");
				light = ExampleLevel.Make("Bulb", Saveable("Lamp", MementoBase.Identifier.LightState).transform).AddComponent<Light>();
				GameObject speaker = Saveable("Speaker", MementoBase.Identifier.Audio, typeof(AudioSource));
				audio = speaker.AddComponent<BhvrAudio>();
				audio.m_cue = new AudioCue();
				audio.m_cue.m_clips = new AudioClip[] { new AudioClip("hum", 1f) };
				audio.m_action = AudioAction.PlayLoop;
				sender = Saveable("Sender", MementoBase.Identifier.Sender).AddComponent<BhvrSender>();
				GameObject receiver = Saveable("Receiver", MementoBase.Identifier.ReceiverTrigDataIndex);
				receiverA = receiver.AddComponent<TriggerReceiver>();
				receiverData = receiverA.m_triggerData;
				receiverData.triggers = Triggers("a", "b", "c");
				receiverB = ExampleLevel.Make("Receiver B").AddComponent<TriggerReceiver>();
				targetSender = ExampleLevel.Make("Target Sender").AddComponent<BhvrSender>();
				ReceiverElement element = new ReceiverElement();
				element.value = receiverA;
				targetSender.receiverData.receivers = new ReceiverElement[] { element };
				BhvrChangeReceiver change = Saveable("Changer", MementoBase.Identifier.ChangeReceiver).AddComponent<BhvrChangeReceiver>();
				change.m_targetSender = targetSender;
				change.m_targetReceiver = receiverB;
				GameObject spark = Saveable("Sparks", MementoBase.Identifier.EffectSparks);
				spark.AddComponent<EffectSparks>();
				// The particle system is a child of the EffectSparks object, and its playing state
				// is what gets restored.
				sparks = ExampleLevel.Make("Particles", spark.transform).AddComponent<ParticleSystem>();
				// The saveable is the parent; the trigger area whose fire mode is restored is its
				// child plate.
				GameObject connected = Saveable("Connection", MementoBase.Identifier.SwitchConnection);
				GameObject plate = ExampleLevel.Make("Plate", connected.transform);
				plate.AddComponent<BoxCollider>().isTrigger = true;
				connection = plate.AddComponent<TriggerAreaEnter>().m_triggerData;
			});
			level.Run(2);
			// Each change made here before the save is undone or altered in the change callback,
			// and the asserts expect the pre-save value back; for example, the exit index is
			// advanced twice to 2, reset, then restored to 2.
			exit.AdvanceIndex();
			exit.AdvanceIndex();
			light.enabled = false;
			audio.Play();
			sender.receiverData.type = FireMode.Disabled;
			// The receiver index goes from 0 to 1 before the save and on to 2 after it; the
			// restore gives back 1.
			receiverData.AdvanceIndex();
			// The target sender's receiver, swapped to B before the save and back to A after, is
			// restored to B through the separate Changer object's saveable.
			targetSender.receiverData.receivers[0].value = receiverB;
			sparks.Play();
			connection.type = FireMode.Disabled;

			SaveChangeRestore(level, () => {
				exit.ResetIndex();
				light.enabled = true;
				audio.Stop();
				sender.receiverData.type = FireMode.AllSequentially;
				receiverData.AdvanceIndex();
				targetSender.receiverData.receivers[0].value = receiverA;
				sparks.Stop();
				connection.type = FireMode.On;
			});
			Assert.Equal(2, exit.Index);
			Assert.False(light.enabled);
			Assert.True(audio.Source.isPlaying);
			Assert.Equal(FireMode.Disabled, sender.receiverData.type);
			Assert.Equal(1, receiverData.Index);
			Assert.Same(receiverB, targetSender.receiverData.receivers[0].value);
			Assert.True(sparks.isPlaying);
			Assert.Equal(FireMode.Disabled, connection.type);
		}
	}

	[Fact]
	public void PositionsRotationsAndPathProgressArePutBackFromTheSaveString()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject crate = null, twin = null, rider = null, turner = null;
			BhvrTransfRotateTo rotateTo = null;
			Host.Build(() => {
				crate = Saveable("Crate", MementoBase.Identifier.TransformRoundedPlus);
				// A second saveable with the same name; it keeps its own position, (0, 0, -20),
				// through the restore.
				twin = Saveable("Crate", MementoBase.Identifier.TransformRoundedPlus);
				Rail("rail", new Vector3(0f, 0f, -20f), new Vector3(10f, 0f, -20f));
				// Builds two riders, one per path identifier, each named after its identifier so
				// it can be found below; both follow the rail from x 0 to 10 at z -20.
				foreach (MementoBase.Identifier type in new MementoBase.Identifier[] { MementoBase.Identifier.TransfPath, MementoBase.Identifier.TransfPathPlus }) {
					rider = Saveable(type.ToString(), type, typeof(TriggerBase));
					rider.AddComponent<BhvrTransfPath>().m_pathName = "rail";
				}
				turner = Saveable("Turner", MementoBase.Identifier.TransfRotateBy);
				turner.AddComponent<BhvrTransfRotateBy>();
				rotateTo = Saveable("Dial", MementoBase.Identifier.TransfRotateTo).AddComponent<BhvrTransfRotateTo>();
				rotateTo.m_targetList.targets = new TransformTarget[] { new TransformTarget(), new TransformTarget(), new TransformTarget() };
			});
			level.Run(2);
			// Rounded placement: (2.3, 0, -1.6) comes back as (2, 0, -2), while the 45 degree turn
			// is kept.
			crate.transform.position = new Vector3(2.3f, 0f, -1.6f);
			crate.transform.rotation = Quaternion.Euler(0f, 45f, 0f);
			GameObject path = GameObject.Find("TransfPath"), pathPlus = GameObject.Find("TransfPathPlus");
			Vector3[] rail = iTweenPath.GetPath("rail");
			// Half way along the 10 unit rail is x 5; the plus rider, at a quarter, also keeps its
			// 30 degree rotation.
			iTween.PutOnPath(path, rail, 0.5f);
			iTween.PutOnPath(pathPlus, rail, 0.25f);
			pathPlus.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
			float pathPlusX = pathPlus.transform.position.x;
			turner.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			// The dial moves to its second target before the save and its third after; the restore
			// gives back the second.
			rotateTo.m_targetList.Next();
			rotateTo.transform.rotation = Quaternion.Euler(0f, 60f, 0f);

			SaveChangeRestore(level, () => {
				foreach (GameObject gob in new GameObject[] { crate, twin, path, pathPlus, turner, rotateTo.gameObject }) {
					gob.transform.position = new Vector3(9f, 0f, 9f);
					gob.transform.rotation = Quaternion.identity;
				}
				rotateTo.m_targetList.Next();
			});
			Assert.Equal(new Vector3(2f, 0f, -2f), crate.transform.position);
			Assert.Equal(45f, crate.transform.rotation.eulerAngles.y, 2);
			Assert.Equal(new Vector3(0f, 0f, -20f), twin.transform.position);
			Assert.Equal(5f, path.transform.position.x, 1);
			Assert.Equal(pathPlusX, pathPlus.transform.position.x, 1);
			Assert.Equal(30f, pathPlus.transform.rotation.eulerAngles.y, 2);
			Assert.Equal(90f, turner.transform.rotation.eulerAngles.y, 2);
			Assert.Equal(60f, rotateTo.transform.rotation.eulerAngles.y, 2);
			Assert.Same(rotateTo.m_targetList.targets[1], rotateTo.m_targetList.GetCurrent());
		}
	}

	// A restart: the host starts over on the same save folder, and so do the game's statics (a new process).
	static void Restart(LevelRun level)
	{
		string path = Host.PersistentDataPath;
		Host.Reset();
		Host.PersistentDataPath = path;
		// The log is hooked back into the level's list, so tests still read the messages after the
		// reset.
		Host.Log = level.m_log.Add;
		NewProcess();
		ExampleLevel.Register();
	}

	static void NewProcess()
	{
		MgrCheckpoint.ContinueFromSave = false;
		SteamSavedGame.readComplete = null;
		// Clears the read callback and sets the private static flag back to true by reflection.
		typeof(SteamSavedGame).GetField("initializing", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
	}

	static void LevelWithCrate()
	{
		// The scene's own crate stands at (-2, 0, -3); a continued game must move it to the saved
		// position.
		ExampleLevel.Build();
		Saveable("Crate", MementoBase.Identifier.Transform).transform.position = new Vector3(-2f, 0f, -3f);
	}

	[Fact]
	public void ACheckpointGoesToTheCloudAndANewerCloudSaveIsTakenAtBootAndContinuedFrom()
	{
		using (LevelRun level = new LevelRun()) {
			Host.Build(() => Saveable("Crate", MementoBase.Identifier.Transform));
			// Moved before the level starts, so the checkpoint save records (6, 0, 3).
			GameObject.Find("Crate").transform.position = new Vector3(6f, 0f, 3f);
			level.StartLevel();
			WalkTo(level, KeyCode.RightArrow, 4f);
			string saveables = MgrSave.GetSaveablesString();
			Assert.Contains("Crate", saveables);
			Assert.True(File.Exists(Path.Combine(Host.PersistentDataPath, "steam_remote", "OUL.dat")));

			// Another machine: no local save, the same cloud
			Restart(level);
			File.Delete(Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt"));
			// Three steps of the boot object read the cloud save into the empty local save and
			// load the publisher screen.
			Host.Build(() => ExampleLevel.Make("Init").AddComponent<PS4SaveLoadInit>());
			Host.Step(3);
			Assert.Equal(MgrLevel.SCREEN_PUBLISHER, Application.loadedLevelName);
			Assert.Equal(1, MgrSave.LastSavedLevel());
			Assert.Equal(1, MgrSave.GetLastCheckpoint());
			Assert.Equal(saveables, MgrSave.GetSaveablesString());

			// Continuing loads "Level 01" through the builder registered here, and five steps
			// later the crate and the character are where the save put them.
			MgrCheckpoint.ContinueFromSave = true;
			ExampleLevel.Start();
			Host.RegisterScene("Level 01", LevelWithCrate);
			Host.Step(5);
			Assert.Equal(new Vector3(6f, 0f, 3f), GameObject.Find("Crate").transform.position);
			Assert.Equal(ExampleLevel.CHECKPOINT_POS, level.Character.transform.position);
			Assert.Empty(Host.Exceptions);
			// Clears the continue flag and the other statics again, so the next test starts fresh.
			NewProcess();
		}
	}

	[Fact]
	public void ProgressLoopModeVolumeGraphicsAndLanguageAreReadBackAfterARestart()
	{
		using (LevelRun level = new LevelRun()) {
			MgrSave.SaveLevelProgress(5);
			MgrSave.SetLoopMode(true);
			MgrSave.SaveVolume(0.4f);
			// Graphics quality 2 at 1280 by 720, windowed, is read back after the restart.
			MgrSave.SaveGraphicSettings(2, 1280, 720, false);
			MgrSave.SaveLanguage((int)Language.German);

			Restart(level);
			// MgrLevel reads the progress when the process first uses it
			typeof(MgrLevel).GetMethod("Awake", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(MgrLevel.Instance, null);
			ExampleLevel.Start();
			Host.Step(5);
			Assert.Equal(5, MgrSave.GetLevelProgress());
			// With progress 5, level 4 reads unlocked and level 5 locked.
			Assert.True(MgrLevel.Instance.IsLevelUnlocked(4));
			Assert.False(MgrLevel.Instance.IsLevelUnlocked(5));
			Assert.True(MgrSave.IsInLoopMode());
			// In loop mode the level shows the Loop Sign and has no Journal.
			Assert.Null(GameObject.Find("Journal"));
			Assert.NotNull(GameObject.Find("Loop Sign"));
			Assert.Equal(0.4f, AudioManager.Instance.GetMasterVolume());
			Assert.Equal(2, MgrSave.GetGraphicsQuality());
			Assert.Equal(new Vector2(1280f, 720f), MgrSave.GetScreenResolution());
			Assert.False(MgrSave.GetIsFullScreen());
			Assert.Equal((int)Language.German, MgrSave.GetLanguage());
		}
	}

	static T Add<T>(string name, Transform parent) where T : Component
	{
		return ExampleLevel.Make(name, parent).AddComponent<T>();
	}

	static FocusGetter Focus(Transform parent)
	{
		GameObject gob = ExampleLevel.Make("Focus", parent);
		gob.AddComponent<BoxCollider>().isTrigger = true;
		return gob.AddComponent<FocusGetter>();
	}

	static iTweenPath Rail(string name, Vector3 from, Vector3 to)
	{
		iTweenPath path = Add<iTweenPath>(name, null);
		// iTweenPath.GetPath looks the rail up by pathName, as the position test does with "rail".
		path.pathName = name;
		path.nodes = new System.Collections.Generic.List<Vector3> { from, to };
		return path;
	}

	// A switch as its prefab holds it: main on the root, the input (focus, animation, audio) and the cooldown bar below
	static TMain Switch<TMain, TInput, TAnim, TAudio>(GameObject root) where TMain : SwitchMainBase where TInput : SwitchInputBase
		where TAnim : SwitchAnimBase where TAudio : SwitchAudio
	{
		TMain main = root.AddComponent<TMain>();
		main.m_cooldownBar = Add<SwitchCooldownBar>("Bar", root.transform);
		TInput input = Focus(root.transform).gameObject.AddComponent<TInput>();
		GameObject lever = ExampleLevel.Make("Lever", input.transform);
		lever.AddComponent<MeshRenderer>();
		lever.AddComponent<ComponentAnimatingTexture>();
		input.m_switchAnimation = lever.AddComponent<TAnim>();
		input.m_switchAudio = Add<TAudio>("Sound", input.transform);
		return main;
	}

	[Fact]
	public void DoorCrossroadPushableGrabberAndSwitchStatesArePutBackFromTheSaveString()
	{
		using (LevelRun level = new LevelRun()) {
			DoorMain door = null;
			CrossroadMechanism crossroad = null;
			PushableOnPath pushable = null;
			GrabberMain grabber = null;
			SwitchMainOnePressTwoState lever = null;
			SwitchMainOnePressOneUse button = null;
			SwitchMainHoldOneUse wheel = null;
			Host.Build(() => {
				GameObject gob = Saveable("Door", MementoBase.Identifier.Door);
				door = gob.AddComponent<DoorMain>();
				door.m_focusGetter = Focus(gob.transform);
				door.m_animation = Add<DoorAnim>("Frame", gob.transform);
				door.m_animation.m_doorObj = ExampleLevel.Make("Leaf", door.m_animation.transform);
				door.m_animation.m_hintBack = Add<MeshRenderer>("Hint Back", gob.transform);
				door.m_animation.m_hintFront = Add<MeshRenderer>("Hint Front", gob.transform);
				door.m_audio = Add<DoorAudio>("Sound", gob.transform);

				crossroad = Saveable("Crossroad", MementoBase.Identifier.Crossroad).AddComponent<CrossroadMechanism>();
				crossroad.m_pointA = new Vector3(-1f, 0f, -20f);
				crossroad.m_pointB = new Vector3(1f, 0f, -20f);
				crossroad.m_pointC = new Vector3(0f, 0f, -21f);
				crossroad.m_pointD = new Vector3(0f, 0f, -19f);
				crossroad.m_startingMoveAxis = CrossroadMechanism.MoveAxis.None;
				crossroad.m_movingObject = ExampleLevel.Make("Platform", crossroad.transform).transform;

				gob = Saveable("Pushable", MementoBase.Identifier.PushableOnPath);
				pushable = gob.AddComponent<PushableOnPath>();
				pushable.m_focusGetter = Focus(gob.transform);
				pushable.m_path = Rail("push rail", new Vector3(-4f, 0f, -20f), new Vector3(4f, 0f, -20f));

				lever = Switch<SwitchMainOnePressTwoState, SwitchInputOnePressTwoState, SwitchAnimLeftRight, SwitchAudio>(Saveable("Lever", MementoBase.Identifier.SwitchLR));
				// Only the lever's main gets its input assigned here.
				lever.m_switchInput = lever.GetComponentInChildren<SwitchInputOnePressTwoState>();
				button = Switch<SwitchMainOnePressOneUse, SwitchInputOnePress, SwitchAnimPressIn, SwitchAudioOneUse>(Saveable("Button", MementoBase.Identifier.SwitchOnePressUsed));
				wheel = Switch<SwitchMainHoldOneUse, SwitchInputHold, SwitchAnimWheel, SwitchAudioWheel>(Saveable("Wheel", MementoBase.Identifier.SwitchHoldUsed));

				gob = Saveable("Grabber", MementoBase.Identifier.Grabber, typeof(TriggerBase));
				grabber = gob.AddComponent<GrabberMain>();
				grabber.m_switchMain = lever;
				grabber.m_audio = Add<TriggerBase>("Grabber Sound", gob.transform).gameObject;
				grabber.m_indicatorPanel = Add<IndicatorPanel>("Panel", gob.transform);
				grabber.m_indicatorPanel.m_ready = Add<MeshRenderer>("Ready", gob.transform).gameObject;
				grabber.m_indicatorPanel.m_notReady = Add<MeshRenderer>("Not Ready", gob.transform).gameObject;
				GameObject carrier = ExampleLevel.Make("Carrier", gob.transform);
				carrier.AddComponent<BoxCollider>().isTrigger = true;
				grabber.m_carrier = carrier.AddComponent<GrabberCarrier>();
				grabber.m_pole = ExampleLevel.Make("Pole", gob.transform);
				grabber.m_clawParent = ExampleLevel.Make("Claws", gob.transform);
				GameObject detector = ExampleLevel.Make("Detector", gob.transform);
				detector.AddComponent<BoxCollider>().isTrigger = true;
				grabber.m_obstacleDetector = detector.AddComponent<ObstacleDetector>();
				// The go rail runs from x -6 to 6 at z -20 and the return rail from x 6 to -6 at z
				// -21, so at the output the grabber stands on the return rail's first node, (6, 0,
				// -21).
				grabber.m_pathGo = Rail("grab go", new Vector3(-6f, 0f, -20f), new Vector3(6f, 0f, -20f));
				grabber.m_pathReturn = Rail("grab return", new Vector3(6f, 0f, -21f), new Vector3(-6f, 0f, -21f));
			});
			level.Run(2);
			door.InitWithState(DoorMain.State.OpenForward);
			// The open leaf rotation is kept to compare after the restore.
			Quaternion open = door.m_animation.m_doorObj.transform.rotation;
			// Firing the crossroad's C-to-D id before the save and its A-to-B id after still
			// restores the C-to-D axis.
			crossroad.GetComponent<TriggerBase>().Fire(new TriggerElement(crossroad.m_idToCD));
			// Progress 0.5 on the rail from x -4 to 4 puts the block at x 0.
			pushable.m_currPointOnPath = 0.5f;
			pushable.PutOnPath(pushable.m_path.nodes.ToArray());
			grabber.RestoreToAtOutputState();
			// Flipped once, the lever reads Right with its animation turned 90 degrees; the second
			// flip, in the change, is undone.
			lever.m_switchInput.Flip(false);
			// Used-up switches come back locked with their animating texture off, even though the
			// change resets them.
			button.SetUnusable();
			wheel.SetUnusable();

			SaveChangeRestore(level, () => {
				door.InitWithState(DoorMain.State.Closed);
				crossroad.GetComponent<TriggerBase>().Fire(new TriggerElement(crossroad.m_idToAB));
				pushable.m_currPointOnPath = 0.9f;
				pushable.PutOnPath(pushable.m_path.nodes.ToArray());
				grabber.RestoreToAtInputState();
				lever.m_switchInput.Flip(false);
				button.Reset();
				wheel.Reset();
			});
			Assert.Equal(DoorMain.State.OpenForward, door.DoorState);
			Assert.Equal(open, door.m_animation.m_doorObj.transform.rotation);
			Assert.Equal(CrossroadMechanism.MoveAxis.CtoD, crossroad.MoveAxisForSaving());
			Assert.Equal(0.5f, pushable.m_currPointOnPath);
			Assert.Equal(0f, pushable.transform.position.x, 2);
			Assert.True(grabber.IsAtOutput);
			Assert.Equal(grabber.m_pathReturn.nodes[0], grabber.transform.position);
			Assert.Equal(SwitchLRState.Right, lever.m_switchInput.m_state);
			Assert.Equal(90f, lever.m_switchInput.m_switchAnimation.transform.localRotation.eulerAngles.y, 2);
			Assert.True(button.m_bLocked);
			Assert.False(button.GetComponentInChildren<ComponentAnimatingTexture>().enabled);
			Assert.True(wheel.m_bLocked);
			Assert.False(wheel.GetComponentInChildren<ComponentAnimatingTexture>().enabled);
		}
	}

	[Fact]
	public void ACloudSaveIsNewerOnALaterLevelOrALaterCheckpointOfTheSameLevel()
	{
		using (LevelRun level = new LevelRun()) {
			MgrSave.SaveLevelProgress(3);
			MgrSave.SaveCheckPoint(3, 2, string.Empty);
			// With level 3, checkpoint 2 saved locally: a later level wins whatever its
			// checkpoint, a later checkpoint of level 3 wins, the same checkpoint does not, and an
			// earlier level loses even with checkpoint 5.
			Assert.True(MgrSave.CompareSaves(4, 0));
			Assert.True(MgrSave.CompareSaves(3, 3));
			Assert.False(MgrSave.CompareSaves(3, 2));
			Assert.False(MgrSave.CompareSaves(2, 5));
		}
	}
}
