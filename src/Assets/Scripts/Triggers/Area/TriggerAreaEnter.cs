using UnityEngine;

// Trigger if an object on the specified layers enters this box collider
// Only for objects that have Collider but NO Rigidbody
[RequireComponent(typeof (TriggerBase))]
[RequireComponent(typeof (Collider))]
public class TriggerAreaEnter : MonoBehaviour
{
    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_CHARACTER_ONLY;

    public TriggerData m_triggerData;

    protected TriggerBase m_triggerBase;

    protected virtual void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);
    }

    /// <summary>
    /// Fires on every qualifying entry, repeats included, and passes the entering object. Start and
    /// this method are virtual so subclasses can change them.
    /// </summary>
    protected virtual void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            m_triggerBase.Fire(m_triggerData, other.gameObject);
        }
    }
}
