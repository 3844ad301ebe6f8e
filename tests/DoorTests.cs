/*
 * Builds a door laid out as in a scene and walks the example character into it with arrow keys and
 * Space. The tests check DoorMain's state, the leaf's angle, the triggers fired, the character's
 * animation and whether it can move. A crate on the far side and a death in light cover the cases
 * where the door must stay closed or must not give control back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DoorTests
{
	static ObstacleDetector Detector(string name, Transform parent, float z)
	{
		// Each detector is a 1.4 × 1.8 × 1.4 trigger on Ignore Raycast, raised to y 1 and placed
		// at the given z from the door's centre.
		GameObject gob = ExampleLevel.Make(name, parent, new Vector3(0f, 1f, z));
		gob.layer = LayerMask.NameToLayer("Ignore Raycast");
		BoxCollider area = gob.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(1.4f, 1.8f, 1.4f);
		return gob.AddComponent<ObstacleDetector>();
	}

	// A door as a scene holds it, facing +z: a leaf hinged at its +x side (a solid on World with a kinematic body),
	// a focus area around it with an interaction point on each side, a detector on each side, the hints, the audio.
	static DoorMain Door(Vector3 position)
	{
		GameObject door = ExampleLevel.Make("Door", null, position);
		BoxCollider area = door.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = new Vector3(3f, 2f, 4f);
		area.center = Vector3.up;
		// The leaf's origin is the hinge at x 0.7. Its collider, centred 0.7 along -x and 1.4
		// wide, spans the doorway from x -0.7 to 0.7 around the door's centre.
		GameObject leaf = ExampleLevel.Make("Leaf", door.transform, new Vector3(0.7f, 0f, 0f));
		leaf.layer = LayerMask.NameToLayer("World");
		BoxCollider solid = leaf.AddComponent<BoxCollider>();
		solid.center = new Vector3(-0.7f, 1f, 0f);
		solid.size = new Vector3(1.4f, 2f, 0.2f);
		leaf.AddComponent<Rigidbody>().isKinematic = true;
		FocusGetter getter = door.AddComponent<FocusGetter>();
		getter.m_focusCollider = solid;
		// There is one interaction point on each side: z +1 in front and z -1 behind.
		getter.m_interactionPoints = new List<Vector3> { new Vector3(0f, -1f, 1f), new Vector3(0f, -1f, -1f) };

		DoorAnim anim = door.AddComponent<DoorAnim>();
		anim.m_doorObj = leaf;
		anim.m_hintFront = ExampleLevel.Make("Hint Front", door.transform).AddComponent<MeshRenderer>();
		anim.m_hintBack = ExampleLevel.Make("Hint Back", door.transform).AddComponent<MeshRenderer>();
		DoorMain main = door.AddComponent<DoorMain>();
		main.m_focusGetter = getter;
		main.m_animation = anim;
		main.m_audio = door.AddComponent<DoorAudio>();
		main.m_obstacleDetectorFront = Detector("Detector Front", door.transform, 0.7f);
		// The detectors sit at z ±0.7, so with their 1.4 depth each reaches from the leaf out to
		// 1.4 on its own side.
		main.m_obstacleDetectorBack = Detector("Detector Back", door.transform, -0.7f);
		return main;
	}

	[Fact]
	public void InteractOpensTheDoorAwayFromTheCharacterAndAgainFromTheOtherSideClosesIt()
	{
		using (LevelRun level = new LevelRun()) {
			DoorMain door = null;
			Host.Build(() => door = Door(new Vector3(0f, 0f, 3f)));
			level.StartLevel();
			List<string> fired = new List<string>();
			foreach (string id in new string[] { "door_open", "door_close", "door_blocked" }) {
				string name = id;
				// Each callback appends its own id, so the list keeps the order in which the door
				// fired them.
				door.GetComponent<TriggerBase>().AddFireCallBack(id, delegate() { fired.Add(name); });
			}
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			// The example's character keeps CharacterMove's default turn speed (10 degrees a second); a scene's is quicker.
			move.m_turnSpeed = 360f;
			CharacterAnimation anim = level.Character.GetComponent<CharacterAnimation>();
			level.Run(30, KeyCode.UpArrow);
			// Walking up from the origin meets the door at z 3 from its back (-z) side.
			Assert.True(door.IsInteractorInBack);
			level.Run(30, KeyCode.Space);
			// Interacting places the character at z 2, the door's z plus the back point's -1, and
			// the door opens forward, away from the character.
			Assert.Equal(new Vector3(0f, 0f, 2f), level.Character.transform.position);
			Assert.Equal(DoorMain.State.OpeningForward, door.DoorState);
			Assert.Equal(CharacterAnimation.State.OpenDoorL, anim.CurrState);
			Assert.True(anim.m_anim.IsPlaying("open door left"));
			Assert.False(move.movable);
			// Carried out of its area while it opens, the character leaves the door without hints.
			level.Character.transform.position = new Vector3(0f, 0f, -1f);
			// z -1 lies outside the door's area, which spans z 1 to 5.
			level.Run(90);
			Assert.False(door.IsInteractorInBack);
			Assert.Equal(0f, door.m_animation.m_hintFront.material.color.a);
			level.Character.transform.position = new Vector3(0f, 0f, 2f);
			Assert.Equal(DoorMain.State.OpenForward, door.DoorState);
			Assert.Equal(new string[] { "door_open" }, fired);
			Assert.Equal(CharacterAnimation.State.Idle, anim.CurrState);
			Assert.True(move.movable);
			// Fully open, the leaf stands at 85 degrees, compared to the nearest degree.
			Assert.Equal(85f, Mathf.DeltaAngle(0f, door.m_animation.m_doorObj.transform.rotation.eulerAngles.y), 0);

			// 75 frames of walking up take the character through the opening to the front side,
			// and Space then closes the door from there.
			level.Run(75, KeyCode.UpArrow);
			Assert.True(door.IsInteractorInFront);
			level.Run(120, KeyCode.Space);
			Assert.Equal(DoorMain.State.Closed, door.DoorState);
			Assert.Equal(new string[] { "door_open", "door_close" }, fired);
			Assert.Equal(0f, Mathf.DeltaAngle(0f, door.m_animation.m_doorObj.transform.rotation.eulerAngles.y), 0);
			Assert.True(move.movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ABlockOnTheFarSideLeavesTheDoorClosedWithAWiggle()
	{
		using (LevelRun level = new LevelRun()) {
			DoorMain door = null;
			Host.Build(() => {
				door = Door(new Vector3(0f, 0f, 3f));
				// The crate sits at z 4.2, so its unit box overlaps the front detector, which
				// covers z 3.0 to 4.4 around the door's z 3 plus 0.7.
				GameObject crate = ExampleLevel.Make("Crate", null, new Vector3(0f, 0.5f, 4.2f));
				crate.layer = LayerMask.NameToLayer("World");
				crate.AddComponent<BoxCollider>();
				crate.AddComponent<Rigidbody>().isKinematic = true;
			});
			level.StartLevel();
			int blocked = 0;
			door.GetComponent<TriggerBase>().AddFireCallBack("door_blocked", delegate() { ++blocked; });
			level.Run(30, KeyCode.UpArrow);
			// Space is held for the first step only, then released.
			Host.SetKeys(KeyCode.Space);
			float widest = 0f;
			for (int i = 0; i < 120; i++) {
				Host.Step();
				Host.SetKeys();
				Assert.Equal(DoorMain.State.Closed, door.DoorState);
				widest = Mathf.Max(widest, Mathf.DeltaAngle(0f, door.m_animation.m_doorObj.transform.rotation.eulerAngles.y));
			}
			// The leaf wiggles out to 30 degrees and back while the state stays Closed, and
			// door_blocked fires once.
			Assert.Equal(30f, widest, 0);
			Assert.Equal(1, blocked);
			Assert.Equal(0f, Mathf.DeltaAngle(0f, door.m_animation.m_doorObj.transform.rotation.eulerAngles.y), 0);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ACharacterThatDiesInLightWhileWalkingUpToTheDoorStaysStill()
	{
		using (LevelRun level = new LevelRun()) {
			Host.Build(() => Door(new Vector3(6.8f, 0f, 2f)));
			level.StartLevel();
			// The door stands at x 6.8 on the character's path right. A Space press after the
			// light has hurt the character must not give movement back.
			CharacterLightHandler lightHandler = level.WalkRightUntilHurtByLight();
			level.Run(1, KeyCode.Space);
			level.Run(90);
			Assert.True(lightHandler.isDead);
			Assert.False(level.Character.GetComponent<CharacterMove>().movable);
		}
	}
}
