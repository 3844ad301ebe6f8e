/*
 * Assembles conveyors in code: a main component, an indicator panel, a load-in trigger and an
 * iTween path with an action on it. Send-off conveyors also get a one-press lever wired to the
 * conveyor through a sender and receiver. The tests drop a block at the load point, fire ids and
 * follow the block, the lever lock, the indicator and the audio ids that Listen records.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ConveyorTests
{
	static readonly Vector3 LOAD_POS = new Vector3(2f, 0f, -3f);

	// A block (layer World, kinematic body) standing at the position.
	public static GameObject Block(string name, Vector3 position)
	{
		// The block is kinematic and sits on the "World" layer, and its 0.9 box fits inside one
		// unit cell.
		GameObject block = ExampleLevel.Make(name, null, position);
		block.layer = LayerMask.NameToLayer("World");
		block.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
		block.AddComponent<Rigidbody>().isKinematic = true;
		return block;
	}

	public static IndicatorPanel Indicator(Vector3 position)
	{
		GameObject gob = ExampleLevel.Make("Indicator", null, position);
		gob.AddComponent<TriggerBase>();
		IndicatorPanel panel = gob.AddComponent<IndicatorPanel>();
		// Ready and Not Ready are child renderers, which the tests read to see what the indicator
		// shows.
		panel.m_ready = ExampleLevel.Make("Ready", gob.transform);
		panel.m_ready.AddComponent<MeshRenderer>();
		panel.m_notReady = ExampleLevel.Make("Not Ready", gob.transform);
		panel.m_notReady.AddComponent<MeshRenderer>();
		return panel;
	}

	// Records the ids fired on the TriggerBase.
	public static List<string> Listen(TriggerBase tb, params string[] ids)
	{
		List<string> fired = new List<string>();
		foreach (string id in ids) {
			// Each delegate gets its own copy of the id, so it records the id it was registered
			// for.
			string name = id;
			tb.AddFireCallBack(id, () => fired.Add(name));
		}
		return fired;
	}

	// The conveyor: its load-in point at LOAD_POS, its action (a T subclass of ConveyorActionBase) on a path from there.
	static T Conveyor<T, TMain>(out TMain main, out IndicatorPanel panel, params Vector3[] nodes) where T : ConveyorActionBase where TMain : ConveyorMainBase
	{
		GameObject conveyor = ExampleLevel.Make("Conveyor", null, LOAD_POS);
		conveyor.AddComponent<TriggerBase>();
		main = conveyor.AddComponent<TMain>();
		main.m_indicator = panel = Indicator(new Vector3(0f, 1f, -4f));
		GameObject load = ExampleLevel.Make("Load In", conveyor.transform);
		load.AddComponent<BoxCollider>().isTrigger = true;
		main.m_loadInPoint = load.AddComponent<ConveyorLoadInPoint>();
		GameObject path = ExampleLevel.Make("Path", conveyor.transform);
		path.AddComponent<iTweenPath>().nodes = new List<Vector3>(nodes);
		T action = path.AddComponent<T>();
		main.m_conveyorAction = action;
		return action;
	}

	// The send-off conveyor with its lever (a one-press switch), its audio, and its action T on the path from LOAD_POS.
	static T SendOff<T>(out ConveyorMainSendOff main, out IndicatorPanel panel, params Vector3[] nodes) where T : ConveyorActionSendOff
	{
		// Lambdas cannot use out parameters, so results go through these locals and are copied out
		// after Host.Build.
		ConveyorMainSendOff m = null;
		IndicatorPanel p = null;
		T action = null;
		Host.Build(() => {
			GameObject sw = ExampleLevel.Make("Switch", null, new Vector3(-2f, 0f, -3f));
			SwitchMainOnePress lever = sw.AddComponent<SwitchMainOnePress>();
			lever.m_cooldown = 1f;
			ExampleLevel.Make("Input", sw.transform).AddComponent<SwitchInputBase>();
			lever.m_cooldownBar = ExampleLevel.Make("Bar", sw.transform).AddComponent<SwitchCooldownBar>();
			List<Vector3> path = new List<Vector3>(nodes);
			// The path begins at the load point, so the given nodes are only the route after it.
			path.Insert(0, LOAD_POS);
			action = Conveyor<T, ConveyorMainSendOff>(out m, out p, path.ToArray());
			action.m_timeToTravel = 2f;
			m.m_triggerActionID = "send";
			m.m_switchMain = lever;
			m.m_audio = ExampleLevel.Make("Audio", m.transform).AddComponent<ConveyorAudioSendOff>();
			// the lever's signal reaches the conveyor through its sender and the conveyor's receiver
			TriggerReceiver receiver = m.gameObject.AddComponent<TriggerReceiver>();
			receiver.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("send") };
			ReceiverElement element = new ReceiverElement();
			element.value = receiver;
			// The lever's BhvrSender is looked up on the switch object, so it must exist there
			// once the switch components are added.
			sw.GetComponent<BhvrSender>().receiverData.receivers = new ReceiverElement[] { element };
		});
		main = m;
		panel = p;
		return action;
	}

	[Fact]
	public void ALoadedBlockUnlocksTheSwitchAndTheSignalSendsItAlongThePath()
	{
		using (LevelRun level = new LevelRun()) {
			ConveyorMainSendOff main;
			IndicatorPanel panel;
			ConveyorActionSendOff action = SendOff<ConveyorActionSendOff>(out main, out panel, new Vector3(6f, 0f, -3f), new Vector3(6f, 0f, 0f));
			SwitchMainOnePress lever = main.m_switchMain;
			List<string> audio = Listen(main.m_audio.GetComponent<TriggerBase>(), "powerUp", "loopStart", "loopStop", "powerDown");
			TriggerBase tb = main.GetComponent<TriggerBase>();
			level.Run(5);
			// With no block loaded the lever stays locked. "notReady" blinks the Not Ready
			// renderer off and then on again.
			Assert.True(lever.m_bLocked);
			tb.Fire(new TriggerElement("notReady"));
			level.Run(15);
			Assert.False(panel.m_notReady.renderer.enabled);
			level.Run(15);
			Assert.True(panel.m_notReady.renderer.enabled);

			GameObject block = null;
			Host.Build(() => block = Block("Block", LOAD_POS));
			level.Run(60);
			// A block at the load point unlocks the lever and brings the Ready renderer to full
			// alpha.
			Assert.False(lever.m_bLocked);
			Assert.Equal(1f, panel.m_ready.renderer.material.color.a, 2);
			// Firing the lever's "sender" reaches the conveyor as "send". Within a second the
			// block has moved past x 4, power-up and loop audio have started, and the lever is
			// locked again.
			lever.GetComponent<TriggerBase>().Fire(new TriggerElement("sender"));
			level.Run(60);
			Assert.Equal(new[] { "powerUp", "loopStart" }, audio);
			Assert.True(block.transform.position.x > 4f);
			Assert.True(lever.m_bLocked);
			level.Run(90);
			// At the end of the 2 s trip the block rests on the last node, facing +z along the
			// last leg from (6,0,-3), and the audio has gone through its stop ids.
			Assert.Equal(new Vector3(6f, 0f, 0f), block.transform.position);
			Assert.Equal(new Vector3(0f, 0f, 1f), block.transform.forward);
			Assert.Equal(new[] { "powerUp", "loopStart", "loopStop", "powerDown" }, audio);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheToggleConveyorAcceleratesTheBlockOnStartAndBringsItToAHaltOnStop()
	{
		using (LevelRun level = new LevelRun()) {
			ConveyorMainToggleMove main = null;
			IndicatorPanel panel;
			GameObject block = null;
			Host.Build(() => {
				ConveyorActionToggleMove action = Conveyor<ConveyorActionToggleMove, ConveyorMainToggleMove>(out main, out panel, LOAD_POS, new Vector3(12f, 0f, -3f));
				action.m_acceleration = 0.5f;
				action.m_maxSpeed = 0.2f;
				main.m_audio = ExampleLevel.Make("Audio", main.transform).AddComponent<ConveyorAudioToggleMove>();
			});
			List<string> audio = Listen(main.m_audio.GetComponent<TriggerBase>(), "powerUp", "loopStart", "loopStop", "powerDown", "notReady");
			TriggerBase tb = main.GetComponent<TriggerBase>();
			level.Run(5);
			tb.Fire(new TriggerElement("start"));
			level.Run(5);
			// Starting with no block only plays the not-ready sound.
			Assert.Equal(new[] { "notReady" }, audio);
			Host.Build(() => block = Block("Block", LOAD_POS));
			level.Run(5);
			tb.Fire(new TriggerElement("start"));
			level.Run(30);
			float early = block.transform.position.x - LOAD_POS.x;
			level.Run(30);
			float late = block.transform.position.x - LOAD_POS.x;
			// The block starts from rest and speeds up, so after 60 frames it has covered more
			// than three times its distance at 30.
			Assert.True(early > 0f && late > 3f * early);
			Assert.True(Vector3.Distance(Vector3.right, block.transform.forward) < 1e-3f);
			// After "stop" the block slows to a halt well short of the path end and stays put.
			tb.Fire(new TriggerElement("stop"));
			level.Run(120);
			float halted = block.transform.position.x;
			level.Run(30);
			Assert.Equal(halted, block.transform.position.x);
			Assert.True(halted < 6f);
			Assert.Equal(new[] { "notReady", "powerUp", "loopStart", "loopStop", "powerDown" }, audio);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void WithoutAPathTheBlockGoesStraightFromNodeToNode()
	{
		using (LevelRun level = new LevelRun()) {
			ConveyorMainSendOff main;
			IndicatorPanel panel;
			SendOff<ConveyorActionSendOffNoPath>(out main, out panel, new Vector3(4f, 0f, -3f), new Vector3(4f, 0f, -5f));
			GameObject block = null;
			Host.Build(() => block = Block("Block", LOAD_POS));
			level.Run(5);
			main.m_switchMain.GetComponent<TriggerBase>().Fire(new TriggerElement("sender"));
			List<Vector3> track = CrossroadTests.Track(block.transform, 60);
			// Without a path the block moves on straight legs only, passing through the corner
			// node (4,0,-3).
			Assert.True(track.TrueForAll(p => p.z == -3f || p.x == 4f));
			Assert.True(track.Exists(p => p == new Vector3(4f, 0f, -3f)));
			Assert.Equal(new Vector3(4f, 0f, -5f), block.transform.position);
			// After the run, the travel time reads 0.8 rather than the 2 s SendOff set.
			Assert.Equal(0.8f, ((ConveyorActionSendOff)main.m_conveyorAction).m_timeToTravel, 3);
		}
	}
}
