// Stand-in for Sony's NP toolkit plug-in (Sony.NP: Main, User, Trophies; the PS4 SDK is not on this machine):
// NP initialises and signs in when asked, trophies are kept in memory. Results come as events on the next
// Main.Update(), as with the plug-in; a hidden component calls Main.Update() each frame once something is pending.
using System;
using System.Collections.Generic;
using Sony.NP.Messages;

namespace Sony.NP.Messages
{
	public class PluginMessage
	{
		public string Text { get; private set; }

		internal PluginMessage(string text)
		{
			Text = text;
		}
	}
}

namespace Sony.NP
{
	public delegate void MessageEventHandler(PluginMessage msg);

	public enum ErrorCode
	{
		NP_OK = 0,
		NP_ERR_NOT_INITIALIZED,
	}

	public class ResultCode
	{
		public string className;
		public ErrorCode lastError;
		public int lastErrorSCE;
	}

	public static class Main
	{
		public const int kNpToolkitCreate_CacheTrophyIcons = 1 << 1;

		public static bool enableInternalLogging;

		public static event MessageEventHandler OnNPInitialized;
		public static event MessageEventHandler OnLog;
		public static event MessageEventHandler OnLogWarning;
		public static event MessageEventHandler OnLogError;

		internal static bool s_initialized;
		static readonly Queue<Action> s_pending = new Queue<Action>();
		static NpUpdater s_updater;

		public static void InitializeWithNpAgeRating(int creationFlags, int npAgeRating)
		{
			if (enableInternalLogging)
				Raise(OnLog, "NP toolkit initialising, flags " + creationFlags + ", age rating " + npAgeRating);
			Post(() =>
			{
				s_initialized = true;
				Raise(OnNPInitialized, "NP initialised");
			});
		}

		// Raises the events pending at the call; those posted by their handlers wait for the next call.
		public static void Update()
		{
			for (int count = s_pending.Count; count > 0; count--)
				s_pending.Dequeue()();
		}

		internal static void Post(Action raise)
		{
			s_pending.Enqueue(raise);
			if (s_updater == null)
			{
				UnityEngine.GameObject go = new UnityEngine.GameObject("Sony NP");
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_updater = go.AddComponent<NpUpdater>();
			}
		}

		internal static void LogError(string text)
		{
			Raise(OnLogError, text);
		}

		internal static void Raise(MessageEventHandler handler, string text)
		{
			if (handler != null)
				handler(new PluginMessage(text));
		}
	}

	class NpUpdater : UnityEngine.MonoBehaviour
	{
		void Update()
		{
			Main.Update();
		}
	}

	public static class User
	{
		public static event MessageEventHandler OnSignedIn;
		public static event MessageEventHandler OnSignedOut;
		public static event MessageEventHandler OnSignInError;
		public static event MessageEventHandler OnUserProfileError;

		static bool s_signedIn;
		static ErrorCode s_lastSignInError = ErrorCode.NP_OK;

		public static bool IsSignedIn
		{
			get { return s_signedIn; }
		}

		public static void SignIn()
		{
			Main.Post(() =>
			{
				if (!Main.s_initialized)
				{
					s_lastSignInError = ErrorCode.NP_ERR_NOT_INITIALIZED;
					Main.Raise(OnSignInError, "Sign in failed: NP is not initialised");
					return;
				}
				s_lastSignInError = ErrorCode.NP_OK;
				s_signedIn = true;
				Main.Raise(OnSignedIn, "Signed in");
			});
		}

		public static ErrorCode GetLastSignInError(out ResultCode result)
		{
			result = new ResultCode();
			result.className = "User";
			result.lastError = s_lastSignInError;
			result.lastErrorSCE = 0; // no SCE library behind the stand-in's errors
			return s_lastSignInError;
		}
	}

	public static class Trophies
	{
		// The game's trophy pack: one trophy per Achievement, in its order (PS4Trophies casts the index to it).
		internal const int TrophyCount = 7;

		public class TrophyData
		{
			public int trophyId;
			public bool unlocked;
		}

		public class TrophyDetails
		{
			public int trophyId;
		}

		public static event MessageEventHandler OnGotTrophyInfo;

		static readonly bool[] s_unlocked = new bool[TrophyCount];
		static TrophyData[] s_cachedData = new TrophyData[0];
		static TrophyDetails[] s_cachedDetails = new TrophyDetails[0];

		public static bool TrophiesAreAvailable
		{
			get { return Main.s_initialized && User.IsSignedIn; }
		}

		// The info is cached when OnGotTrophyInfo is raised; GetCachedTrophyData/Details return that cache.
		public static void RequestTrophyInfo()
		{
			Main.Post(() =>
			{
				if (!TrophiesAreAvailable)
				{
					Main.LogError("Trophies: RequestTrophyInfo while trophies are not available");
					return;
				}
				s_cachedData = new TrophyData[TrophyCount];
				s_cachedDetails = new TrophyDetails[TrophyCount];
				for (int i = 0; i < TrophyCount; i++)
				{
					s_cachedData[i] = new TrophyData { trophyId = i, unlocked = s_unlocked[i] };
					s_cachedDetails[i] = new TrophyDetails { trophyId = i };
				}
				Main.Raise(OnGotTrophyInfo, "Got trophy info");
			});
		}

		public static TrophyData[] GetCachedTrophyData()
		{
			return s_cachedData;
		}

		public static TrophyDetails[] GetCachedTrophyDetails()
		{
			return s_cachedDetails;
		}

		public static void AwardTrophy(int id)
		{
			if (!TrophiesAreAvailable || id < 0 || id >= TrophyCount)
			{
				Main.LogError("Trophies: cannot award trophy " + id);
				return;
			}
			s_unlocked[id] = true;
		}
	}
}
