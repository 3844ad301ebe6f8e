using UnityEngine;
using Xunit;

public class LevelTests
{
	[Fact]
	public void HoldingRightAfterTheStartMovesTheCharacterRight()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			float startX = level.Character.transform.position.x;
			level.Run(60, KeyCode.RightArrow);
			Assert.True(level.Character.transform.position.x > startX + 1f);
			Assert.Empty(Host.Exceptions);
		}
	}
}
