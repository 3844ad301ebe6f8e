// Stand-in for UnityEngine.Application and SystemLanguage (Unity is not on this machine): scene loading through the
// host's scene list and builders (at the end of the frame), paths under Host.PersistentDataPath, Quit.
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage { English = 10, French = 14, German = 15, Portuguese = 28, Russian = 30, Spanish = 34 }

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static int levelCount { get { return Host.s_scenes.Length; } }
		public static int loadedLevel { get { return Host.s_loadedLevel; } }
		public static string loadedLevelName { get { return Host.s_loadedLevelName; } }
		public static SystemLanguage systemLanguage { get { return Host.SystemLanguage; } }
		public static string streamingAssetsPath { get { return Path.Combine(Host.PersistentDataPath, "StreamingAssets"); } }

		// Takes effect at the end of the frame.
		public static void LoadLevel(string name)
		{
			if (System.Array.IndexOf(Host.s_scenes, name) < 0) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.s_pendingLevel = name;
		}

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
