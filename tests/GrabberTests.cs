/*
 * Drives a grabber that carries a block along one path and brings it back along another. It has a
 * lever switch, an indicator panel, claws, a carrier and an obstacle detector at the drop place
 * that only sees the Character layer. The test checks that the lever stays locked until a block is
 * at the input. It also checks that "grabAndGo" carries the block to the output but keeps it while
 * the drop place is taken. "grabAndReturn" carries it there and back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GrabberTests
{
	/// <summary>
	/// The go path runs from INPUT to OUTPUT, and the return path is the same two points reversed.
	/// </summary>
	static readonly Vector3 INPUT = new Vector3(2f, 0f, -3f);
	static readonly Vector3 OUTPUT = new Vector3(8f, 0f, -3f);

	static GrabberMain Grabber()
	{
		GrabberMain grabber = null;
		Host.Build(() => {
			GameObject sw = ExampleLevel.Make("Lever", null, new Vector3(-2f, 0f, -3f));
			SwitchMainOnePressTwoState lever = sw.AddComponent<SwitchMainOnePressTwoState>();
			ExampleLevel.Make("Input", sw.transform).AddComponent<SwitchInputBase>();
			lever.m_cooldownBar = ExampleLevel.Make("Bar", sw.transform).AddComponent<SwitchCooldownBar>();

			GameObject gob = ExampleLevel.Make("Grabber", null, INPUT);
			gob.AddComponent<TriggerBase>();
			grabber = gob.AddComponent<GrabberMain>();
			// Two seconds each way for the go and return trips.
			grabber.m_durationGo = grabber.m_durationReturn = 2f;
			grabber.m_switchMain = lever;
			grabber.m_indicatorPanel = ConveyorTests.Indicator(new Vector3(0f, 1f, -4f));
			grabber.m_pole = ExampleLevel.Make("Pole", gob.transform);
			grabber.m_clawParent = ExampleLevel.Make("Claws", gob.transform, new Vector3(0f, 4f, 0f));
			// Fills every slot of m_claw, whatever length GrabberMain gives it.
			for (int i = 0; i < grabber.m_claw.Length; i++) {
				grabber.m_claw[i] = ExampleLevel.Make("Claw", grabber.m_clawParent.transform);
			}
			GameObject carrier = ExampleLevel.Make("Carrier", gob.transform);
			carrier.AddComponent<BoxCollider>().isTrigger = true;
			grabber.m_carrier = carrier.AddComponent<GrabberCarrier>();
			grabber.m_carrier.m_grabberMain = grabber;
			grabber.m_audio = ExampleLevel.Make("Audio", gob.transform);
			grabber.m_audio.AddComponent<TriggerBase>();
			grabber.m_pathGo = ExampleLevel.Make("Path Go").AddComponent<iTweenPath>();
			grabber.m_pathGo.nodes = new List<Vector3> { INPUT, OUTPUT };
			grabber.m_pathReturn = ExampleLevel.Make("Path Return").AddComponent<iTweenPath>();
			grabber.m_pathReturn.nodes = new List<Vector3> { OUTPUT, INPUT };
			GameObject drop = ExampleLevel.Make("Drop Place", null, OUTPUT);
			drop.AddComponent<BoxCollider>().isTrigger = true;
			grabber.m_obstacleDetector = drop.AddComponent<ObstacleDetector>();
			// A mask with only the Character layer's bit. The obstacle is put on that layer so the
			// detector sees it.
			grabber.m_obstacleDetector.m_layer = 1 << LayerMask.NameToLayer("Character");
		});
		return grabber;
	}

	[Fact]
	public void TheGrabberCarriesTheBlockToTheDropPlaceWhenItIsFreeAndBringsItBack()
	{
		using (LevelRun level = new LevelRun()) {
			GrabberMain grabber = Grabber();
			TriggerBase tb = grabber.GetComponent<TriggerBase>();
			List<string> audio = ConveyorTests.Listen(grabber.m_audio.GetComponent<TriggerBase>(), "audioGrab", "audioRelease");
			level.Run(5);
			// Tried with no block at the input: the lever stays locked and the not-ready part of
			// the indicator is not shown.
			tb.Fire(new TriggerElement("lockedTry"));
			level.Run(15);
			Assert.False(grabber.m_indicatorPanel.m_notReady.renderer.enabled);
			Assert.True(grabber.m_switchMain.m_bLocked);

			GameObject block = null, obstacle = null;
			Host.Build(() => {
				block = ConveyorTests.Block("Block", INPUT);
				obstacle = ExampleLevel.Make("Obstacle", null, OUTPUT);
				obstacle.layer = LayerMask.NameToLayer("Character");
				obstacle.AddComponent<SphereCollider>();
				obstacle.AddComponent<Rigidbody>().isKinematic = true;
			});
			// Once the block sits at INPUT, the lever unlocks and the ready part shows at full
			// alpha, to two decimals.
			level.Run(40);
			Assert.False(grabber.m_switchMain.m_bLocked);
			Assert.Equal(1f, grabber.m_indicatorPanel.m_ready.renderer.material.color.a, 2);

			tb.Fire(new TriggerElement("grabAndGo"));
			// The claw parent's lowest tracked height must reach m_heightClawDown, so the claws
			// went down to grab. By the end the block hangs under the carrier at OUTPUT.
			List<Vector3> claw = CrossroadTests.Track(grabber.m_clawParent.transform, 331);
			Assert.Equal(grabber.m_heightClawDown, claw.Min(p => p.y), 3);
			Assert.Same(grabber.m_carrier.transform, block.transform.parent);
			Assert.Equal(OUTPUT, grabber.transform.position);
			Assert.Equal(OUTPUT, block.transform.position);
			// The obstacle still takes the drop place, so after 121 more frames only the grab has
			// sounded. The claws are back at their built height of 4 and the block is still held.
			level.Run(120);
			Assert.Equal(new[] { "audioGrab" }, audio);
			Assert.Equal(4f, grabber.m_clawParent.transform.localPosition.y, 3);
			// Moving the obstacle off frees the drop place; 241 frames later the block is let go
			// and the release sounds.
			obstacle.transform.position = new Vector3(-2f, 0f, 3f);
			level.Run(240);
			Assert.Null(block.transform.parent);
			Assert.Equal(new[] { "audioGrab", "audioRelease" }, audio);
			Assert.Equal(4f, grabber.m_clawParent.transform.localPosition.y, 3);

			// A round trip back to INPUT ends with the block free. The detector's collider is
			// still a trigger, and the audio trigger has fired twice per trip.
			tb.Fire(new TriggerElement("grabAndReturn"));
			level.Run(480);
			Assert.Equal(INPUT, block.transform.position);
			Assert.Null(block.transform.parent);
			Assert.True(grabber.m_obstacleDetector.collider.isTrigger);
			Assert.Equal(4, audio.Count);
			Assert.Empty(Host.Exceptions);
		}
	}
}
