/*
 * Covers death and restore. DieInTheSpotLight starts the level, records the death, fade and
 * restore messages, and holds right until the character dies in the example level's spot light.
 * The tests then check the timing of the fade-out, the restore and the fade-in, where the
 * character stands afterwards, and that a saveable is put back; a last test covers pausing.
 */
using UnityEngine;
using Xunit;

public class RespawnTests
{
	// Walks right into the spot light, past the checkpoint, until the character dies.
	static void DieInTheSpotLight(LevelRun level)
	{
		level.StartLevel();
		level.Record(typeof(MessageCharacterDies), typeof(MessageStartFadeout), typeof(MessageLevelRestore), typeof(MessageStartFadein));
		Host.SetKeys(KeyCode.RightArrow);
		while (level.Count<MessageCharacterDies>() == 0) {
			Host.Step();
		}
		// Keys are released and one step runs, so later input starts from an empty key set.
		Host.SetKeys();
		Host.Step();
	}

	[Fact]
	public void FourSecondsAfterADeathTheLevelFadesOutAndTheCharacterStandsAtTheCheckpoint()
	{
		using (LevelRun level = new LevelRun()) {
			// The level's first light pattern, put back by a restore, has the spot light off.
			MultiLightToggle lights = new GameObject("Lights").AddComponent<MultiLightToggle>();
			lights.m_lightObjects = new GameObject[] { GameObject.Find("Spot Light") };
			lights.m_lightPatterns = new string[] { "0", "1" };
			DieInTheSpotLight(level);
			Assert.Equal(1, MgrCheckpoint.Instance.CurrCheckPointIndex);
			// There is no fade-out in the first 230 frames after the death; it starts within the
			// next 20.
			level.Run(230);
			Assert.Equal(0, level.Count<MessageStartFadeout>());
			level.Run(20);
			Assert.Equal(1, level.Count<MessageStartFadeout>());
			// Ninety frames later the level is restored, with the character at the checkpoint,
			// facing 90 degrees and wearing its in-the-dark material.
			level.Run(90);
			Assert.Equal(1, level.Count<MessageLevelRestore>());
			Assert.Equal(ExampleLevel.CHECKPOINT_POS, level.Character.transform.position);
			Assert.Equal(90f, level.Character.transform.rotation.eulerAngles.y, 1);
			CharacterLightHandler lightHandler = level.Character.GetComponent<CharacterLightHandler>();
			Assert.Same(lightHandler.m_matInDark, level.Character.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial);
			// The fade-in follows within 150 frames and restores full listener volume; the
			// character can then walk again.
			level.Run(150);
			Assert.Equal(1, level.Count<MessageStartFadein>());
			Assert.Equal(1f, AudioListener.volume);
			level.Run(60, KeyCode.UpArrow);
			Assert.True(level.Character.transform.position.z > 1f);
			Assert.False(lightHandler.isDead);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnyKeyAfterADeathSkipsTheWaitAndWithoutACheckpointTheCharacterStandsAtItsStart()
	{
		using (LevelRun level = new LevelRun()) {
			// With Checkpoint 1 inactive, the death leaves the checkpoint index at 0, and the
			// restore uses the character's start.
			GameObject.Find("Checkpoint 1").SetActive(false);
			DieInTheSpotLight(level);
			Assert.Equal(0, MgrCheckpoint.Instance.CurrCheckPointIndex);
			level.Run(30);
			// One Space press ends the wait: the fade-out message is already there after that
			// single frame.
			level.Run(1, KeyCode.Space);
			Assert.Equal(1, level.Count<MessageStartFadeout>());
			level.Run(120);
			Assert.Equal(1, level.Count<MessageLevelRestore>());
			Assert.Equal(ExampleLevel.CHARACTER_START, level.Character.transform.position);
			Assert.Equal(0f, level.Character.transform.rotation.eulerAngles.y, 1);
		}
	}

	[Fact]
	public void ASaveableIsPutBackAsItWasAtTheCheckpointWhenTheLevelIsRestored()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject crate = new GameObject("Crate");
			crate.transform.position = new Vector3(6f, 0f, 3f);
			crate.AddComponent<SaveableFromCheckpoint>().m_type = MementoBase.Identifier.Transform;
			DieInTheSpotLight(level);
			Assert.Contains("Crate", MgrSave.GetSaveablesString());
			// Moved after the death save; the restore puts it back to (6, 0, 3).
			crate.transform.position = new Vector3(10f, 0f, 3f);
			level.Run(330);
			Assert.Equal(1, level.Count<MessageLevelRestore>());
			Assert.Equal(new Vector3(6f, 0f, 3f), crate.transform.position);
		}
	}

	[Fact]
	public void EscapePausesTheGameAndFreezesTimeAndEscapeAgainUnpauses()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			level.Record(typeof(MessageGamePause), typeof(MessageGameUnpause));
			level.Run(1, KeyCode.Escape);
			Assert.Equal(1, level.Count<MessageGamePause>());
			Assert.Equal(0f, Time.timeScale);
			// While paused, thirty frames of holding right leave the character at x 0.
			level.Run(30, KeyCode.RightArrow);
			Assert.Equal(0f, level.Character.transform.position.x);
			level.Run(1, KeyCode.Escape);
			Assert.Equal(1, level.Count<MessageGameUnpause>());
			Assert.Equal(1f, Time.timeScale);
			level.Run(30, KeyCode.RightArrow);
			Assert.True(level.Character.transform.position.x > 0.5f);
		}
	}
}
