/*
 * Checks how light hurts the character. The spot light in ExampleLevel slows it and kills it once
 * its time in light runs out, unless a box blocks the light or the character leaves in time, and a
 * lit floor panel kills it too. WorldBox makes the extra geometry these cases need.
 */
using UnityEngine;
using Xunit;

public class LightTests
{
	/// <summary>
	/// Makes a named object with a box collider of the given size on layer 8; callers adjust it
	/// further when needed.
	/// </summary>
	static GameObject WorldBox(string name, Vector3 position, Vector3 size)
	{
		GameObject box = new GameObject(name);
		box.layer = 8;
		box.transform.position = position;
		box.AddComponent<BoxCollider>().size = size;
		return box;
	}

	[Fact]
	public void TheSpotLightSlowsTheCharacterThenKillsItAfterItsTimeInLight()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Record(typeof(MessageCharacterDies));
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			CharacterLightHandler lightHandler = level.WalkRightUntilHurtByLight();
			Assert.InRange(level.Character.transform.position.x, 6f, 7f);
			// Once hurt, the speed is 0.2 times the default speed, compared to three decimals.
			Assert.Equal(0.2f * move.m_defaultMoveSpeed, move.CurrMoveSpeed, 3);
			// m_timeInLightBeforeDeath is in seconds; at 60 steps a second, five steps short of it
			// must not yet kill, and ten more must. With 2 s, that is 115 steps and then 10 more.
			Host.Step(Mathf.RoundToInt(lightHandler.m_timeInLightBeforeDeath * 60) - 5);
			Assert.Equal(0, level.Count<MessageCharacterDies>());
			Host.Step(10);
			Assert.Equal(1, level.Count<MessageCharacterDies>());
			Assert.True(lightHandler.isDead);
			Assert.False(move.movable);
		}
	}

	[Fact]
	public void AWallBetweenTheLightAndTheCharacterKeepsItAlive()
	{
		using (LevelRun level = new LevelRun()) {
			// A flat box two units under the light, wide in x and z, lies between the light and
			// the floor below it.
			WorldBox("Shade", ExampleLevel.LIGHT_POS + Vector3.down * 2f, new Vector3(3f, 0.2f, 3f));
			level.StartLevel();
			level.Record(typeof(MessageCharacterDies));
			level.Run(300, KeyCode.RightArrow);
			Assert.True(level.Character.transform.position.x > ExampleLevel.LIGHT_POS.x);
			Assert.Equal(0, level.Count<MessageCharacterDies>());
			Assert.Equal(level.Character.GetComponent<CharacterMove>().m_defaultMoveSpeed, level.Character.GetComponent<CharacterMove>().CurrMoveSpeed);
		}
	}

	[Fact]
	public void LeavingTheLightInTimeSavesTheCharacter()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Record(typeof(MessageCharacterDies));
			CharacterLightHandler lightHandler = level.WalkRightUntilHurtByLight();
			// Twenty frames of Left take the character out of the light; 120 idle frames follow
			// with no death, and the speed is back to 2.
			level.Run(20, KeyCode.LeftArrow);
			level.Run(120);
			Assert.False(lightHandler.IsHurtByLight);
			Assert.Equal(0, level.Count<MessageCharacterDies>());
			Assert.Equal(2f, level.Character.GetComponent<CharacterMove>().CurrMoveSpeed, 3);
		}
	}

	[Fact]
	public void ALitFloorPanelKillsTheCharacterStandingOnIt()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject panel = WorldBox("Floor Light", new Vector3(2f, 0f, 0f), new Vector3(1f, 1f, 1f));
			// The panel stays inactive while its components and settings are added, so all of them
			// are in place before it is activated.
			panel.SetActive(false);
			panel.collider.isTrigger = true;
			FloorLightPanel floorLight = panel.AddComponent<FloorLightPanel>();
			// No automatic switching and lit from the start, so the panel stays lit for the whole
			// test.
			floorLight.m_autoChange = false;
			floorLight.m_isOnFromStart = true;
			floorLight.m_panelRenderer = panel.AddComponent<MeshRenderer>();
			panel.AddComponent<LightHitFromFloor>();
			panel.SetActive(true);
			level.StartLevel();
			level.Record(typeof(MessageCharacterDies));
			level.Run(60, KeyCode.RightArrow);
			Assert.True(level.Character.GetComponent<CharacterLightHandler>().IsHurtByLight);
			level.Run(120);
			Assert.Equal(1, level.Count<MessageCharacterDies>());
		}
	}
}
