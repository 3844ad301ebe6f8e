/*
 * Times how long a masked object stays inside the box, fires the completion trigger once that time
 * reaches the activation duration, then locks itself for a cooldown. Entering and leaving fire the
 * step-on and step-off triggers. Update adds to the progress while m_bIsInArea is set, and the
 * release behaviour decides whether progress decays, resets or holds after an exit. Enter and exit
 * are ignored until the Cooldown coroutine clears its flag and zeroes the progress. A character
 * death restarts whichever of cooldown and decay still apply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// Enter the area and wait on it until the timer is up (such as a switch step or bomb)
// This also means no objects can be sitting on it, or it will not trigger
[RequireComponent(typeof (BoxCollider))]
[RequireComponent(typeof (TriggerBase))]
public class TriggerAreaEnterAndWait : MonoBehaviour
{
    /// <summary>
    /// How progress is treated on exit: Stop keeps it for the next entry, Decay counts it back down
    /// at the same rate it grew, and Reset zeroes it at once.
    /// </summary>
    public enum ReleaseBhvr
    {
        Stop,
        Decay,
        Reset
    }

    // The layer our trigger objects are on
    public LayerMask m_mask = Settings.LAYERMASK_CHARACTER_ONLY;

    public TriggerData m_triggerDataOnStepOn;
    public TriggerData m_triggerDataOnStepOff;
    public TriggerData m_triggerDataOnComplete;

    public float m_stepOnDurationToActivate = 3.0f;
    public float m_cooldown = 1.0f;

    public ReleaseBhvr m_stopType = ReleaseBhvr.Decay;

    private TriggerBase m_triggerBase;
    private float m_progressTime = 0.0f;
    private float m_cooldownCtr = 0.0f;
    private bool m_bIsInArea = false;
    private bool m_bIsCoolingDown = false;

    /// <summary>
    /// Fraction of the activation time reached, e.g. 1.5 s of 3.0 s gives 0.5; Update clamps
    /// progress so this tops out at 1.
    /// </summary>
    public float ProgressPercentage {
        get { return m_progressTime / m_stepOnDurationToActivate; }
    }

    /// <summary>
    /// Fraction of cooldown left, falling from 1 to 0 while Cooldown runs.
    /// </summary>
    public float CooldownPercentage {
        get { return m_cooldownCtr / m_cooldown; }
    }

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageCharacterDies), OnCharacterDeath);
    }
    
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageCharacterDies), OnCharacterDeath);
    }

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.RegisterTriggerData(m_triggerDataOnStepOn);
        m_triggerBase.RegisterTriggerData(m_triggerDataOnStepOff);
        m_triggerBase.RegisterTriggerData(m_triggerDataOnComplete);
    }

    void OnTriggerEnter(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask) && !m_bIsCoolingDown) {
            // Both handlers skip objects during cooldown, so a completed switch can't start
            // counting again until Cooldown ends.
            m_bIsInArea = true;
            m_triggerBase.Fire(m_triggerDataOnStepOn, gameObject);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Is this object even on the valid layer to trigger us
        if (Utility.isObjectInLayer(other.gameObject, m_mask) && !m_bIsCoolingDown) {
            m_bIsInArea = false;
            m_triggerBase.Fire(m_triggerDataOnStepOff, gameObject);

            // Only entries and exits outside cooldown reach this, so the Cooldown reset of
            // progress is never overridden here.
            switch (m_stopType) {
            case ReleaseBhvr.Decay:
                StartCoroutine(Decay());
                break;
            case ReleaseBhvr.Reset:
                m_progressTime = 0.0f;
                break;
            case ReleaseBhvr.Stop:
                break;
            default:
                break;
            }
        }
    }

    void Update()
    {
        if (m_bIsInArea) {
            m_progressTime += Time.deltaTime;
            // With a 3.0 s duration and 0.02 s frames, the 150th frame clamps progress to 3.0 and
            // fires completion once; clearing m_bIsInArea stops further frames adding time.
            if (m_progressTime >= m_stepOnDurationToActivate) {
                m_progressTime = m_stepOnDurationToActivate;
                m_triggerBase.Fire(m_triggerDataOnComplete, gameObject);
                m_bIsCoolingDown = true;
                m_bIsInArea = false; // End updates
                StartCoroutine(Cooldown());
            }
        }
    }

    IEnumerator Decay()
    {
        // Stops as soon as something re-enters, so Update resumes from the remaining progress
        // instead of both changing it in the same frame.
        while (m_progressTime > 0.0f && !m_bIsInArea) {
            m_progressTime -= Time.deltaTime;
            if (m_progressTime < 0.0f) {
                m_progressTime = 0.0f;                
            }
            yield return 0;
        }
    }

    IEnumerator Cooldown()
    {
        // Progress is zeroed only after the countdown, so ProgressPercentage stays at 1 for the
        // whole cooldown.
        m_cooldownCtr = m_cooldown;
        while (m_cooldownCtr > 0.0f) {
            m_cooldownCtr -= Time.deltaTime;
            if (m_cooldownCtr < 0.0f) {
                m_cooldownCtr = 0.0f;
            }
            yield return 0;
        }
        m_progressTime = 0.0f;
        m_bIsCoolingDown = false;
    }

    void OnCharacterDeath(Message msg)
    {
        // StopAllCoroutines also ends a running Cooldown or Decay, so each is restarted here; a
        // restarted Cooldown counts the full duration again.
        StopAllCoroutines();
        if (m_bIsCoolingDown) {
            StartCoroutine(Cooldown());
        }
        if (m_stopType == ReleaseBhvr.Decay) {
            StartCoroutine(Decay());
        }
    }
}
