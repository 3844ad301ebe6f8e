/*
 * xUnit tests start a LevelRun, step it with held keys and assert how the character walks:
 * distance and facing, stopping and sliding at a wall, and walk animation and footsteps. Each
 * level sits in a using block, so it is disposed even when an assertion throws.
 */
using UnityEngine;
using Xunit;

public class WalkingTests
{
	[Fact]
	public void WasdMovesAtTheCharacterSpeedAndTurnsItToFaceItsWay()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			Transform model = level.Character.GetComponent<CharacterMove>().m_model;
			level.Run(60, KeyCode.W);
			Vector3 pos = level.Character.transform.position;
			// The precision argument rounds both values to one decimal place, so z must land near
			// 2 after 60 steps of W.
			Assert.Equal(2f, pos.z, 1);
			Assert.Equal(0f, pos.x, 3);
			Assert.Equal(0f, model.rotation.eulerAngles.y, 0);
			level.Run(30, KeyCode.A);
			Assert.True(level.Character.transform.position.x < -0.5f);
			Assert.Equal(270f, level.Character.transform.rotation.eulerAngles.y, 0);
		}
	}

	[Fact]
	public void AWallStopsTheCharacterAndItSlidesAlongItWhenMovingDiagonally()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Run(240, KeyCode.LeftArrow);
			float stoppedX = level.Character.transform.position.x;
			// The range is -3.6 to -3, so the character halts at least 0.4 short of x = -4.
			Assert.InRange(stoppedX, -4f + 0.4f, -3f);
			level.Run(60, KeyCode.LeftArrow, KeyCode.UpArrow);
			Vector3 pos = level.Character.transform.position;
			// An unchanged x while z passes 1 shows that the diagonal input slides along the wall.
			Assert.Equal(stoppedX, pos.x, 2);
			Assert.True(pos.z > 1f);
		}
	}

	[Fact]
	public void WalkingPlaysTheWalkAnimationAndFootstepsAndStoppingGoesBackToIdle()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			int footsteps = 0;
			// The callback counts each fire of the "audio" trigger as one footstep.
			level.Character.GetComponent<TriggerBase>().AddFireCallBack("audio", delegate() { ++footsteps; });
			CharacterAnimation anim = level.Character.GetComponent<CharacterAnimation>();
			Assert.Equal(CharacterAnimation.State.Idle, anim.CurrState);
			Host.SetKeys(KeyCode.RightArrow);
			Host.Step(60);
			Assert.Equal(CharacterAnimation.State.Walk, anim.CurrState);
			Assert.True(anim.m_anim.IsPlaying("walking_01") || anim.m_anim.IsPlaying("walking_02") || anim.m_anim.IsPlaying("walking_03"));
			Assert.InRange(footsteps, 2, 5);
			level.Run(30);
			Assert.Equal(CharacterAnimation.State.Idle, anim.CurrState);
			int stepsWhenStopped = footsteps;
			level.Run(60);
			// The count must stay the same, so idle plays no footsteps.
			Assert.Equal(stepsWhenStopped, footsteps);
		}
	}
}
