using UnityEngine;

//The target TriggerSender MUST refer to one of the reversed triggers! (TriggerReceiver), because
//the sender's receviers' destinations are suppose to be elements, which are only present in Receivers.
//If you have changed the sender's destinations already via inspector, make sure you change at least once
//in the script, so that the InspectorWidget and InspectorCustomUpdate will be called when you save in Unity.
[RequireComponent(typeof(TriggerBase))]
public class BhvrChangeReceiver : MonoBehaviour
{
    public string m_id = "changeReceiver";
    public BhvrSender m_targetSender;           //Which sender we are targetting
    public TriggerReceiver m_targetReceiver;    //The new destination of the Sender's receiver
    public int m_receiverIndexInSender;         //Which destination we are targetting based on Sender.

    TriggerBase m_trigger;

    void Start()
    {
        m_trigger = GetComponent<TriggerBase>();
        m_trigger.AddFireCallBack(m_id, ChangeReceiver);
    }

    void ChangeReceiver()
    {
        // The index must be within the sender's receiver list. The change is made in place, so it
        // applies to every later send from that sender.
        m_targetSender.receiverData.receivers[m_receiverIndexInSender].value = m_targetReceiver;
    }
}
