// The start: does Unity's part for the game's scenes (ExampleScenes). With no argument it starts at the first scene
// (the boot scene, then the splash and the main menu), as the game does; given a scene's name (e.g. "Level 01") it loads
// that scene through MgrLevel. Then it reads lines from standard input:
//   KEYS FRAMES   holds those KeyCodes, joined by +, for that many frames (e.g. "Space+RightArrow 30")
//   wait FRAMES   runs frames with no key held
// and prints what Debug.Log says, the level and camera each second, and after each line the character's position
// and the GUI screens shown. It ends when the game quits.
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
		ExampleScenes.Start(args.Length > 0 ? args[0] : null);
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
			for (int i = 1; i <= frames && !Host.HasQuit; ++i) {
				Host.Step();
				if (Time.frameCount % 60 == 0 && Camera.main != null) {
					Console.WriteLine("[" + Time.time.ToString("0.0") + "s] " + Application.loadedLevelName + ", camera " + Camera.main.transform.position);
				}
			}
			Host.SetKeys();
			GameObject character = MgrCharacter.Instance.activeCharacter;
			Console.WriteLine(character != null ? "character " + character.transform.position : "no character");
			if (MgrGUI.Instance != null) {
				GUIScreen[] shown = Array.FindAll(MgrGUI.Instance.GetComponentsInChildren<GUIScreen>(), s => s.transform.parent == MgrGUI.Instance.transform);
				Console.WriteLine("screens: " + string.Join(", ", Array.ConvertAll(shown, s => s.name)));
			}
			if (Host.HasQuit) {
				break;
			}
		}
		return 0;
	}
}
