/*
 * Links PS4 trophies to the game's achievements. RequestTrophyInfo asks the plugin for trophy data
 * when the user is signed in and trophies are available. The reply handler then marks each
 * unlocked trophy as achieved in MgrAchievement, matching the trophy index to the Achievement
 * value. AwardTrophy passes an index straight to the plugin under the same availability check.
 * IsGettingInfo stays true from a request until its reply arrives.
 */
using Sony.NP;
using Sony.NP.Messages;
using UnityEngine;

public static class PS4Trophies
{
    public static bool IsGettingInfo = false;

    public static bool HasInitialized = false;

    public static void Init()
    {
        Trophies.OnGotTrophyInfo += OnTrophyGotTrophyInfo;
        HasInitialized = true;
    }

	public static void OnTrophyGotTrophyInfo(PluginMessage msg) 
    {
        Debug.Log("Got Trophy List!");

        Trophies.TrophyDetails[] listTrophies = Trophies.GetCachedTrophyDetails();
        Trophies.TrophyData[] listTrophyData = Trophies.GetCachedTrophyData();

        Debug.Log("Trophies: " + listTrophies.Length);
        // The details and data arrays are read in step by the same index, so trophy 3 unlocks
        // Achievement 3.
        for (int iTr = 0; iTr < listTrophies.Length; iTr++)
        {
            if (listTrophyData[iTr].unlocked)
            {
                MgrAchievement.Instance.BitAchieve((Achievement) iTr);
            }
        }

        IsGettingInfo = false;
    }

    public static bool AreTrophiesAvailable()
    {
        return User.IsSignedIn && Trophies.TrophiesAreAvailable;
    }

    public static void RequestTrophyInfo()
    {
        if (PS4Trophies.AreTrophiesAvailable())
        {        
            Trophies.RequestTrophyInfo();
            // The flag is raised only when the request is actually sent; OnTrophyGotTrophyInfo
            // lowers it.
            IsGettingInfo = true;
        }
        else
        {
            Debug.LogWarning("[PS4Trophies::RequestTrophyInfo] Trophies are not available!");
        }
    }

    public static void AwardTrophy(int index)
    {
        if (PS4Trophies.AreTrophiesAvailable())
        {
            Trophies.AwardTrophy(index);
        }
        else
        {
            Debug.LogWarning("[PS4Trophies::AwardTrophy] Trophies are not available!");
        }
    }
}
