// Stand-in for UnityEngine.Application and SystemLanguage (Unity is not on this machine): scene loading through the
// host's scene list and builders (at the end of the frame), paths under Host.PersistentDataPath, Quit.
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23,
		Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31,
		Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39,
		ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return false; } }
		public static int levelCount { get { return Host.s_scenes.Length; } }
		public static int loadedLevel { get { return Host.s_loadedLevel; } }
		public static string loadedLevelName { get { return Host.s_loadedLevelName; } }
		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
		public static string dataPath { get { return Path.Combine(Host.PersistentDataPath, "Data"); } }
		public static string streamingAssetsPath { get { return Path.Combine(Host.PersistentDataPath, "StreamingAssets"); } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Host.s_pendingLevel = name; }

		public static void LoadLevel(int index)
		{
			if (index < 0 || index >= Host.s_scenes.Length) {
				Debug.LogError("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.s_pendingLevel = Host.s_scenes[index];
		}

		// The run ends: Unity writes PlayerPrefs on quit.
		public static void Quit()
		{
			Host.HasQuit = true;
			PlayerPrefs.Save();
		}
	}
}
