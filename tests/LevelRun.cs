// Runs the example's level from the start for a test: a fresh host, its own save folder, the frames stepped.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests share Host's statics, hence the assembly attribute that turns off running tests in
/// parallel.
/// </summary>
public class LevelRun : IDisposable
{
	public readonly List<string> m_log = new List<string>();
	public readonly List<Message> m_messages = new List<Message>();

	public LevelRun()
	{
		Host.Reset();
		// A new folder per run keeps one test's saves away from the next; Dispose deletes it.
		Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "shadow-tests-" + Guid.NewGuid().ToString("N"));
		Host.Log = m_log.Add;
		// The game's static managers outlive a level, as in one run of the game: start each test clean.
		MgrCheckpoint.ContinueFromSave = false;
		MgrInput.Instance.EnableAllInput();
		MgrShadowEcho.Instance.Reset();
		ExampleLevel.Start();
		Host.Step(2);
	}

	public GameObject Character
	{
		get { return MgrCharacter.Instance.activeCharacter; }
	}

	// Records the messages of these types from now on (a level load cleans the Messenger's listeners up).
	public void Record(params Type[] types)
	{
		foreach (Type type in types) {
			Messenger.Listen(type, m_messages.Add);
		}
	}

	public int Count<T>() where T : Message
	{
		return m_messages.FindAll(m => m is T).Count;
	}

	// Runs frames with the keys held, then lets them go.
	public void Run(int frames, params KeyCode[] keys)
	{
		// Run(n) steps n + 1 frames: the last frame has no keys held, so the release is seen.
		// Run(60, RightArrow) is 61 frames.
		Host.SetKeys(keys);
		Host.Step(frames);
		Host.SetKeys();
		Host.Step();
	}

	// Steps until the level has started and the pan is over: the character can move.
	public void StartLevel()
	{
		Run(300);
	}

	// Walks the character right until the light hurts it; the arrow stays held.
	public CharacterLightHandler WalkRightUntilHurtByLight()
	{
		// The caller must walk toward a light that hurts, since the loop has no frame limit. The
		// arrow is still held on return.
		CharacterLightHandler lightHandler = Character.GetComponent<CharacterLightHandler>();
		Host.SetKeys(KeyCode.RightArrow);
		while (!lightHandler.IsHurtByLight) {
			Host.Step();
		}
		return lightHandler;
	}

	public void Dispose()
	{
		Host.Reset();
		// Log goes back to the console for code run between tests.
		Host.Log = Console.WriteLine;
		if (Directory.Exists(Host.PersistentDataPath)) {
			Directory.Delete(Host.PersistentDataPath, true);
		}
	}
}
