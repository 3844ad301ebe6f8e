/*
 * Unlocks m_achievement through MgrAchievement when its trigger fires. It also awards it through a
 * SteamAchievement component when one was on the object at Start.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class BhvrUnlockAchievement : MonoBehaviour
{
    public string m_id = "unlockAchievement";

    public Achievement m_achievement;

    //For PS4
    private SteamAchievement m_steamAchievement;

    private TriggerBase m_triggerBase;

    // Use this for initialization
    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.AddFireCallBack( m_id, Unlock );

        // For PS4
        m_steamAchievement = GetComponent<SteamAchievement>();
    }

    private void Unlock()
    {
        Debug.Log("unlocked!!");
        MgrAchievement.Instance.Achieve( m_achievement );
        // The component is looked up once in Start, so one added later is not used.
        if( m_steamAchievement != null )
            m_steamAchievement.AwardTrophy(m_achievement);
    }
}
