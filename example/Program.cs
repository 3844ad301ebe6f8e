// The start: does Unity's part for the example level. It loads "Level 01" through MgrLevel as the game does,
// then reads lines from standard input:
//   KEYS FRAMES   holds those KeyCodes, joined by +, for that many frames (e.g. "Space+RightArrow 30")
//   wait FRAMES   runs frames with no key held
// and prints what Debug.Log says, the level and camera each second, and the character's position after each line.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") == null) {
			Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "shadow-example-" + Environment.ProcessId);
		}
		ExampleLevel.Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			int frames;
			if (words.Length == 0) {
				continue;
			}
			if (words.Length != 2 || !int.TryParse(words[1], out frames) || frames < 0) {
				Console.WriteLine("expected 'KEYS FRAMES' or 'wait FRAMES': " + line);
				continue;
			}
			KeyCode[] keys = new KeyCode[0];
			if (words[0] != "wait") {
				string[] names = words[0].Split('+');
				keys = new KeyCode[names.Length];
				bool bValid = true;
				for (int i = 0; i < names.Length; ++i) {
					if (!Enum.TryParse(names[i], false, out keys[i]) || int.TryParse(names[i], out _)) {
						Console.WriteLine("not a KeyCode: " + names[i]);
						bValid = false;
					}
				}
				if (!bValid) {
					continue;
				}
			}
			Host.SetKeys(keys);
			for (int i = 1; i <= frames; ++i) {
				Host.Step();
				if (Time.frameCount % 60 == 0 && Camera.main != null) {
					Console.WriteLine("[" + Time.time.ToString("0.0") + "s] " + Application.loadedLevelName + ", camera " + Camera.main.transform.position);
				}
			}
			Host.SetKeys();
			GameObject character = MgrCharacter.Instance.activeCharacter;
			Console.WriteLine(character != null ? "character " + character.transform.position : "no character");
		}
		return 0;
	}
}
