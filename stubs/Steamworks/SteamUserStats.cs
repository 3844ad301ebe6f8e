// Stand-in for Steamworks.NET's SteamUserStats and SteamUtils (the Steam client is not on this machine):
// achievements are kept in memory by API name; RequestCurrentStats and StoreStats answer through the Callback<T>s.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUtils
	{
		internal const uint AppId = 480;

		public static AppId_t GetAppID()
		{
			return new AppId_t(AppId);
		}
	}

	public static class SteamUserStats
	{
		static readonly HashSet<string> s_achieved = new HashSet<string>();
		static readonly List<string> s_unstored = new List<string>();

		static ulong GameID
		{
			get { return new CGameID(SteamUtils.GetAppID()).m_GameID; }
		}

		public static bool RequestCurrentStats()
		{
			Callback<UserStatsReceived_t>.Raise(new UserStatsReceived_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			return true;
		}

		public static bool GetAchievement(string pchName, ref bool pbAchieved)
		{
			pbAchieved = s_achieved.Contains(pchName);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (s_achieved.Add(pchName))
				s_unstored.Add(pchName);
			return true;
		}

		// "name" gives the API name (no display names on this machine), "hidden" "0", other keys "".
		public static string GetAchievementDisplayAttribute(string pchName, string pchKey)
		{
			if (pchKey == "name")
				return pchName;
			if (pchKey == "hidden")
				return "0";
			return string.Empty;
		}

		public static bool StoreStats()
		{
			string[] stored = s_unstored.ToArray();
			s_unstored.Clear();
			Callback<UserStatsStored_t>.Raise(new UserStatsStored_t { m_nGameID = GameID, m_eResult = EResult.k_EResultOK });
			foreach (string name in stored)
				Callback<UserAchievementStored_t>.Raise(new UserAchievementStored_t { m_nGameID = GameID, m_rgchAchievementName = name });
			return true;
		}

		internal static void Reset()
		{
			s_achieved.Clear();
			s_unstored.Clear();
		}
	}
}
