using UnityEngine;

// Same as TriggerAreaEnter, but only on specific collider gobs
public class TriggerAreaEnterSpecificObject : TriggerAreaEnter
{
    // The gob that we are expecting to collide with us or our children
    public GameObject m_specificEnteringObject;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // Compares the collider's own gob, so a child collider of the expected gob or any other
        // entering collider does not fire.
        if (other.gameObject == m_specificEnteringObject) {
            m_triggerBase.Fire(m_triggerData, other.gameObject);
        }
    }
}
