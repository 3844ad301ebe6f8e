/*
 * When its trigger fires, calls ResetIndex on the trigger data stored under m_triggerId on the
 * same TriggerBase. The lookup has no null check, so the id must name existing data.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class BhvrTriggerDataIndexReset : MonoBehaviour
{
    public string m_id = "resetIndex";
    public string m_triggerId = "YOUR_TRIGGER_ID_HERE";

    private TriggerBase m_triggerBase;

	// Use this for initialization
	void Start ()
    {
        m_triggerBase = GetComponent< TriggerBase >();
        m_triggerBase.AddFireCallBack( m_id, ResetIndex );
    }
    
    private void ResetIndex()
    {
        m_triggerBase.GetTriggerData( m_triggerId ).ResetIndex();
    }
}
