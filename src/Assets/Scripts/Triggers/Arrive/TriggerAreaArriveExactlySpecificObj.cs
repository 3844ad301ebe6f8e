using UnityEngine;

// Trigger an element if the named specific gob stops exactly in the center of the trigger box
[RequireComponent(typeof (Collider))]
[RequireComponent(typeof (TriggerBase))]
public class TriggerAreaArriveExactlySpecificObj : TriggerAreaArriveExactly
{
    // The gob that will trigger the trigger area
    public GameObject m_specificArrivingObject;

    protected override void Start()
    {
        base.Start();
    }

    protected override void OnTriggerEnter(Collider other)
    {
        // Only the named gob starts the arrival check, and each separate enter starts its own
        // check.
        if (other.gameObject == m_specificArrivingObject) {
            StartCoroutine(OnEnterUpdate(other.gameObject));
        }
    }
}
