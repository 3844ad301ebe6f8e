/*
 * Drives a built level frame by frame through LevelRun and checks how the character, the camera's
 * opening pan and the start messages respond to held keys and to reloads. Each test holds its
 * LevelRun in a using block, so it is disposed even when an assertion throws.
 */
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
			// Sixty steps with Right held; the character has to end up more than one unit right of
			// where it started.
			level.Run(60, KeyCode.RightArrow);
			Assert.True(level.Character.transform.position.x > startX + 1f);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AFirstLoadPansToTheExitAndBackBeforeTheCharacterMayMove()
	{
		using (LevelRun level = new LevelRun()) {
			level.Record(typeof(MessageGameNewStart), typeof(MessageGameRetry));
			CameraMain cam = Camera.main.transform.parent.GetComponent<CameraMain>();
			CharacterMove move = level.Character.GetComponent<CharacterMove>();
			float furthestX = 0f;
			for (int i = 0; i < 300; ++i) {
				// For the first 60 frames the check is skipped; after that, the character may move
				// exactly when the camera is not panning.
				Assert.True(move.movable == !cam.IsPanning || i < 60);
				level.Run(1);
				// Keeps the largest camera x seen, so the pan's turning point can be compared with
				// the exit afterwards.
				furthestX = Mathf.Max(furthestX, cam.transform.position.x);
			}
			Assert.Equal(1, level.Count<MessageGameNewStart>());
			Assert.Equal(0, level.Count<MessageGameRetry>());
			Assert.Equal(ExampleLevel.EXIT_POS.x, furthestX, 1);
			Assert.False(cam.IsPanning);
			Assert.Equal(0f, cam.transform.position.x, 1);
			Assert.True(move.movable);
		}
	}

	[Fact]
	public void AnyKeyCancelsThePan()
	{
		using (LevelRun level = new LevelRun()) {
			CameraMain cam = Camera.main.transform.parent.GetComponent<CameraMain>();
			level.Run(90);
			Assert.True(cam.IsPanning);
			// Space pressed mid-pan (90 frames in, while IsPanning still holds) ends the pan at
			// once and puts the camera back at x 0.
			level.Run(1, KeyCode.Space);
			Assert.False(cam.IsPanning);
			Assert.Equal(0f, cam.transform.position.x, 1);
			level.Run(30, KeyCode.UpArrow);
			Assert.True(level.Character.transform.position.z > 0.5f);
		}
	}

	[Fact]
	public void AReloadThatIsNotAFirstLoadRetriesWithoutThePan()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			// Clearing IsFirstLoad before the reload selects the retry path: MessageGameRetry
			// instead of MessageGameNewStart, and no pan.
			MgrLevel.Instance.IsFirstLoad = false;
			MgrLevel.Instance.LoadLevel("Level 01");
			Host.Step(2);
			level.Record(typeof(MessageGameNewStart), typeof(MessageGameRetry));
			level.Run(120);
			Assert.Equal(1, level.Count<MessageGameRetry>());
			Assert.Equal(0, level.Count<MessageGameNewStart>());
			Assert.False(Camera.main.transform.parent.GetComponent<CameraMain>().IsPanning);
			Assert.Empty(Host.Exceptions);
		}
	}
}
