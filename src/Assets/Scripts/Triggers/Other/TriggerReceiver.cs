using UnityEngine;

// Fires its trigger data when a sender (BhvrSender) runs it
[RequireComponent(typeof (TriggerBase))]
public class TriggerReceiver : MonoBehaviour
{
	public TriggerData m_triggerData;

	void Start()
	{
		GetComponent<TriggerBase>().RegisterTriggerData(m_triggerData);
	}

	public void Run()
	{
		// Fires whatever Start registered. A Run before Start fires data that was not registered
		// yet.
		GetComponent<TriggerBase>().Fire(m_triggerData);
	}
}
