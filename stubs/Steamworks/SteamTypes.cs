// Stand-in for Steamworks.NET's value types and callback structs (the Steam client is not on this machine).
namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString()
		{
			return m_AppId.ToString();
		}
	}

	public struct CGameID
	{
		public ulong m_GameID;

		// An app's game id is its app id (type k_EGameIDTypeApp = 0 in the high bits).
		public CGameID(AppId_t nAppID)
		{
			m_GameID = nAppID.m_AppId & 0xFFFFFFul;
		}
	}

	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8,
	}

	public struct GameOverlayActivated_t
	{
		public byte m_bActive;
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}
}
