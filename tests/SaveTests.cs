using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
	static Checkpoint MakeCheckpoint(string name, int index, Vector3 position, bool locked)
	{
		Checkpoint cp = null;
		Host.Build(() => {
			GameObject gob = ExampleLevel.Make(name, null, position);
			BoxCollider area = gob.AddComponent<BoxCollider>();
			area.isTrigger = true;
			area.size = new Vector3(1f, 2f, 1f);
			cp = gob.AddComponent<Checkpoint>();
			cp.m_index = index;
			cp.m_locked = locked;
		});
		return cp;
	}

	// Holds the key until the character passes x (right) or z (up / down).
	static void WalkTo(LevelRun level, KeyCode key, float target)
	{
		Host.SetKeys(key);
		for (int i = 0; i < 600; ++i) {
			Vector3 pos = level.Character.transform.position;
			float value = (key == KeyCode.RightArrow || key == KeyCode.LeftArrow) ? pos.x : pos.z;
			if ((key == KeyCode.RightArrow || key == KeyCode.UpArrow) ? value >= target : value <= target) {
				break;
			}
			Host.Step();
		}
		level.Run(5);
	}

	[Fact]
	public void ReachingACheckpointSavesItEncryptedAndAppliesItsUnlocksAndLocks()
	{
		using (LevelRun level = new LevelRun()) {
			Checkpoint first = GameObject.Find("Checkpoint 1").GetComponent<Checkpoint>();
			Checkpoint unlocked = MakeCheckpoint("Checkpoint Up", 2, new Vector3(2f, 0f, 3f), true);
			Checkpoint locked = MakeCheckpoint("Checkpoint Down", 3, new Vector3(2f, 0f, -3f), false);
			locked.gameObject.AddComponent<BhvrSetLockCheckpoint>();
			first.m_unlocks = new Checkpoint[] { unlocked };
			first.m_locks = new Checkpoint[] { locked };
			level.StartLevel();
			level.Record(typeof(MessageCheckpointReached));

			WalkTo(level, KeyCode.RightArrow, 4f);
			Assert.Equal(1, level.Count<MessageCheckpointReached>());
			Assert.True(first.m_locked);
			Assert.False(unlocked.m_locked);
			Assert.True(locked.m_locked);
			Assert.Equal(1, MgrSave.LastSavedLevel());
			Assert.Equal(1, MgrSave.GetLastCheckpoint());
			Assert.NotEqual("1", PlayerPrefs.GetString(MgrSave.KEY_CHKPT_LAST_CHECKPOINT, ""));
			string file = File.ReadAllText(Path.Combine(Host.PersistentDataPath, "PlayerPrefs.txt"));
			Assert.Contains(MgrSave.KEY_CHKPT_LAST_LEVEL, file);
			Assert.Contains(MgrSave.KEY_SAVEABLES, file);

			// Locked, then passed: nothing
			WalkTo(level, KeyCode.LeftArrow, 2f);
			WalkTo(level, KeyCode.DownArrow, -3f);
			WalkTo(level, KeyCode.UpArrow, 0f);
			WalkTo(level, KeyCode.RightArrow, 4f);
			Assert.Equal(1, level.Count<MessageCheckpointReached>());

			// Unlocked by the first
			WalkTo(level, KeyCode.LeftArrow, 2f);
			WalkTo(level, KeyCode.UpArrow, 3f);
			Assert.Equal(2, level.Count<MessageCheckpointReached>());
			Assert.Equal(2, MgrSave.GetLastCheckpoint());

			// Unlocked on its id while the character stands in it
			WalkTo(level, KeyCode.DownArrow, -3f);
			Assert.Equal(2, level.Count<MessageCheckpointReached>());
			locked.GetComponent<TriggerBase>().Fire(new TriggerElement("setCheckpoint"));
			level.Run(5);
			Assert.Equal(3, level.Count<MessageCheckpointReached>());
			Assert.Equal(3, MgrSave.GetLastCheckpoint());
			Assert.Empty(Host.Exceptions);
		}
	}
}
