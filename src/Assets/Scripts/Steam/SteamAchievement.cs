using UnityEngine;
using Steamworks;

public class SteamAchievement : MonoBehaviour 
{
	/// <summary>
	/// This is the local mirror of one achievement. The enum value's ToString() is the name passed
	/// to the Steam API, so enum member names must match the registered achievement names.
	/// </summary>
	private class Achievement_t
	{
		public Achievement m_eAchievementID; //from enum in gameflowmgr
		public string m_strName;
		public string m_strDescription;
		public bool m_bAchieved;
		
		public Achievement_t(Achievement achievementID, string name, string desc)
		{
			m_eAchievementID = achievementID;
			m_strName = name;
			m_strDescription = desc;
			m_bAchieved = false;
		}
	}
	
	/// <summary>
	/// Names and descriptions here are placeholders. They are overwritten from Steam when stats
	/// arrive.
	/// </summary>
	private Achievement_t[] m_Achievements = new Achievement_t[] 
	{
		new Achievement_t(Achievement.LowLightAssembly, "Low Light Assembly", string.Empty),
		new Achievement_t(Achievement.NotTheSun, "Not The Sun", string.Empty),
		new Achievement_t(Achievement.ArtificialNocturne, "Artificial Nocturne", string.Empty),
		new Achievement_t(Achievement.GlitteringBlackness, "Glittering Blackness", string.Empty),
		new Achievement_t(Achievement.EverythingInItsRightPlace, "Everything In Its Right Place", string.Empty),
		new Achievement_t(Achievement.ThisIsNotAnExit, "This Is Not An Exit", string.Empty),
		new Achievement_t(Achievement.Sciamachy, "Sciamachy", string.Empty)
	};

	public bool HasInitialized = false;
	public bool IsGettingInfo = false;
	
	private CGameID		m_GameID;
	
	private bool m_bRequestedStats;
	private bool m_bStatsValid;
	private bool m_bStoreStats;

  protected Callback<UserStatsReceived_t> m_UserStatsReceived;
  protected Callback<UserStatsStored_t> m_UserStatsStored;
  protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	// Use this for initialization
	void OnEnable () 
	{
		// Without Steam, no callbacks are registered and m_GameID is left unset. Update and
		// AwardTrophy also return early in that case.
		if (!SteamManager.Initialized)
		{
			return;
		}
		
		m_GameID = new CGameID(SteamUtils.GetAppID());
		
		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserStatsStored = Callback<UserStatsStored_t>.Create(OnUserStatsStored);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);
		
		m_bRequestedStats = false;
		m_bStatsValid = false;
	}
	
	void Update() 
	{
		if (!SteamManager.Initialized)
		{
    	return;
		}
    
		//request again when necessary (auto-update)
		if(!m_bRequestedStats)
		{
			if (!SteamManager.Initialized)
			{
				m_bRequestedStats = true;
				return;
			}

			bool bSuccess = SteamUserStats.RequestCurrentStats();
			// If the request fails, the flag stays false and the next Update asks again. After one
			// successful request it is not repeated.
			m_bRequestedStats = bSuccess;
		}
		
		// Requested & valid
		if (!m_bStatsValid)
			return;

		// Store stats in the Steam database if necessary
		if(m_bStoreStats)
		{
			// already set any achievements in AwardTrophy
			bool bSuccess = SteamUserStats.StoreStats();
			// The flag stays set on failure, so the store is retried next frame. Awards made
			// before stats are valid are held until then.
			m_bStoreStats = !bSuccess;
		}
	}
  
	/// <summary>
	/// Achievements already marked achieved are skipped, so SetAchievement runs once per
	/// achievement. A store is flagged even when nothing changed.
	/// </summary>
	public void AwardTrophy(Achievement achievement)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
	
		foreach (var pAchievement in m_Achievements)
		{
			if (pAchievement.m_bAchieved)
			{
				continue;
			}
		
			if (pAchievement.m_eAchievementID == achievement)
			{
				pAchievement.m_bAchieved = true;
				
				// the icon may change once it's unlocked
				SteamUserStats.SetAchievement(pAchievement.m_eAchievementID.ToString());
			}
		}
		
		m_bStoreStats = true;
	}

	//-----------------------------------------------------------------------------
	// Purpose: We have stats data from Steam. It is authoritative, so update
	//			our data with those results now.
	//-----------------------------------------------------------------------------
	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!SteamManager.Initialized)
		{
			return;
		}
	
		// Callbacks for other games' stats can arrive; they are ignored.
		if (m_GameID.m_GameID != pCallback.m_nGameID)
			return;
		
		if (EResult.k_EResultOK == pCallback.m_eResult)
		{
      m_bStatsValid = true;

			foreach (var pAchievement in m_Achievements)
			{
				bool isAchievementSuccess =
				  SteamUserStats.GetAchievement(pAchievement.m_eAchievementID.ToString(), ref pAchievement.m_bAchieved);
          
        Debug.Log(pAchievement.m_eAchievementID.ToString() + " " +  pAchievement.m_bAchieved);
				
				// Display strings are only copied when the lookup succeeded.
				if (isAchievementSuccess)
				{
          pAchievement.m_strName = SteamUserStats.GetAchievementDisplayAttribute(pAchievement.m_eAchievementID.ToString(), "name");
          pAchievement.m_strDescription = SteamUserStats.GetAchievementDisplayAttribute(pAchievement.m_eAchievementID.ToString(), "desc");
				}
				else
				{
					Debug.LogWarning("SteamUserStats.GetAchievement failed for Achievement " + pAchievement.m_eAchievementID +
						"\nIs it registered in the Steam Partner site?");
				}
			}
		}
		else
		{
			Debug.Log("RequestStats - failed, " + pCallback.m_eResult);
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: Result of our request to store the user stats.
	//-----------------------------------------------------------------------------
	private void OnUserStatsStored(UserStatsStored_t pCallback)
	{
		// we may get callbacks for other games' stats arriving, ignore them
		if (m_GameID.m_GameID != pCallback.m_nGameID)
			return;
		
		if (EResult.k_EResultOK == pCallback.m_eResult)
		{
			Debug.Log("StoreStats - success");
		}
		else if (EResult.k_EResultInvalidParam == pCallback.m_eResult)
		{
			// One or more stats we set broke a constraint. They've been reverted,
			// and we should re-iterate the values now to keep in sync.
			Debug.Log("StoreStats - some failed to validate");
			// Fake up a callback here so that we re-load the values.
			UserStatsReceived_t callback = new UserStatsReceived_t();
			callback.m_eResult = EResult.k_EResultOK;
			// Using our own game ID lets the faked callback pass the game ID check and reload
			// every achievement.
			callback.m_nGameID = m_GameID.m_GameID;
			OnUserStatsReceived(callback);
		}
		else
		{
			Debug.Log("StoreStats - failed, " + pCallback.m_eResult);
		}
	}

	//-----------------------------------------------------------------------------
	// Purpose: An achievement was stored
	//-----------------------------------------------------------------------------
  private void OnAchievementStored( UserAchievementStored_t pCallback )
  {
	// we may get callbacks for other games' stats arriving, ignore them
	if (m_GameID.m_GameID == pCallback.m_nGameID)
	{
		// A nonzero max progress marks a progress notification. Plain unlocks report 0 here and
		// are not logged.
		if (0 != pCallback.m_nMaxProgress)
		{
			Debug.Log("Achievement '" + pCallback.m_rgchAchievementName + "' progress callback, (" + pCallback.m_nCurProgress + "," + pCallback.m_nMaxProgress + ")");
		}
		}
	}
}
