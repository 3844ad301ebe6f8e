using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Trigger if a trigger object ENTERS and then EXITS an area box. Needs it to enter and exit from opposite sides.
// Like a line bisection - if we pass it end to end
[RequireComponent(typeof (TriggerBase))]
[RequireComponent(typeof (BoxCollider))]
public class TriggerAreaDirectional : MonoBehaviour
{
    /// <summary>
    /// Rays start at this fixed world height, not at the object's height, so the box must span y =
    /// 0.1.
    /// </summary>
    private const float RAYCAST_TEST_HEIGHT = 0.1f;

    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_CHARACTER_ONLY;
    // Whether we detect triggering from the front of the box
    public bool m_triggerFromFront = true;
    // Whether we detect triggering from the back of the box
    public bool m_triggerFromBack = true;

    public TriggerData m_triggerData;

    private TriggerBase m_triggerBase;
    private GameObject m_exitingGob;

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

    void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to be tracked
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            StartCoroutine(TrackingUpdate(other.gameObject));
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Is this object even on the valid layer to be tracked
        if (Utility.isObjectInLayer(other.gameObject, m_mask)) {
            // Only one exiting object is remembered. A second exit before the tracking coroutine
            // runs overwrites the first, and that first coroutine keeps waiting.
            m_exitingGob = other.gameObject;
        }
    }

    // Runs while a valid object is still within the area collider
    IEnumerator TrackingUpdate(GameObject trackedGob)
    {
        // We will be testing to see which way an object moved into and then moved out
        // We will be doing this using a test ray from the object to the front of our trigger area collider
        // If we are moving in the direction of the trigger area collider, we fire the trigger that is associated with this trigger area

        Vector3 gobPos = trackedGob.transform.position;
        gobPos.y = RAYCAST_TEST_HEIGHT;

        // From behind the box only the forward ray hits it, and from in front only the backward
        // ray. Both reach at most 2 units.
        Ray testRayFromBack = new Ray(gobPos, transform.forward);
        Ray testRayFromFront = new Ray(gobPos, -transform.forward);

        bool bDidHitFromBack = false;
        bool bDidHitFromFront = false;

        RaycastHit hitFromBack, hitFromFront;
        if (collider.Raycast(testRayFromBack, out hitFromBack, 2.0f)) {
            bDidHitFromBack = true;
        }
        if (collider.Raycast(testRayFromFront, out hitFromFront,2.0f)) {
            bDidHitFromFront = true;
        }

        // We have our initial condition for when we entered the area
        // Now wait until we exit
        while (m_exitingGob != trackedGob) {
            yield return 0;
        }
        m_exitingGob = null;

        // A disabled entry side cancels the check before the side tests.
        if ((bDidHitFromBack && !m_triggerFromBack) || (bDidHitFromFront && !m_triggerFromFront)) {
            yield break;
        }

        // Neither ray hit: the object came in beside the box or more than 2 units from a face.
        if (!bDidHitFromBack && !bDidHitFromFront) {
            Debug.LogWarning(name + ": Entered too near the sides!");
            yield break;
        }
        if (bDidHitFromBack && bDidHitFromFront) {
            Debug.LogWarning(name + ": Should not happen!!! (Entering)");
            yield break;
        }

        // Retest the new position to see where we are

        gobPos = trackedGob.transform.position;
        gobPos.y = RAYCAST_TEST_HEIGHT;
        testRayFromBack.origin = gobPos;
        testRayFromFront.origin = gobPos;

        bool bDidHitFromBack2 = false;
        bool bDidHitFromFront2 = false;

        RaycastHit hitFromBack2, hitFromFront2;
        if (collider.Raycast(testRayFromBack, out hitFromBack2,2.0f)) {
            bDidHitFromBack2 = true;
        }
        if (collider.Raycast(testRayFromFront, out hitFromFront2,2.0f)) {
            bDidHitFromFront2 = true;
        }

        // Did we slip through the side?
        if (!bDidHitFromBack2 && !bDidHitFromFront2) {
            Debug.LogWarning(name + ": Exited too near the sides!");
            yield break;
        }
        if (bDidHitFromBack2 && bDidHitFromFront2) {
            Debug.LogWarning(name + ": Should not happen!!! (Exiting)");
            yield break;
        }

        // If we began in front of the trigger area then we're passing THROUGH it
        if ((bDidHitFromBack && bDidHitFromFront2) || (bDidHitFromFront && bDidHitFromBack2)) {
            // Fire and Forget
            m_triggerBase.Fire(m_triggerData);
            yield break;
        }
    }

    /// <summary>
    /// Death turns the collider off until one frame after the next level restore message.
    /// </summary>
    void OnDeath(Message m)
    {
        StopAllCoroutines();
        m_exitingGob = null;
        collider.enabled = false;
    }

    void OnLevelRestore(Message m)
    {
        StartCoroutine(WaitOneFrameAndReset());
    }

    IEnumerator WaitOneFrameAndReset()
    {
        // Turned back on a frame after the restore message, not during it.
        yield return 0;
        collider.enabled = true;
    }
}
