using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Trigger if an object on the specified layers has left this box collider
// Only for objects that have Collider but NO Rigidbody
[RequireComponent(typeof (Collider))]
[RequireComponent(typeof (TriggerBase))]
public class TriggerAreaExit : MonoBehaviour
{
    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_CHARACTER_ONLY;

    public TriggerData m_triggerData;

    private TriggerBase m_triggerBase;

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageCharacterDies), OnDeath);
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }
    
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageCharacterDies), OnDeath);
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);
    }

    void OnTriggerExit(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            // Fires on every qualifying exit and passes the leaving object.
            m_triggerBase.Fire(m_triggerData, other.gameObject);
        }
    }

    void OnDeath(Message m)
    {
        // Stays off until one frame after the next level restore message.
        collider.enabled = false;
    }

    void OnLevelRestore(Message m)
    {
        StartCoroutine(WaitOneFrameAndEnableCollider());
    }

    IEnumerator WaitOneFrameAndEnableCollider()
    {
        yield return 0;
        collider.enabled = true;
    }
}
