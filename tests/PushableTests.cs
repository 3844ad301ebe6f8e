/*
 * Covers pushable blocks on a grid and on a path. Block builds the shared parts, GridBlock and
 * PathBlock add the pushable behaviour, and each test walks the character up to a block, holds
 * Space to grab it, then adds a direction key. The tests check block and character positions, the
 * block's state, the character's animation and the fired ids. Grid blocks move whole cells and
 * finish a started cell after the keys are released; path blocks move along their path by a
 * progress value.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PushableTests
{
	// A pushable block as a scene holds it: a solid on World (as its detectors and pressure plates see blocks) with a kinematic body, a child focus area around it
	// with an interaction point on each side.
	public static GameObject Block(string name, Vector3 position)
	{
		GameObject block = ExampleLevel.Make(name, null, position);
		block.layer = LayerMask.NameToLayer("World");
		BoxCollider solid = block.AddComponent<BoxCollider>();
		solid.center = new Vector3(0f, 0.5f, 0f);
		Rigidbody body = block.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		block.AddComponent<AudioSource>();
		GameObject area = ExampleLevel.Make("Focus", block.transform);
		BoxCollider trigger = area.AddComponent<BoxCollider>();
		trigger.isTrigger = true;
		trigger.size = new Vector3(2.6f, 1f, 2.6f);
		trigger.center = new Vector3(0f, 0.5f, 0f);
		FocusGetter getter = area.AddComponent<FocusGetter>();
		getter.m_focusCollider = solid;
		foreach (Vector3 side in new Vector3[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right }) {
			// Each point is one unit out from the center on its side and half a unit down; for
			// example, forward gives (0, -0.5, 1).
			getter.m_interactionPoints.Add(side + Vector3.down * 0.5f);
		}
		return block;
	}

	public static PushableOnGrid GridBlock(string name, Vector3 position)
	{
		GameObject block = Block(name, position);
		PushableOnGrid pushable = block.AddComponent<PushableOnGrid>();
		pushable.m_focusGetter = block.GetComponentInChildren<FocusGetter>();
		// The curve rises from 0 to 1 over 0.5 with a slope of 2 at both ends, the same slope as
		// the straight line between them (1 / 0.5 = 2).
		pushable.m_motionCurve.keys = new Keyframe[] {
			new Keyframe { time = 0f, value = 0f, outTangent = 2f },
			new Keyframe { time = 0.5f, value = 1f, inTangent = 2f }
		};
		return pushable;
	}

	static List<string> Fired(GameObject gob, params string[] ids)
	{
		List<string> fired = new List<string>();
		foreach (string id in ids) {
			// Each callback closes over its own copy of the id.
			string name = id;
			gob.GetComponent<TriggerBase>().AddFireCallBack(id, delegate() { fired.Add(name); });
		}
		return fired;
	}

	static bool Playing(LevelRun level, string clip)
	{
		return level.Character.GetComponent<CharacterAnimation>().m_anim.IsPlaying(clip);
	}

	[Fact]
	public void HoldingInteractAndAKeyPushesAndPullsTheBlockCellByCellUntilAWallStopsIt()
	{
		using (LevelRun level = new LevelRun()) {
			PushableOnGrid block = null;
			Host.Build(() => block = GridBlock("Block", new Vector3(0f, 0f, 2f)));
			level.StartLevel();
			List<string> fired = Fired(block.gameObject, "push_startPush", "push_startPull", "push_loop", "push_stop");
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			// Twenty frames of walking up and sixty of holding Space grab the block from the cell
			// in front of it, z 1, and lock the character's movement.
			level.Run(20, KeyCode.UpArrow);
			Host.SetKeys(KeyCode.Space);
			Host.Step(60);
			Assert.Equal(PushableBase.State.Ready, block.CurrState);
			Assert.Equal(new Vector3(0f, 0f, 1f), level.Character.transform.position);
			Assert.False(move.movable);
			Assert.True(Playing(level, "push"));

			Host.SetKeys(KeyCode.Space, KeyCode.UpArrow);
			Host.Step(20);
			Assert.Equal(PushableBase.State.Pushing, block.CurrState);
			Assert.True(Playing(level, "pushing"));
			Assert.Contains("push_startPush", fired);
			Assert.Contains("push_loop", fired);
			// Seventy more steps carry the block two cells to z 4, with the character one cell
			// behind it.
			Host.Step(70);
			Assert.Equal(new Vector3(0f, 0f, 4f), block.transform.position);
			Assert.Equal(new Vector3(0f, 0f, 3f), level.Character.transform.position);
			// Held against the wall, it stays stuck (each fixed step finds the wall, each frame the push is tried again).
			int pushes = fired.FindAll(id => id == "push_startPush").Count;
			Host.Step(30);
			Assert.Equal(new Vector3(0f, 0f, 4f), block.transform.position);
			Assert.Equal(pushes, fired.FindAll(id => id == "push_startPush").Count);

			Host.SetKeys(KeyCode.Space, KeyCode.DownArrow);
			Host.Step(20);
			Assert.Equal(PushableBase.State.Pulling, block.CurrState);
			Assert.True(Playing(level, "pulling"));
			// With only Space held, the pull already begun finishes its cell: the block ends at z
			// 3 and the character at z 2.
			Host.SetKeys(KeyCode.Space);
			Host.Step(40);
			Assert.Equal(new Vector3(0f, 0f, 3f), block.transform.position);
			Assert.Equal(new Vector3(0f, 0f, 2f), level.Character.transform.position);
			Assert.Contains("push_startPull", fired);
			Assert.Contains("push_stop", fired);

			// Releasing every key drops the block back to Idle and frees the character.
			level.Run(10);
			Assert.Equal(PushableBase.State.Idle, block.CurrState);
			Assert.True(move.movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnObstacleBehindStopsAPullAKeyAcrossTheAxisDoesNothingAndLettingGoEndsOnTheGrid()
	{
		using (LevelRun level = new LevelRun()) {
			PushableOnGrid block = null;
			Host.Build(() => block = GridBlock("Block", new Vector3(0f, 0f, 2f)));
			level.StartLevel();
			level.Run(20, KeyCode.UpArrow);
			Host.Build(() => {
				// A unit box spanning z -1 to 0, built after the character has arrived, fills the
				// space the character would step back into.
				GameObject crate = ExampleLevel.Make("Crate", null, new Vector3(0f, 0.5f, -0.5f));
				crate.layer = LayerMask.NameToLayer("World");
				crate.AddComponent<BoxCollider>();
			});
			Host.SetKeys(KeyCode.Space);
			Host.Step(60);
			Host.SetKeys(KeyCode.Space, KeyCode.DownArrow);
			Host.Step(30);
			Host.SetKeys(KeyCode.Space, KeyCode.RightArrow);
			Host.Step(30);
			// Neither the blocked pull nor the sideways key moves anything, and the block stays
			// grabbed.
			Assert.Equal(new Vector3(0f, 0f, 2f), block.transform.position);
			Assert.Equal(new Vector3(0f, 0f, 1f), level.Character.transform.position);
			Assert.Equal(PushableBase.State.Ready, block.CurrState);

			Host.SetKeys(KeyCode.Space, KeyCode.UpArrow);
			Host.Step(10);
			// Ten steps start a push, then every key is released; the block still ends on the next
			// cell, z 3.
			level.Run(30);
			Assert.Equal(new Vector3(0f, 0f, 3f), block.transform.position);
			Assert.Equal(PushableBase.State.Idle, block.CurrState);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void OnARaisedFloorABlockUnderAnOverhangIsPushedOnCellByCell()
	{
		using (LevelRun level = new LevelRun()) {
			PushableOnGrid block = null;
			Host.Build(() => {
				block = GridBlock("Block", new Vector3(0f, 2f, 2f));
				// The overhang's underside is at y 3.5 (53.5 - 100 / 2), half a unit above the top
				// of the block, which spans y 2 to 3, and it covers z 1 to 5.
				GameObject overhang = ExampleLevel.Make("Overhang", null, new Vector3(0f, 53.5f, 3f));
				overhang.layer = LayerMask.NameToLayer("World");
				overhang.AddComponent<BoxCollider>().size = new Vector3(1f, 100f, 4f);
			});
			// Set before the level starts, this keeps the character at the block's floor height of
			// 2.
			level.Character.GetComponent<CharacterMove>().m_fixedY = 2f;
			level.StartLevel();
			level.Run(20, KeyCode.UpArrow);
			Host.SetKeys(KeyCode.Space);
			Host.Step(60);
			Host.SetKeys(KeyCode.Space, KeyCode.UpArrow);
			Host.Step(90);
			Host.SetKeys(KeyCode.Space);
			Host.Step(40);
			// From z 2 the block ends three cells on, at z 5.
			Assert.Equal(new Vector3(0f, 2f, 5f), block.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	// A block on a path from (0, 0, 2) to (0, 0, 4), switched off on "setPushable", on again on "setPushableOn",
	// moved to the end by itself on "pushableAuto".
	static PushableOnPath PathBlock()
	{
		GameObject block = Block("Path Block", new Vector3(0f, 0f, 2f));
		// The path sits on its own object, and its first node is the block's start.
		iTweenPath path = ExampleLevel.Make("Path").AddComponent<iTweenPath>();
		path.nodes = new List<Vector3> { new Vector3(0f, 0f, 2f), new Vector3(0f, 0f, 4f) };
		PushableOnPath pushable = block.AddComponent<PushableOnPath>();
		pushable.m_focusGetter = block.GetComponentInChildren<FocusGetter>();
		pushable.m_path = path;
		block.AddComponent<BhvrPushablePathAuto>();
		block.AddComponent<BhvrSetPushable>();
		// A second BhvrSetPushable on the same object, told apart from the first only by its id
		// and enable flag.
		BhvrSetPushable on = block.AddComponent<BhvrSetPushable>();
		on.m_id = "setPushableOn";
		on.m_enable = true;
		return pushable;
	}

	[Fact]
	public void HoldingInteractAndAKeyAlongThePathMovesTheBlockAndTheCharacterAlongIt()
	{
		using (LevelRun level = new LevelRun()) {
			PushableOnPath block = null;
			Host.Build(() => block = PathBlock());
			level.StartLevel();
			List<string> fired = Fired(block.gameObject, "push_startPush", "push_startPull", "push_stop");
			level.Run(20, KeyCode.UpArrow);
			Host.SetKeys(KeyCode.Space);
			Host.Step(60);
			Assert.Equal(PushableBase.State.Ready, block.CurrState);
			Host.SetKeys(KeyCode.Space, KeyCode.UpArrow);
			Host.Step(120);
			Assert.Equal(PushableBase.State.Pushing, block.CurrState);
			// The path runs 2 units, so progress near 0.2 puts the block near z 2.4; the character
			// stays one unit behind, to one decimal place.
			Assert.InRange(block.m_currPointOnPath, 0.15f, 0.25f);
			Assert.InRange(block.transform.position.z, 2.1f, 2.5f);
			Assert.Equal(block.transform.position.z - 1f, level.Character.transform.position.z, 1);
			Host.SetKeys(KeyCode.Space, KeyCode.DownArrow);
			Host.Step(60);
			Assert.Equal(PushableBase.State.Pulling, block.CurrState);
			Assert.InRange(block.m_currPointOnPath, 0.05f, 0.15f);
			Assert.Equal(block.transform.position.z - 1f, level.Character.transform.position.z, 1);
			level.Run(10);
			// Changing direction ends the push with push_stop before the pull starts.
			Assert.Equal(new string[] { "push_startPush", "push_stop", "push_startPull", "push_stop" }, fired);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ThePathBlockMovesByItselfOnItsIdAndCanBeSwitchedOffAndOn()
	{
		using (LevelRun level = new LevelRun()) {
			PushableOnPath block = null;
			Host.Build(() => block = PathBlock());
			level.StartLevel();
			TriggerBase trigger = block.GetComponent<TriggerBase>();
			// Switched off, the block can't be grabbed: after Space is held it stays Idle and the
			// character stays free to move.
			trigger.Fire(new TriggerElement("setPushable"));
			level.Run(20, KeyCode.UpArrow);
			level.Run(60, KeyCode.Space);
			Assert.Equal(PushableBase.State.Idle, block.CurrState);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);

			trigger.Fire(new TriggerElement("setPushableOn"));
			level.Run(1);
			// One frame after being switched back on, the block has focus again, with the
			// character still beside it.
			Assert.True(block.m_focusGetter.HasFocus());
			trigger.Fire(new TriggerElement("pushableAuto"));
			// The automatic move takes the block to the path's end within 70 frames, with progress
			// 1 to 1.05 and z at 4.
			level.Run(70);
			Assert.InRange(block.m_currPointOnPath, 1f, 1.05f);
			Assert.Equal(4f, block.transform.position.z, 1);
			Assert.Empty(Host.Exceptions);
		}
	}
}
