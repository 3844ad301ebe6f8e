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
			level.Run(1, KeyCode.Escape);
			level.Run(70);
			Assert.Equal(1, level.Count<MessageLevelEnd>());
			Assert.Null(GameObject.Find("Fake Ending"));
			Assert.Equal("Level 01", Application.loadedLevelName);
			Assert.True(MgrLevel.Instance.IsLevelUnlocked(20));
			Assert.Equal(1, MgrSave.LastSavedLevel());
			Assert.Empty(Host.Exceptions);
		}
	}
}
