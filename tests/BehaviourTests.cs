/*
 * Builds small scenes in Host.Build, adds one or more Bhvr components, fires their trigger ids
 * through Fire and steps the level with LevelRun.Run, then checks lights, materials, text, audio
 * filters, renderers, bodies, the character, the camera and trigger receivers. Curve and Cue build
 * the animation curves and audio cues that these behaviours read. Each test disposes its LevelRun
 * and finally asserts that Host.Exceptions is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BehaviourTests
{
	/// <summary>
	/// Routes an id to the object's TriggerBase as one TriggerElement, the same path a trigger
	/// would take.
	/// </summary>
	static void Fire(GameObject gob, string id)
	{
		gob.GetComponent<TriggerBase>().Fire(new TriggerElement(id));
	}

	// A curve through the points (time, value, ...), straight between them.
	static AnimationCurve Curve(params float[] points)
	{
		// An odd count of floats drops the last one through the integer division. Keyframe is a
		// struct, so fields are written through the array index rather than through a copy.
		Keyframe[] keys = new Keyframe[points.Length / 2];
		for (int i = 0; i < keys.Length; ++i) {
			keys[i].time = points[2 * i];
			keys[i].value = points[2 * i + 1];
		}
		// Each segment's slope goes to the out tangent of its start key and the in tangent of its
		// end key, so the curve is straight between points. For (0,1),(0.2,0),(0.4,1) the slopes
		// are -5 then +5. The first in tangent and last out tangent keep their default zero.
		for (int i = 0; i + 1 < keys.Length; ++i) {
			float slope = (keys[i + 1].value - keys[i].value) / (keys[i + 1].time - keys[i].time);
			keys[i].outTangent = keys[i + 1].inTangent = slope;
		}
		AnimationCurve curve = new AnimationCurve();
		curve.keys = keys;
		return curve;
	}

	/// <summary>
	/// One clip, named after the cue, whose length is the given seconds.
	/// </summary>
	static AudioCue Cue(string name, float length)
	{
		AudioCue cue = new AudioCue();
		cue.name = name;
		cue.m_clips = new AudioClip[] { new AudioClip(name, length) };
		return cue;
	}

	[Fact]
	public void LightsToggleSwitchAndFlickerOnTheirIds()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject lamp = null;
			Host.Build(() => {
				lamp = ExampleLevel.Make("Lamp", null, new Vector3(-2f, 3f, 0f));
				lamp.AddComponent<Light>();
				lamp.AddComponent<AudioSource>();
				lamp.AddComponent<BhvrLightToggle>();
				// With m_setTo false, the "light_set_on" id turns the light off, as the later
				// assertion shows.
				lamp.AddComponent<BhvrLightSetOnOff>().m_setTo = false;
				BhvrLightFlicker flicker = lamp.AddComponent<BhvrLightFlicker>();
				flicker.m_mode = BhvrLightFlicker.Mode.OnlyOnceWhenTriggered;
				// The flicker curve runs 1 to 0 to 1 over 0.4 s, so the light goes dark midway and
				// returns by the end.
				flicker.m_lightState = Curve(0f, 1f, 0.2f, 0f, 0.4f, 1f);
				flicker.m_audioPlayer = lamp.AddComponent<BhvrAudio>();
				flicker.m_audioPlayer.m_cue = Cue("buzz", 0.1f);
			});
			Light light = lamp.GetComponent<Light>();
			level.Run(1);
			// The first toggle turns the enabled light off and the second turns it back on.
			Fire(lamp, "light_toggle");
			Assert.False(light.enabled);
			Fire(lamp, "light_toggle");
			Assert.True(light.enabled);

			// Starting the flicker plays the buzz cue right away while the light is still on.
			Fire(lamp, "light_flicker");
			Assert.True(light.enabled);
			Assert.True(lamp.GetComponent<AudioSource>().isPlaying);
			level.Run(15);
			Assert.False(light.enabled);
			level.Run(15);
			Assert.True(light.enabled);
			// The flicker ran once, so after this the light stays off for another 30 frames.
			Fire(lamp, "light_set_on");
			Assert.False(light.enabled);
			level.Run(30);
			Assert.False(light.enabled);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void MaterialTextTextureAndFilterFollowTheirCurvesAndSetValues()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject panel = null, text = null;
			Host.Build(() => {
				panel = ExampleLevel.Make("Panel");
				panel.AddComponent<MeshRenderer>().sharedMaterial = new Material();
				BhvrMatAlphaCurve curve = panel.AddComponent<BhvrMatAlphaCurve>();
				curve.m_curve = Curve(0f, 0f, 1f, 1f);
				curve.m_loop = false;
				// Alpha and colour setters sit beside the curve on one material, so the test can
				// switch which behaviour is driving it.
				panel.AddComponent<BhvrMatAlphaSet>().m_alpha = 0.25f;
				BhvrMatColourSet colour = panel.AddComponent<BhvrMatColourSet>();
				colour.m_colour = Color.red;
				BhvrTextureOffsetAnim offset = panel.AddComponent<BhvrTextureOffsetAnim>();
				// The offset animation starts stopped, and each "animTexture" fire flips it.
				offset.m_enabled = false;
				offset.m_speed = new Vector2(0.5f, 0f);
				BhvrLowPassFilter filter = panel.AddComponent<BhvrLowPassFilter>();
				// Enable runs the cutoff from 5000 down to 500 Hz over 0.5 s, and disable runs it
				// back up.
				filter.enable_cutoffFrequency = Curve(0f, 5000f, 0.5f, 500f);
				filter.disable_cutoffFrequency = Curve(0f, 500f, 0.5f, 5000f);

				text = ExampleLevel.Make("Text");
				BhvrTextMeshAlphaCurve textCurve = text.AddComponent<BhvrTextMeshAlphaCurve>();
				textCurve.m_curve = Curve(0f, 1f, 0.5f, 0f);
				textCurve.m_loop = false;
				text.AddComponent<BhvrTextMeshAlphaSet>().m_alpha = 0.75f;
			});
			level.Run(1);
			Material material = panel.renderer.material;
			TextMesh textMesh = text.GetComponent<TextMesh>();
			AudioLowPassFilter lowPass = panel.GetComponent<AudioLowPassFilter>();
			Fire(panel, "matAlphaCurve");
			Fire(text, "textMeshAlphaCurve");
			Fire(panel, "animTexture");
			Fire(panel, "filter_enable");
			// The bounds fit frames of about 1/60 s. 14 frames is roughly 0.23 s, which puts the
			// text curve near 0.53 and the cutoff near 5000 − 4500 × 0.47 ≈ 2900 Hz.
			level.Run(14);
			Assert.Equal(0.25f, material.color.a, 1);
			Assert.Equal(0.5f, textMesh.color.a, 1);
			Assert.InRange(lowPass.cutoffFrequency, 2600f, 2900f);
			Fire(text, "textMeshAlphaSet");
			// At 30 frames (about 0.5 s) the alpha curve reads 0.5, the text alpha has been set to
			// 0.75, and the filter is near its 500 Hz end. At 0.5 units/s the offset is about
			// 0.25.
			level.Run(16);
			Assert.Equal(0.5f, material.color.a, 1);
			Assert.Equal(0.75f, textMesh.color.a);
			Assert.InRange(lowPass.cutoffFrequency, 500f, 650f);
			float offset = material.GetTextureOffset("_MainTex").x;
			Assert.InRange(offset, 0.2f, 0.3f);
			// The second fire stops the offset, which then must not change. Setting alpha pins the
			// material at 0.25 after the curve has finished.
			Fire(panel, "animTexture");
			Fire(panel, "matAlphaSet");
			level.Run(60);
			Assert.Equal(0.25f, material.color.a);
			Assert.Equal(offset, material.GetTextureOffset("_MainTex").x);

			// The colour moves toward red over time, so green is partway down after 15 frames and
			// fully red after 35.
			Fire(panel, "matColourSet");
			level.Run(15);
			Assert.True(material.color.g < 0.9f && material.color.g > 0f);
			level.Run(20);
			Assert.Equal(Color.red, material.color);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnAreaEnteredHidesTogglesSpawnsLogsAndStopsAndObjectsHideOrGoOnTheirIds()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject plate = null, sign = null, rubble = null, crate = null;
			Host.Build(() => {
				GameObject spark = new GameObject("Spark");
				Host.RegisterResource("Spark", spark);
				plate = ExampleLevel.Make("Plate", null, new Vector3(0f, 2f, -3f));
				plate.AddComponent<BoxCollider>().isTrigger = true;
				plate.AddComponent<MeshRenderer>();
				plate.AddComponent<ParticleSystem>().enableEmission = false;
				// AllAtOnce sends all six ids the moment something enters the trigger box.
				TriggerData data = plate.AddComponent<TriggerAreaEnter>().m_triggerData;
				data.type = FireMode.AllAtOnce;
				data.triggers = new TriggerElement[] { new TriggerElement("renderToggle"), new TriggerElement("particleToggle"),
					new TriggerElement("setEnableCollider"), new TriggerElement("setKinematic"), new TriggerElement("debug"),
					new TriggerElement("spawnPrefab") };
				plate.AddComponent<BhvrRenderToggle>().m_setVisible = false;
				plate.AddComponent<BhvrParticleToggle>();
				plate.AddComponent<BhvrSetEnableCollider>().m_action = BhvrSetEnableCollider.Mode.Toggle;
				BhvrSetIsKinematic kinematic = plate.AddComponent<BhvrSetIsKinematic>();
				kinematic.m_action = BhvrSetIsKinematic.Mode.TurnOn;
				// Kinematic, debug log and spawn act on the object that entered (the crate), not
				// on the plate.
				kinematic.m_runOnTriggerer = true;
				plate.AddComponent<BhvrDebugLog>().m_runOnTriggerer = true;
				BhvrSpawnPrefab spawn = plate.AddComponent<BhvrSpawnPrefab>();
				spawn.m_prefab = spark;
				spawn.m_poolSize = 1;
				spawn.m_runOnTriggerer = true;
				spawn.m_fixPositionY = true;
				spawn.m_timeToLiveAfterSpawn = 1f;

				crate = ExampleLevel.Make("Crate", null, new Vector3(-2f, 2f, -3f));
				crate.layer = 9;
				crate.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
				Rigidbody body = crate.AddComponent<Rigidbody>();
				body.useGravity = false;
				// The crate drifts right at 2 units/s without gravity, reaching the plate between
				// the checks at 30 and 45 frames.
				body.velocity = new Vector3(2f, 0f, 0f);

				sign = ExampleLevel.Make("Sign");
				sign.AddComponent<BhvrSetActive>();
				rubble = ExampleLevel.Make("Rubble");
				rubble.AddComponent<BhvrDestroy>();
			});
			level.Run(30);
			// The crate has not reached the plate yet, so nothing has fired.
			Assert.True(plate.renderer.enabled);
			level.Run(15);
			Assert.False(plate.renderer.enabled);
			Assert.True(plate.particleSystem.isPlaying);
			Assert.False(plate.collider.enabled);
			Assert.True(crate.rigidbody.isKinematic);
			Assert.Contains("Crate says \"Hello World!\"", level.m_log);
			// The spawned clone is found as a child of the plate. Its x lies where the crate
			// entered, its y is forced to 0 by m_fixPositionY, and z matches the crate.
			GameObject spawned = plate.transform.Find("Spark(Clone)").gameObject;
			Assert.True(spawned.activeSelf);
			Assert.Equal(0f, spawned.transform.position.y);
			Assert.Equal(-3f, spawned.transform.position.z, 3);
			Assert.InRange(spawned.transform.position.x, -1f, -0.5f);
			// m_timeToLiveAfterSpawn of 1 s deactivates the pooled clone within these 60 frames.
			level.Run(60);
			Assert.False(spawned.activeSelf);

			Fire(sign, "setActive");
			Fire(rubble, "destroy");
			level.Run(1);
			Assert.False(sign.activeSelf);
			// The comparison goes through Unity's overloaded ==, which reports a destroyed object
			// as null once the frame has run.
			Assert.True(rubble == null);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheCharacterIsStoppedFreedAndKilledOnTheirIds()
	{
		using (LevelRun level = new LevelRun()) {
			// The character comes from StartLevel, so the hub is created directly instead of
			// inside Host.Build.
			level.StartLevel();
			level.Record(typeof(MessageCharacterDies));
			GameObject hub = new GameObject("Hub");
			BhvrCharMoveSet moveSet = hub.AddComponent<BhvrCharMoveSet>();
			hub.AddComponent<BhvrKillCharacter>();
			level.Run(1);
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			// In its default action the behaviour makes the character unmovable, so holding Up for
			// 30 frames leaves z at 0.
			Fire(hub, "setCharMove");
			level.Run(30, KeyCode.UpArrow);
			Assert.False(move.movable);
			Assert.Equal(0f, level.Character.transform.position.z, 2);
			// In Toggle mode the same id frees the character again, and the held key then moves it
			// forward.
			moveSet.m_action = BhvrCharMoveSet.Mode.Toggle;
			Fire(hub, "setCharMove");
			level.Run(30, KeyCode.UpArrow);
			Assert.True(level.Character.transform.position.z > 0.5f);

			Fire(hub, "killPlayer");
			level.Run(1);
			// Exactly one death message is recorded, and movement stays disabled afterwards.
			Assert.Equal(1, level.Count<MessageCharacterDies>());
			Assert.False(move.movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheCameraStopsFollowingAndShakesOnTheirIds()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			GameObject rig = GameObject.Find("Camera Rig");
			CameraMain cam = rig.GetComponent<CameraMain>();
			Assert.True(cam.TrackingEnabled);
			rig.AddComponent<BhvrCamFollowCharacterToggle>();
			BhvrCameraShaker shaker = rig.AddComponent<BhvrCameraShaker>();
			shaker.m_shakeAmplitude = Curve(0f, 1f, 1f, 0f);
			shaker.m_shakeFrequency = 2f;
			level.Run(1);
			// While following is off, the character walks away for 60 frames but the rig stays at
			// z 0. Toggling back lets the rig catch up.
			Fire(rig, "cameraFollowToggle");
			Assert.False(cam.TrackingEnabled);
			level.Run(60, KeyCode.UpArrow);
			Assert.Equal(0f, rig.transform.position.z, 2);
			Fire(rig, "cameraFollowToggle");
			level.Run(30);
			Assert.True(rig.transform.position.z > 0.5f);

			Transform camera = Camera.main.transform;
			// The amplitude starts at 1 and falls to 0 over 1 s at 2 Hz. After 7 frames the camera
			// has risen above 0.5, and once the curve ends it returns to the origin.
			Fire(rig, "cameraShaker");
			level.Run(7);
			Assert.True(camera.localPosition.y > 0.5f);
			level.Run(60);
			Assert.Equal(Vector3.zero, camera.localPosition);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TriggerBehavioursChangeAReceiverResetAnIndexChangeAModeAndStopAll()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject hub = null;
			TriggerReceiver first = null, second = null;
			Host.Build(() => {
				first = ExampleLevel.Make("First").AddComponent<TriggerReceiver>();
				first.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("first") };
				second = ExampleLevel.Make("Second").AddComponent<TriggerReceiver>();
				second.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("second") };
				hub = ExampleLevel.Make("Hub");
				TriggerData steps = hub.AddComponent<TriggerReceiver>().m_triggerData;
				steps.id = "steps";
				steps.type = FireMode.OnePerFire;
				steps.triggers = new TriggerElement[] { new TriggerElement("a"), new TriggerElement("b"), new TriggerElement("c") };
				BhvrSender sender = hub.AddComponent<BhvrSender>();
				ReceiverElement toFirst = new ReceiverElement();
				toFirst.value = first;
				// The sender starts out pointing only at the first receiver. BhvrChangeReceiver
				// later swaps it to the second.
				sender.receiverData.receivers = new ReceiverElement[] { toFirst };
				BhvrChangeReceiver change = hub.AddComponent<BhvrChangeReceiver>();
				change.m_targetSender = sender;
				change.m_targetReceiver = second;
				// Index reset, mode change and stop-all all act on the hub's own receiver with id
				// "steps".
				hub.AddComponent<BhvrTriggerDataIndexReset>().m_triggerId = "steps";
				BhvrTriggerModeChange mode = hub.AddComponent<BhvrTriggerModeChange>();
				mode.m_id = "disable";
				mode.m_targetTrigger = "steps";
				hub.AddComponent<BhvrTriggerStopAll>();
			});
			List<string> fired = new List<string>();
			foreach (GameObject gob in new[] { first.gameObject, second.gameObject, hub }) {
				foreach (string id in new[] { "first", "second", "a", "b", "c" }) {
					// The copy gives each delegate its own id, so the callback records the id it
					// was registered under.
					string name = id;
					gob.GetComponent<TriggerBase>().AddFireCallBack(id, delegate() { fired.Add(name); });
				}
			}
			level.Run(1);
			TriggerReceiver steps = hub.GetComponent<TriggerReceiver>();
			// The first send still reaches the first receiver. The retarget takes effect before
			// the second send, which reaches only the second.
			Fire(hub, "sender");
			Fire(hub, "changeReceiver");
			level.Run(1);
			Fire(hub, "sender");
			level.Run(1);
			Assert.Equal(new[] { "first", "second" }, fired);

			fired.Clear();
			// OnePerFire fires one element per Run, in order: a, then b. After "resetIndex" it
			// starts again at a.
			steps.Run();
			level.Run(1);
			steps.Run();
			level.Run(1);
			Fire(hub, "resetIndex");
			steps.Run();
			level.Run(1);
			// "disable" switches the steps trigger off, so this Run records nothing and the list
			// stays a, b, a.
			Fire(hub, "disable");
			steps.Run();
			level.Run(1);
			Assert.Equal(new[] { "a", "b", "a" }, fired);

			// The element is delayed by 0.5 s. "stop_all_triggers" cancels it before it fires, so
			// the count stays at 3.
			TriggerElement late = new TriggerElement("c");
			late.delay = 0.5f;
			hub.GetComponent<TriggerBase>().Fire(late);
			Fire(hub, "stop_all_triggers");
			level.Run(60);
			Assert.Equal(3, fired.Count);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ASwitchDrawsALineToItsObjectAndRemovesIt()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject lever = null, door = null;
			Host.Build(() => {
				// The registered outline prefab carries the mover and particles that the drawn
				// line animates.
				GameObject outline = new GameObject("Outline");
				outline.AddComponent<BhvrTransfMoveTo>();
				outline.AddComponent<ParticleSystem>();
				Host.RegisterResource("Outline", outline);
				door = ExampleLevel.Make("Door", null, new Vector3(2f, 0f, -3f));
				lever = ExampleLevel.Make("Lever", null, new Vector3(-2f, 0f, -3f));
				BhvrTempSwitchDrawLineToObject line = lever.AddComponent<BhvrTempSwitchDrawLineToObject>();
				line.m_targetObject = door;
				line.m_outlineObj = outline;
			});
			level.Run(1);
			Fire(lever, "drawLine");
			GameObject drawn = GameObject.Find("Outline(Clone)");
			// The clone starts 5 units below the lever. Its five targets go up above the lever,
			// across above the door and down to the door, in ping-pong, with particles playing.
			Assert.Equal(new Vector3(-2f, -5f, -3f), drawn.transform.position);
			BhvrTransfMoveTo move = drawn.GetComponent<BhvrTransfMoveTo>();
			Assert.Equal(5, move.m_targetList.targets.Length);
			Assert.Equal(new Vector3(-2f, 4f, -3f), move.m_targetList.targets[1].target);
			Assert.Equal(new Vector3(2f, 4f, -3f), move.m_targetList.targets[3].target);
			Assert.Equal(door.transform.position, move.m_targetList.targets[4].target);
			Assert.Equal(iTween.LoopType.pingPong, move.m_loopType);
			Assert.True(drawn.particleSystem.isPlaying);
			// Removing the line destroys the clone, so no object with that name remains after a
			// frame.
			Fire(lever, "removeLine");
			level.Run(1);
			Assert.Null(GameObject.Find("Outline(Clone)"));
			Assert.Empty(Host.Exceptions);
		}
	}
}
