/*
 * Tests two ways out of the game's end: a fake ending fired through its TriggerBase, and two limbo
 * sequences, one run by LimboExitControl and one by LimboController, each driven by held keys and
 * timed fields. Each test starts a LevelRun, builds its objects with ExampleLevel.Make inside
 * Host.Build, then steps frames. It checks that the run reaches "Screen Credits" with no
 * exceptions. In loop mode the tests also check that cancelling the fake ending, or finishing the
 * limbo, sends the game back to "Level 01" with saves reset to the first level and loop mode
 * handled as asserted. Timings are shortened so each sequence finishes within a few hundred
 * frames.
 */
using UnityEngine;
using Xunit;

public class EndingTests
{
	static CutsceneFakeEnding MakeFakeEnding()
	{
		CutsceneFakeEnding ending = null;
		Host.Build(() => {
			GameObject gob = ExampleLevel.Make("Fake Ending");
			gob.AddComponent<TriggerBase>();
			ending = gob.AddComponent<CutsceneFakeEnding>();
		});
		return ending;
	}

	[Fact]
	public void TheFakeEndingEndsTheLevelIntoTheCredits()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Record(typeof(MessageLevelEnd));
			CutsceneFakeEnding ending = MakeFakeEnding();
			level.Run(2);
			// "endlevel" is fired two frames after the ending is built; 70 more frames let it end
			// the level and load the credits.
			ending.GetComponent<TriggerBase>().Fire(new TriggerElement("endlevel"));
			level.Run(70);
			Assert.Equal(1, level.Count<MessageLevelEnd>());
			Assert.Equal("Screen Credits", Application.loadedLevelName);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void CancellingTheFakeEndingInLoopModeUnlocksTheLoopAndStartsAgainAtTheFirstLevel()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			MgrSave.SetLoopMode(true);
			level.Record(typeof(MessageLevelEnd));
			MakeFakeEnding();
			level.Run(62);
			// Escape is pressed for one frame after 62 frames of the ending.
			level.Run(1, KeyCode.Escape);
			level.Run(70);
			Assert.Equal(1, level.Count<MessageLevelEnd>());
			Assert.Null(GameObject.Find("Fake Ending"));
			Assert.Equal("Level 01", Application.loadedLevelName);
			// Cancelling in loop mode leaves level 20 unlocked, the last saved level at 1 and
			// "Level 01" loaded, with the ending object gone.
			Assert.True(MgrLevel.Instance.IsLevelUnlocked(20));
			Assert.Equal(1, MgrSave.LastSavedLevel());
			Assert.Empty(Host.Exceptions);
		}
	}

	// A companion of the limbo: a character that walks with the keys, as the main one does.
	static CharacterMove Companion(string name, Vector3 position)
	{
		GameObject gob = ExampleLevel.Make(name, null, position);
		gob.layer = LayerMask.NameToLayer("Character");
		// Gravity is off and the collider is a 0.4 sphere on the Character layer, so the companion
		// is steered only by CharacterMove.
		gob.AddComponent<Rigidbody>().useGravity = false;
		gob.AddComponent<SphereCollider>().radius = 0.4f;
		GameObject model = ExampleLevel.Make("Model", gob.transform);
		Animation anim = model.AddComponent<Animation>();
		foreach (string clipName in CharacterAnimation.ANIMATIONS) {
			for (int i = 0; i <= 3; ++i) {
				// Each animation name gets four clips: the bare name and _01 to _03, so "walk"
				// would yield walk, walk_01, walk_02 and walk_03.
				anim.AddClip(new AnimationClip("clip", 1f), i == 0 ? clipName : clipName + "_" + i.ToString().PadLeft(2, '0'));
			}
		}
		CharacterMove move = gob.AddComponent<CharacterMove>();
		move.m_model = model.transform;
		gob.AddComponent<CharacterAnimation>();
		CharacterLightHandler lightHandler = gob.AddComponent<CharacterLightHandler>();
		lightHandler.m_particleHurt = gob.AddComponent<ParticleSystem>();
		// The hurt and death particle fields share one ParticleSystem.
		lightHandler.m_particleDeath = lightHandler.m_particleHurt;
		return move;
	}

	static Renderer Plain(string name, Vector3 position)
	{
		return ExampleLevel.Make(name, null, position).AddComponent<MeshRenderer>();
	}

	[Fact]
	public void HoldingUpInTheLimboBringsTheCompanionsThenAllWalkIntoTheLightAndTheCreditsFollow()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			LimboExitControl exit = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Limbo Exit");
				gob.AddComponent<TriggerBase>();
				exit = gob.AddComponent<LimboExitControl>();
				exit.m_charMoveMain = level.Character.GetComponent<CharacterMove>();
				exit.m_charMoveLeft = Companion("Left", new Vector3(-2.5f, 0f, -3f));
				exit.m_charMoveRight = Companion("Right", new Vector3(2.5f, 0f, -3f));
				exit.m_distantLight = Plain("Distant Light", new Vector3(0f, 0f, 20f));
				exit.m_maskLeft = ExampleLevel.Make("Mask Left");
				exit.m_maskRight = ExampleLevel.Make("Mask Right");
				exit.m_fadeBlackMask = Plain("Black", Vector3.zero);
				exit.m_spotlightTransform = ExampleLevel.Make("Spotlight", null, new Vector3(0f, 0f, 4f)).transform;
				ExampleLevel.Make("Dead Body", exit.m_spotlightTransform).AddComponent<Animation>();
				exit.m_timeBeforeLeftNpcAppears = 0.5f;
				exit.m_timeBeforeRightNpcAppears = 1f;
				exit.m_timeToWalkTowardsSpotlight = 1f;
				exit.m_durationDeath = 1f;
				exit.m_durationBlack = 1f;
				exit.m_maskSlideAwayDuration = 0.5f;
			});
			int sent = 0;
			// Counts firings of the exit's "sender" element, which marks the point where the
			// companions have joined.
			exit.GetComponent<TriggerBase>().AddFireCallBack("sender", delegate() { ++sent; });
			level.Run(70);
			// Before up is held, the left companion cannot move.
			Assert.False(exit.m_charMoveLeft.movable);
			Host.SetKeys(KeyCode.UpArrow);
			// Holds up until "sender" fires, giving up after 300 frames so the test cannot hang.
			for (int i = 0; i < 300 && sent == 0; i++) {
				Host.Step();
			}
			Assert.Equal(1, sent);
			// By then the masks have slid to x -4 and 4, and the main character is within one unit
			// of the right companion.
			Assert.Equal(-4f, exit.m_maskLeft.transform.localPosition.x);
			Assert.Equal(4f, exit.m_maskRight.transform.localPosition.x);
			Assert.True(Vector3.Distance(level.Character.transform.position, exit.m_charMoveRight.transform.position) <= 1f);
			Host.SetKeys();
			level.Run(60);
			Assert.False(level.Character.GetComponent<CharacterMove>().movable);
			Assert.True(exit.m_distantLight.material.color.a < 1f);
			Vector3 deadBody = GameObject.Find("Dead Body").transform.position;
			// Steps until the main character reaches the dead body under the spotlight, at most
			// 200 frames.
			for (int i = 0; i < 200 && level.Character.transform.position != deadBody; i++) {
				Host.Step();
			}
			Assert.False(exit.m_charMoveLeft.gameObject.activeSelf);
			level.Run(2);
			Assert.True(level.Character.GetComponentInChildren<Animation>().IsPlaying("dying in light"));
			level.Run(240);
			// After the death, the black mask is fully black, and 60 frames later the credits are
			// loaded.
			Assert.Equal(Color.black, exit.m_fadeBlackMask.material.color);
			level.Run(60);
			Assert.Equal("Screen Credits", Application.loadedLevelName);
			Assert.Empty(Host.Exceptions);
		}
	}

	static Animation LimboActor(string name, Vector3 position, params string[] clips)
	{
		Animation anim = ExampleLevel.Make(name, null, position).AddComponent<Animation>();
		foreach (string clip in clips) {
			// Each clip is named after itself, so IsPlaying can check it by that name.
			anim.AddClip(new AnimationClip(clip, 1f), clip);
		}
		return anim;
	}

	[Fact]
	public void TheLimboGoesFromSearchingToTheLightThenSavesTheFirstLevelEndsTheLoopAndRollsTheCredits()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			MgrSave.SetLoopMode(true);
			LimboController limbo = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Limbo");
				gob.AddComponent<TriggerBase>();
				limbo = gob.AddComponent<LimboController>();
				string[] idle = { "idle_01", "idle_02", "idle_03" };
				limbo.m_charMain = LimboActor("Main", Vector3.zero, "walking_01", "walking_02", "walking_03", "idle_01", "idle_02", "idle_03");
				limbo.m_charMain.gameObject.AddComponent<TriggerBase>();
				limbo.m_charLeft = LimboActor("Left", new Vector3(-5f, 0f, -2f), "walking", "idle_01", "idle_02", "idle_03");
				limbo.m_charRight = LimboActor("Right", new Vector3(5f, 0f, -2f), "walking", "idle_01", "idle_02", "idle_03");
				limbo.m_charDead = LimboActor("Dead", new Vector3(0f, 0f, 10f), "waking up");
				limbo.m_rendMainChar = limbo.m_charMain.gameObject.AddComponent<MeshRenderer>();
				limbo.m_rendLeftChar = limbo.m_charLeft.gameObject.AddComponent<MeshRenderer>();
				limbo.m_rendRightChar = limbo.m_charRight.gameObject.AddComponent<MeshRenderer>();
				limbo.m_matMainCharAlpha = new Material();
				limbo.m_matLeftCharAlpha = new Material();
				limbo.m_matRightCharAlpha = new Material();
				limbo.m_exitIndicator = ExampleLevel.Make("Exit Indicator", null, new Vector3(0f, 0f, 20f));
				limbo.m_exitIndicator.AddComponent<MeshRenderer>();
				limbo.m_dust = ExampleLevel.Make("Dust");
				limbo.m_leftBlocker = ExampleLevel.Make("Left Blocker");
				limbo.m_righttBlocker = ExampleLevel.Make("Right Blocker");
				limbo.m_spotLight = ExampleLevel.Make("Spot");
				limbo.m_markerMainChar = ExampleLevel.Make("Marker Main", null, new Vector3(0f, 0f, 2f));
				limbo.m_markerLeftChar = ExampleLevel.Make("Marker Left", null, new Vector3(-1f, 0f, 3f));
				limbo.m_markerRightChar = ExampleLevel.Make("Marker Right", null, new Vector3(1f, 0f, 3f));
				limbo.m_markerSpotLight = ExampleLevel.Make("Marker Spot", null, new Vector3(0f, 0f, 6f));
				limbo.m_charLeftOffset = new Vector3(-1f, 0f, 0f);
				limbo.m_charRightOffset = new Vector3(1f, 0f, 0f);
				limbo.m_indicatorMoveSpeed = 1f;
				limbo.m_charMainTimeToSearch = 1f;
				limbo.m_charLeftTimeToOffSet = 1f;
				limbo.m_charRightTimeToOffSet = 1f;
				limbo.m_delayRightReveal = 0.2f;
				limbo.m_charJoinTime = 0.5f;
				limbo.m_egosTowardsLightDuration = 0.5f;
				limbo.m_finaleZPos = 3f;
				limbo.m_timeToFadeAway = 0.5f;
				limbo.m_rotateTime = 0.2f;
			});
			int achieved = 0;
			// Counts firings of the "senderAchievement" element on the limbo's TriggerBase.
			limbo.GetComponent<TriggerBase>().AddFireCallBack("senderAchievement", delegate() { ++achieved; });
			Host.SetKeys(KeyCode.UpArrow);
			Host.Step(30);
			// Holding up for 30 frames starts one of the main actor's three walking clips, with
			// the left blocker still at z 0.
			Assert.True(limbo.m_charMain.IsPlaying("walking_01") || limbo.m_charMain.IsPlaying("walking_02") || limbo.m_charMain.IsPlaying("walking_03"));
			Assert.Equal(0f, limbo.m_leftBlocker.transform.position.z);
			Host.Step(45);
			// 45 more frames move the left blocker back and start the left actor moving in from x
			// -5.
			Assert.True(limbo.m_leftBlocker.transform.position.z < 0f);
			Assert.True(limbo.m_charLeft.transform.position.x > -5f);
			Host.Step(40);
			Host.SetKeys();
			Host.Step(150);
			// With keys released and 150 frames passed, the main and right actors stand on their
			// markers.
			Assert.Equal(limbo.m_markerMainChar.transform.position, limbo.m_charMain.transform.position);
			Assert.Equal(limbo.m_markerRightChar.transform.position, limbo.m_charRight.transform.position);
			level.Run(90, KeyCode.UpArrow);
			// Walking up again carries the main actor past the finale depth of z 3, after which it
			// fades almost fully out.
			Assert.True(limbo.m_charMain.transform.position.z > 3f);
			level.Run(60);
			Assert.True(limbo.m_rendMainChar.material.color.a < 0.1f);
			level.Run(120);
			Assert.Equal(1, achieved);
			level.Run(130);
			Assert.Equal("Screen Credits", Application.loadedLevelName);
			// The end saves the first level with checkpoint 0, turns loop mode off and loads the
			// credits.
			Assert.Equal(1, MgrSave.LastSavedLevel());
			Assert.Equal(0, MgrSave.GetLastCheckpoint());
			Assert.False(MgrSave.IsInLoopMode());
			Assert.Empty(Host.Exceptions);
		}
	}
}
