/*
 * When its trigger fires, switches the fire mode of another trigger entry on the same TriggerBase,
 * found by m_targetTrigger, to m_changeToMode (Disabled by default). An unknown id only logs a
 * warning.
 */
using UnityEngine;

[RequireComponent( typeof( TriggerBase ) )]
public class BhvrTriggerModeChange : MonoBehaviour
{
    public string m_id;

    public string m_targetTrigger;
    public FireMode m_changeToMode = FireMode.Disabled;
    private TriggerBase m_triggerBase;

	// Use this for initialization
	void Start ()
    {
        m_triggerBase = GetComponent< TriggerBase >();
        m_triggerBase.AddFireCallBack( m_id, React );
	}

    void React()
    {
        TriggerData currTrig = m_triggerBase.GetTriggerData( m_targetTrigger );
        if( currTrig != null )
        {
            m_triggerBase.GetTriggerData( m_targetTrigger ).type = m_changeToMode;
        }
        else
        {
            Debug.LogWarning( "Cannot find " + m_targetTrigger + ", did you specify the wrong trigger ID for mode changing?" );
        }
    }
}
