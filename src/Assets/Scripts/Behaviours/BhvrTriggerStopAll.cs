/*
 * Calls StopAll on this object's TriggerBase when the trigger entry m_id fires.
 */
using UnityEngine;


[RequireComponent( typeof( TriggerBase ) )]
public class BhvrTriggerStopAll : MonoBehaviour
{
    public string m_id = "stop_all_triggers";

    private TriggerBase m_triggerBase;

	// Use this for initialization
	void Start ()
    {
        m_triggerBase = GetComponent< TriggerBase >();
        m_triggerBase.AddFireCallBack( m_id, React );
    }

    void React()
    {
        m_triggerBase.StopAll();
    }
}
