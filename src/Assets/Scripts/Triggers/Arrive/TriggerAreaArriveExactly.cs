using UnityEngine;
using System.Collections;

// Triggers the result as soon as an objects arrives at the exact dead center of the collider
// Does not fire if the object passes through (on the way to somewhere else)
// Useful for tracking item placement etc
[RequireComponent(typeof (TriggerBase))]
[RequireComponent(typeof (Collider))]
public class TriggerAreaArriveExactly : MonoBehaviour
{
    // The layer our objects are on
    public LayerMask m_mask = Settings.LAYERMASK_WORLD_ONLY;

    public TriggerData m_triggerData;
    public float m_confirmationDuration = 0.0f;
    public float m_minRange = 0.01f;

    protected TriggerBase m_triggerBase;

    protected virtual void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerData);
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to be tracked
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            // Each entry starts its own coroutine, so repeated entries track the same object in
            // parallel.
            StartCoroutine(OnEnterUpdate(other.gameObject));
        }
    }

    protected IEnumerator OnEnterUpdate(GameObject gob)
    {
        // Wait until the gob gets close to the center
        while (Vector3.Distance(gob.transform.position, collider.bounds.center) > m_minRange) {
            if (!collider.bounds.Intersects(gob.collider.bounds)) {
                yield break;
            }
            yield return new WaitForFixedUpdate();
        }

        // close enough, start timing
        float ctr = 0.0f;
        // Timing runs only while the object stays within m_minRange. With the default 0 duration,
        // it fires after one physics step.
        while (Vector3.Distance(gob.transform.position, collider.bounds.center) <= m_minRange) {
            if (!collider.bounds.Intersects(gob.collider.bounds)) {
                yield break;
            }
            yield return new WaitForFixedUpdate();
            ctr += Time.fixedDeltaTime;
            if (ctr >= m_confirmationDuration) {
                break;
            }
        }

        // moved off the center before the confirmation: wait for it to come back
        if (ctr < m_confirmationDuration) {
            StartCoroutine(OnEnterUpdate(gob));
            yield break;
        }

        // Snaps the object to the exact center before firing.
        gob.transform.position = collider.bounds.center;
        m_triggerBase.Fire(m_triggerData, gob);
    }

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageLevelRestore), OnRestore);
    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageLevelRestore), OnRestore);
    }

    void OnRestore(Message m)
    {
        // Objects already inside are not tracked again until they re-enter.
        StopAllCoroutines();
    }
}
