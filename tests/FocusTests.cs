using UnityEngine;
using Xunit;

// Interactables as a scene holds them, for the tests of focus, pushables, doors and switches.
public static class Interactables
{
	// A trigger area (Default layer) with a FocusGetter whose focus collider is a solid body on World at its centre,
	// the interaction point at the given offset from the area's centre.
	public static FocusGetter Getter(GameObject gob, Vector3 areaSize, Vector3 bodySize, Vector3 interactionPoint)
	{
		BoxCollider area = gob.AddComponent<BoxCollider>();
		area.isTrigger = true;
		area.size = areaSize;
		// Lifted by half its height so the box rests on the object's origin, e.g. height 2 gives
		// centre y 1, spanning 0 to 2.
		area.center = Vector3.up * areaSize.y / 2f;
		GameObject body = ExampleLevel.Make("Body", gob.transform);
		body.layer = LayerMask.NameToLayer("World");
		BoxCollider solid = body.AddComponent<BoxCollider>();
		solid.size = bodySize;
		solid.center = Vector3.up * bodySize.y / 2f;
		FocusGetter getter = gob.AddComponent<FocusGetter>();
		getter.m_focusCollider = solid;
		// The body's centre measured from the area's centre, e.g. body 1 high and area 2 high
		// gives -0.5.
		getter.m_focusPoint = Vector3.up * (bodySize.y / 2f - areaSize.y / 2f);
		// Given from the area's centre, lowered to the origin, e.g. back with area height 2 gives
		// (0, -1, -1).
		getter.m_interactionPoints.Add(interactionPoint + Vector3.down * areaSize.y / 2f);
		return getter;
	}
}

public class FocusTests
{
	static FocusGetter Outlined(string name, Vector3 position, out GameObject outline)
	{
		GameObject gob = ExampleLevel.Make(name, null, position);
		// A 3 by 2 by 3 area around a unit body, with the interaction point one unit behind it.
		FocusGetter getter = Interactables.Getter(gob, new Vector3(3f, 2f, 3f), Vector3.one, Vector3.back);
		outline = ExampleLevel.Make("Outline", gob.transform);
		gob.AddComponent<FocusOutline>().m_outlines = new GameObject[] { outline };
		return getter;
	}

	[Fact]
	public void WalkingUpToAnInteractableGivesItFocusAndShowsItsOutlineUntilTheCharacterLeaves()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject outline = null;
			FocusGetter getter = null;
			FocusGetter behind = null;
			Host.Build(() => {
				// A taller one in line behind it, whose deep area the character enters first: at the same angle the nearer wins.
				behind = Interactables.Getter(ExampleLevel.Make("Tall Crate", null, new Vector3(0f, 0f, 5f)), new Vector3(3f, 4f, 8f), new Vector3(1f, 3f, 1f), Vector3.back);
				getter = Outlined("Crate", new Vector3(0f, 0f, 3f), out outline);
			});
			level.StartLevel();
			Assert.False(outline.activeSelf);
			level.Run(50, KeyCode.UpArrow);
			Assert.True(getter.HasFocus());
			Assert.Same(getter, level.Character.GetComponent<CharacterFocus>().GetCurrentFocus());
			Assert.True(outline.activeSelf);
			// The tall crate is farther away at the same angle, so only distance decides.
			Assert.True(behind.DistanceFromCharacter > getter.DistanceFromCharacter && behind.AngleFromCharacter == getter.AngleFromCharacter);
			level.Run(60, KeyCode.DownArrow);
			Assert.False(getter.HasFocus());
			Assert.False(outline.activeSelf);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void FocusGoesToTheInteractableTheCharacterFacesAndNotThroughAWall()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject outlineLeft = null, outlineRight = null, outlineWalled = null;
			FocusGetter left = null, right = null, walled = null;
			Host.Build(() => {
				left = Outlined("Left", new Vector3(-1.2f, 0f, 2.5f), out outlineLeft);
				right = Outlined("Right", new Vector3(1.2f, 0f, 2.5f), out outlineRight);
				walled = Outlined("Walled", new Vector3(0f, 0f, -3f), out outlineWalled);
				GameObject wall = ExampleLevel.Make("Wall", null, new Vector3(0f, 1f, -2f));
				wall.layer = LayerMask.NameToLayer("World");
				wall.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 0.2f);
			});
			level.StartLevel();
			level.Run(30, KeyCode.UpArrow);
			level.Run(3, KeyCode.RightArrow);
			Assert.True(right.HasFocus());
			Assert.True(outlineRight.activeSelf);
			Assert.False(outlineLeft.activeSelf);
			// Twice the frames of the right turn, to swing past the middle to the left crate.
			level.Run(6, KeyCode.LeftArrow);
			Assert.True(left.HasFocus());
			Assert.False(outlineRight.activeSelf);
			// Carried off while the character can't move, the focused one leaves no focus behind.
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			move.movable = false;
			// Five units up puts the crate out of its area.
			left.transform.position += Vector3.up * 5f;
			Host.Step(2);
			Assert.Null(level.Character.GetComponent<CharacterFocus>().GetCurrentFocus());
			move.movable = true;
			level.Run(100, KeyCode.DownArrow);
			// The walled crate is within reach, but the wall between them must keep focus off it.
			Assert.True(walled.DistanceFromCharacter < 3f);
			Assert.Null(level.Character.GetComponent<CharacterFocus>().GetCurrentFocus());
			Assert.False(walled.HasFocus());
			Assert.False(outlineWalled.activeSelf);
		}
	}
}
