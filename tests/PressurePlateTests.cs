/*
 * Drives pressure plates in the example level. Plate builds a trigger box with TriggerBase,
 * PressurePlateMain and its animation bars and audio, and Fired records, in order, which of the
 * plate's eight fire ids go off. One test walks the character on and off the plate and checks that
 * the audio ids fire at once while senderStart and senderStop come later. The other pushes a grid
 * block onto the plate and checks that the plate stays pressed after the character leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PressurePlateTests
{
	// A pressure plate as a scene holds it: a flat trigger area with its animated bars and its audio.
	static PressurePlateMain Plate(Vector3 position, Vector3 size)
	{
		GameObject gob = ExampleLevel.Make("Pressure Plate", null, position);
		BoxCollider area = gob.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = size;
		// Centered at half the height so the box rests on the plate's origin: for a height of 0.2
		// it spans y 0 to 0.2.
		area.center = Vector3.up * size.y / 2f;
		gob.AddComponent<TriggerBase>();
		PressurePlateMain plate = gob.AddComponent<PressurePlateMain>();
		plate.m_anim = gob.AddComponent<PressurePlateAnim>();
		plate.m_anim.m_uiBarsTop.Add(ExampleLevel.Make("Bar Top", gob.transform).transform);
		plate.m_anim.m_uiBarsRight.Add(ExampleLevel.Make("Bar Right", gob.transform).transform);
		plate.m_anim.m_uiBarsBtm.Add(ExampleLevel.Make("Bar Bottom", gob.transform).transform);
		plate.m_anim.m_uiBarsLeft.Add(ExampleLevel.Make("Bar Left", gob.transform).transform);
		plate.m_audio = gob.AddComponent<PressurePlateAudio>();
		return plate;
	}

	static List<string> Fired(PressurePlateMain plate)
	{
		List<string> fired = new List<string>();
		foreach (string id in new string[] { "senderStart", "senderStop", "switchFeedback", "audioActivate", "audioDeactivate", "audioLoopStart", "audioLoopStop", "audioFeedback" }) {
			// Each callback closes over its own copy of the id.
			string name = id;
			plate.GetComponent<TriggerBase>().AddFireCallBack(id, delegate() { fired.Add(name); });
		}
		return fired;
	}

	[Fact]
	public void TheCharacterOnThePlateFiresSenderStartAfterAMomentAndSenderStopAfterLeaving()
	{
		using (LevelRun level = new LevelRun()) {
			PressurePlateMain plate = null;
			Host.Build(() => plate = Plate(new Vector3(0f, 0f, 2f), new Vector3(1f, 0.2f, 1f)));
			level.StartLevel();
			List<string> fired = Fired(plate);
			Transform bar = plate.m_anim.m_uiBarsTop[0];
			// After 45 frames of walking onto the plate only the activation audio has fired;
			// senderStart comes within the next 20 frames of standing there.
			level.Run(45, KeyCode.UpArrow);
			Assert.Equal(new string[] { "audioActivate", "audioLoopStart" }, fired);
			level.Run(20);
			Assert.Equal(new string[] { "audioActivate", "audioLoopStart", "senderStart", "switchFeedback", "audioFeedback" }, fired);
			level.Run(5);
			Assert.NotEqual(0f, bar.localPosition.x);

			level.Run(15, KeyCode.DownArrow);
			// Leaving fires the two deactivation ids at once, at indexes 5 and 6; senderStop comes
			// within 30 more frames.
			Assert.Equal(7, fired.Count);
			Assert.Equal(new string[] { "audioDeactivate", "audioLoopStop" }, fired.GetRange(5, 2));
			level.Run(30);
			Assert.Equal(new string[] { "audioDeactivate", "audioLoopStop", "senderStop", "switchFeedback", "audioFeedback" }, fired.GetRange(5, 5));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void APushedBlockPressesThePlateAndKeepsItPressedWhenTheCharacterLeavesIt()
	{
		using (LevelRun level = new LevelRun()) {
			PressurePlateMain plate = null;
			Host.Build(() => {
				// The plate is 2 units wide and centered at x 0.5, so it spans x -0.5 to 1.5 at z
				// 3, one cell beyond the block at z 2.
				plate = Plate(new Vector3(0.5f, 0f, 3f), new Vector3(2f, 0.2f, 1f));
				PushableTests.GridBlock("Block", new Vector3(0f, 0f, 2f));
			});
			level.StartLevel();
			List<string> fired = Fired(plate);
			level.Run(20, KeyCode.UpArrow);
			level.Run(60, KeyCode.Space);
			// Space and up together push the block one cell onto the plate.
			Host.SetKeys(KeyCode.Space, KeyCode.UpArrow);
			Host.Step(10);
			level.Run(60);
			Assert.Equal(1, fired.FindAll(id => id == "senderStart").Count);

			level.Run(30, KeyCode.RightArrow);
			level.Run(40, KeyCode.UpArrow);
			level.Run(90, KeyCode.DownArrow);
			Assert.Equal(1, fired.FindAll(id => id == "senderStart").Count);
			Assert.Equal(0, fired.FindAll(id => id == "senderStop").Count);
			Assert.Empty(Host.Exceptions);
		}
	}
}
