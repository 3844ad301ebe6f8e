using UnityEngine;

// Trigger if an object only on the specified layers collides into this object
// This is just for physical objects that have BOTH RigidBody and Collider
[RequireComponent(typeof (Collider))]
[RequireComponent(typeof (TriggerBase))]
public class TriggerCollision : MonoBehaviour
{
    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_WORLD_ONLY;

    public TriggerData m_triggerData;

    private TriggerBase m_triggerBase;

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);
    }

    void OnCollisionEnter(Collision other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask) && !other.collider.isTrigger) {
            m_triggerBase.Fire(m_triggerData, other.gameObject);
        }
    }
}
