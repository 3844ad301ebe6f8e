using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Trigger if an object X on the specified layers is looking into the field of view of
// the Collider box. Must have a Render Camera component ("head")
// Only for objects that have Collider but NO Rigidbody
[RequireComponent(typeof (TriggerBase))]
[RequireComponent(typeof (BoxCollider))]
public class TriggerFocus : MonoBehaviour
{
    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_CHARACTER_ONLY;

    public TriggerData m_triggerData;

    private TriggerBase m_triggerBase;

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);
        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        // Forced on at startup so that enter and exit events come whatever the editor setting is.
        col.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            StartCoroutine(CheckFocus(other.gameObject));
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            // Stops the checks for every object, including others still inside.
            StopAllCoroutines();
        }
    }

    IEnumerator CheckFocus(GameObject gob)
    {
        while (!Utility.isLookingAt(gob, gameObject.transform.position, 1.0f)) {
            yield return 0;
        }

        // Fires once per entry. Staying in focus does not fire again.
        m_triggerBase.Fire(m_triggerData, gob);
    }
}
