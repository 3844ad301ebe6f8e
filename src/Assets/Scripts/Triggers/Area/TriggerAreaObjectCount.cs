using UnityEngine;

// Triggers after a certain number of objects enters the collider
[RequireComponent(typeof (TriggerBase))]
[RequireComponent(typeof (Collider))]
public class TriggerAreaObjectCount : MonoBehaviour
{
    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_WORLD_ONLY | Settings.LAYERMASK_CHARACTER_ONLY;

    public int m_count = 1;
    public TriggerData m_triggerData;

    private TriggerBase m_triggerBase;
    private int m_contentCount = 0;

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);
    }

    void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask) && (!other.isTrigger)) {
            // Counted per collider event, so an object with two matching colliders counts twice.
            m_contentCount++;
            // Fires whenever the count lands exactly on m_count, going up or down. With m_count 2,
            // three objects inside and one leaving fires again.
            if (m_contentCount == m_count) {
                m_triggerBase.Fire(m_triggerData, other.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask) && (!other.isTrigger)) {
            m_contentCount--;
            if (m_contentCount == m_count) {
                m_triggerBase.Fire(m_triggerData, other.gameObject);
            }
        }
    }
}
