/*
 * Walks the character into the exit of the example level and checks what follows. Entering it
 * sends one MessageLevelEnd and one fade-out, and 62 frames later the next level is loaded as a
 * first load, with the progress saved. From Level 21 the exit leads to the ending scene. An exit
 * with BhvrEndLevelActivateLoop turns on loop mode and echo mode in the next level.
 */
using UnityEngine;
using Xunit;

public class LevelEndTests
{
	// Walks round the spot light to the exit.
	static void WalkToTheExit(LevelRun level)
	{
		level.StartLevel();
		// Recording starts once the level has started. The walk is 91 frames up then 421 frames
		// right.
		level.Record(typeof(MessageLevelEnd), typeof(MessageStartFadeout));
		level.Run(90, KeyCode.UpArrow);
		level.Run(420, KeyCode.RightArrow);
	}

	[Fact]
	public void EnteringTheExitFadesOutSavesTheProgressAndLoadsTheNextLevelAsAFirstLoad()
	{
		using (LevelRun level = new LevelRun()) {
			WalkToTheExit(level);
			Assert.Equal(1, level.Count<MessageLevelEnd>());
			Assert.Equal(1, level.Count<MessageStartFadeout>());
			// Right after the walk the old level is still loaded: the load waits for the fade-out.
			Assert.Equal("Level 01", Application.loadedLevelName);
			level.Run(61);
			Assert.Equal("Level 02", Application.loadedLevelName);
			// Progress now counts the next level, 2.
			Assert.Equal(2, MgrSave.GetLevelProgress());
			Assert.True(MgrLevel.Instance.IsFirstLoad);
			Assert.Equal(ExampleLevel.CHARACTER_START, level.Character.transform.position);
			level.Run(60);
			Assert.True(Camera.main.transform.parent.GetComponent<CameraMain>().IsPanning);
			Assert.False(Main.Instance.m_echoModeEnabled);
			Assert.NotNull(GameObject.Find("Journal"));
			Assert.Null(GameObject.Find("Loop Sign"));
		}
	}

	[Fact]
	public void TheLastLevelsExitLeadsOnToTheEnding()
	{
		using (LevelRun level = new LevelRun()) {
			// One frame is stepped before Level 21 is loaded. The same walk then leads the
			// character to that level's exit.
			level.Run(1);
			MgrLevel.Instance.LoadLevel("Level 21");
			WalkToTheExit(level);
			level.Run(61);
			Assert.Equal(ExampleScenes.FAKE_ENDING, Application.loadedLevelName);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnExitThatActivatesTheLoopTurnsEchoModeOnInTheNextLevel()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject exit = GameObject.Find("Exit");
			// Removed at once, so only the loop variant handles the exit.
			Object.DestroyImmediate(exit.GetComponent<BhvrEndLevel>());
			exit.AddComponent<BhvrEndLevelActivateLoop>();
			WalkToTheExit(level);
			level.Run(120);
			Assert.Equal("Level 02", Application.loadedLevelName);
			// The loop mode is saved and carried into the next level: echo mode is on, the journal
			// is gone and the loop sign stays.
			Assert.True(MgrSave.IsInLoopMode());
			Assert.True(Main.Instance.m_echoModeEnabled);
			Assert.Null(GameObject.Find("Journal"));
			GameObject loopSign = GameObject.Find("Loop Sign");
			Assert.NotNull(loopSign);
			// The loop model's renderer now draws the loop mesh.
			Assert.Null(loopSign.GetComponent<DestroyIfNotLoop>());
			CharacterReplaceModelIfLoop loopModel = level.Character.GetComponentInChildren<CharacterReplaceModelIfLoop>();
			Assert.Same(loopModel.m_mesh, ((SkinnedMeshRenderer)loopModel.renderer).sharedMesh);
		}
	}
}
