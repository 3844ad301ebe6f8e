// Stand-in for Sony's PS4 SavedGame plug-in (Sony.PS4.SavedGame; the PS4 SDK is not on this machine):
// SaveLoad keeps each slot's byte[] in a file <dirName>/<fileName> under UnityEngine.Host.PersistentDataPath/ps4_saves.
// A request is carried out, and its event raised, on the next Main.Update() (the game calls it each frame);
// IsBusy holds until then. No dialogs are shown, so IsDialogOpen stays false.
using System;
using System.Collections.Generic;
using System.IO;
using Sony.PS4.SavedGame.Messages;

namespace Sony.PS4.SavedGame.Messages
{
	public enum MessageType
	{
		Log,
		LogError,
		GameSaved,
		GameLoaded,
		GameDeleted,
		LoadNoData,
		SaveError,
		LoadError,
		SaveDataCorrupted,
	}

	public class PluginMessage
	{
		public MessageType type;
		public string Text { get; private set; }

		internal PluginMessage(MessageType type, string text)
		{
			this.type = type;
			Text = text;
		}
	}
}

namespace Sony.PS4.SavedGame
{
	public delegate void MessageEventHandler(PluginMessage msg);

	public static class Main
	{
		public static event MessageEventHandler OnLog;
		public static event MessageEventHandler OnLogWarning;
		public static event MessageEventHandler OnLogError;

		internal static bool s_initialised;

		public static void Initialise()
		{
			s_initialised = true;
			Raise(OnLog, MessageType.Log, "SavedGame initialised");
		}

		// Carries out the requests pending at the call.
		public static void Update()
		{
			SaveLoad.RunPending();
		}

		internal static void LogError(string text)
		{
			Raise(OnLogError, MessageType.LogError, text);
		}

		internal static void Raise(MessageEventHandler handler, MessageType type, string text)
		{
			if (handler != null)
				handler(new PluginMessage(type, text));
		}
	}

	public static class SaveLoad
	{
		public class SavedGameSlotParams
		{
			public int userId;
			public string titleId;
			public string dirName;
			public string fileName;
			public string title;
			public string newTitle;
			public string subTitle;
			public string detail;
			public string iconPath;
			public long sizeKiB;
		}

		public static event MessageEventHandler OnGameSaved;
		public static event MessageEventHandler OnGameLoaded;
		public static event MessageEventHandler OnGameDeleted;
		public static event MessageEventHandler OnCanceled;
		public static event MessageEventHandler OnSaveError;
		public static event MessageEventHandler OnLoadError;
		public static event MessageEventHandler OnLoadNoData;

		static readonly Queue<Action> s_pending = new Queue<Action>();
		static byte[] s_loaded;

		public static bool IsBusy
		{
			get { return s_pending.Count > 0; }
		}

		public static bool IsDialogOpen
		{
			get { return false; }
		}

		public static byte[] GetLoadedGame()
		{
			return s_loaded;
		}

		static string PathOf(SavedGameSlotParams slot)
		{
			return Path.Combine(UnityEngine.Host.PersistentDataPath, "ps4_saves", slot.dirName ?? string.Empty, slot.fileName ?? string.Empty);
		}

		static bool CheckRequest(SavedGameSlotParams slot, MessageEventHandler onError, MessageType errorType)
		{
			string error = null;
			if (!Main.s_initialised)
				error = "SavedGame is not initialised";
			else if (string.IsNullOrEmpty(slot.fileName))
				error = "no file name";
			if (error == null)
				return true;
			s_pending.Enqueue(() =>
			{
				Main.LogError(error);
				Main.Raise(onError, errorType, error);
			});
			return false;
		}

		public static void SaveGame(byte[] data, SavedGameSlotParams slot, bool useDialogs)
		{
			if (!CheckRequest(slot, OnSaveError, MessageType.SaveError))
				return;
			string path = PathOf(slot);
			byte[] copy = (byte[])data.Clone();
			long sizeKiB = slot.sizeKiB;
			s_pending.Enqueue(() =>
			{
				if (sizeKiB > 0 && copy.Length > sizeKiB * 1024)
				{
					Main.Raise(OnSaveError, MessageType.SaveError, "Save data of " + copy.Length + " bytes exceeds the slot's " + sizeKiB + " KiB");
					return;
				}
				try
				{
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, copy);
				}
				catch (IOException e)
				{
					Main.LogError(e.Message);
					Main.Raise(OnSaveError, MessageType.SaveError, e.Message);
					return;
				}
				Main.Raise(OnGameSaved, MessageType.GameSaved, "Game saved");
			});
		}

		public static void LoadGame(SavedGameSlotParams slot, bool useDialogs)
		{
			if (!CheckRequest(slot, OnLoadError, MessageType.LoadError))
				return;
			string path = PathOf(slot);
			s_pending.Enqueue(() =>
			{
				if (!File.Exists(path))
				{
					s_loaded = null;
					Main.Raise(OnLoadNoData, MessageType.LoadNoData, "No saved game");
					return;
				}
				try
				{
					s_loaded = File.ReadAllBytes(path);
				}
				catch (IOException e)
				{
					s_loaded = null;
					Main.LogError(e.Message);
					Main.Raise(OnLoadError, MessageType.LoadError, e.Message);
					return;
				}
				Main.Raise(OnGameLoaded, MessageType.GameLoaded, "Game loaded");
			});
		}

		public static void Delete(SavedGameSlotParams slot, bool useDialogs)
		{
			if (!CheckRequest(slot, null, MessageType.LogError))
				return;
			string path = PathOf(slot);
			s_pending.Enqueue(() =>
			{
				if (File.Exists(path))
					File.Delete(path);
				Main.Raise(OnGameDeleted, MessageType.GameDeleted, "Game deleted");
			});
		}

		internal static void RunPending()
		{
			for (int count = s_pending.Count; count > 0; count--)
				s_pending.Dequeue()();
		}
	}
}
