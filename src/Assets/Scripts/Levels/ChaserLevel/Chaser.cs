/*
 * Moves a chasing object along x at a speed that eases towards a target value, and puts the chase
 * back at its start on level restore. Triggers on the same object's TriggerBase start the chase or
 * raise the target to m_maxVelocity. Starting the chase releases the light blocker, stops camera
 * tracking, tweens the camera to its parent's origin, and fades in a white overlay. Start waits
 * until the main camera has left the menu, then records the camera's start position and activates
 * the NPC. The velocities are negative, so the chaser moves towards -x.
 */
using UnityEngine;
using System.Collections;

public class Chaser : MonoBehaviour 
{
    /// <summary>
    /// Negative values move the chaser towards -x, so -2.4 is faster than -2.
    /// </summary>
    public float m_targetVelocity = -2f;
    public float m_maxVelocity = -2.4f;
    /// <summary>
    /// Change in velocity per second, applied each physics step until the target is reached.
    /// </summary>
    public float m_speedupRate = 1f;
    public Rigidbody m_startingLightBlocker;
    public Renderer m_lightOverlay;
    public GameObject m_npc;

    public string m_triggerIdStartChase = "startChase";
    public string m_triggerIdChaseSpeedUp = "chaseSpeedUp";
    public float m_onResumeTimeToWaitBeforeSpawnNpc = 1f;

    private bool m_bIsReady = false;
    private TriggerBase m_triggerBase;
    /// <summary>
    /// Alpha gained per second, so a fade from clear takes about 2 seconds.
    /// </summary>
    private float m_lightFadeInSpeed = 0.5f;

    private CameraMain m_camMain;
    private float m_startVelocity;
    private float m_currVelocity;
    private Vector3 m_startPos;
    private Vector2 m_camStartPos;
    private Vector3 m_lightBlockerStartPos;

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageGameNewStart), OnNewStart);
        Messenger.Listen(typeof(MessageGameRetry), OnRetry);
        Messenger.Listen(typeof(MessageGameResumeLast), OnResumeLast);
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageGameNewStart), OnNewStart);
        Messenger.Remove(typeof(MessageGameRetry), OnRetry);
        Messenger.Remove(typeof(MessageGameResumeLast), OnResumeLast);
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    IEnumerator Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.AddFireCallBack(m_triggerIdStartChase, StartChase);
        m_triggerBase.AddFireCallBack(m_triggerIdChaseSpeedUp, StartSpeedUp);

        // The inspector target is kept as the start speed, so a restore undoes any speed-up.
        m_currVelocity = m_startVelocity = m_targetVelocity;
        m_startPos = transform.position;
        m_lightBlockerStartPos = m_startingLightBlocker.transform.localPosition;
        // The overlay starts fully transparent; FadeInLightOverlay raises its alpha later.
        m_lightOverlay.material.color = Color.clear;


        yield return 0;

        m_camMain = Camera.main.transform.parent.GetComponent<CameraMain>();

        // Polls once per frame, so the camera start position is recorded only after the menu
        // closes.
        while (m_camMain.IsInMenu)
        {
            yield return 0;
        }
        
        m_camStartPos = m_camMain.transform.localPosition;

        // don't activate until after this frame
        m_npc.SetActive(true);
    }

    void FixedUpdate()
    {
        if (m_bIsReady)
        {
            // Example: current -2, target -2.4, rate 1 and a 0.02 s step lower the velocity by
            // 0.02 per step, which reaches the target in about 20 steps (0.4 seconds).
            if (m_currVelocity < m_targetVelocity)
            {
                m_currVelocity += m_speedupRate * Time.fixedDeltaTime;
            }
            else if (m_currVelocity > m_targetVelocity)
            {
                m_currVelocity -= m_speedupRate * Time.fixedDeltaTime;
            }

            // The rigidbody is moved by setting its position directly rather than by setting a
            // velocity.
            Vector3 posToMove = rigidbody.position;
            posToMove.x += m_currVelocity * Time.fixedDeltaTime;
            rigidbody.position = posToMove;
        }
    }

    void OnNewStart(Message m)
    {
    }

    void OnRetry(Message m)
    {
        
    }

    void OnResumeLast(Message m)
    {
        // there's a sec where npc spawns before camMain is in position of last checkpoint. ugly.
        StartCoroutine(WaitBeforeActivateNPC());
    }

    IEnumerator WaitBeforeActivateNPC()
    {
        // Delays the NPC so the camera can reach the last checkpoint position first.
        yield return new WaitForSeconds(m_onResumeTimeToWaitBeforeSpawnNpc);
        m_npc.SetActive(true);
    }

    void OnLevelRestore(Message m)
    {
        // hacky, need it to start moving after blackout
        transform.position = m_startPos;
        // Movement stops until StartChase fires again.
        m_bIsReady = false;
        m_currVelocity = m_targetVelocity = m_startVelocity;
        m_startingLightBlocker.isKinematic = true;
        m_startingLightBlocker.transform.localPosition = m_lightBlockerStartPos;
        // Stopping by name works only because the fade was started by name in StartChase.
        StopCoroutine("FadeInLightOverlay");
        m_lightOverlay.material.color = Color.clear;
        StartCoroutine(WaitForBlackoutAndStart());
    }

    // When second trigger hit
    void StartChase()
    {
        m_bIsReady = true;

        m_startingLightBlocker.isKinematic = false;
        m_camMain.TrackingEnabled = false;

        Hashtable hash = new Hashtable();
        // Tweens the camera to local x and z of 0 at speed 1; y is left unchanged.
        hash.Add("x", 0);
        hash.Add("z", 0);
        hash.Add("speed", 1);
        hash.Add("islocal", true);
        iTween.MoveTo(m_camMain.gameObject, hash);

        StartCoroutine("FadeInLightOverlay");
    }

    IEnumerator WaitForBlackoutAndStart()
    {
        yield return new WaitForSeconds(Settings.RELOAD_BLACKOUT_DURATION);
        
        // After the blackout, the camera snaps back to the local position recorded in Start.
        m_camMain.transform.localPosition = m_camStartPos;
    }

    IEnumerator FadeInLightOverlay()
    {
        Color tempColor = m_lightOverlay.material.color;
        // The colour is forced to white, while alpha continues from its current value.
        tempColor.r = tempColor.g = tempColor.b = 1f;

        // The loop tests the material's alpha, so it ends on the frame that alpha reaches 1 or
        // above.
        while (m_lightOverlay.material.color.a < 1f)
        {
            tempColor.a += m_lightFadeInSpeed * Time.deltaTime;
            m_lightOverlay.material.color = tempColor;

            yield return 0;
        }
    }

    void StartSpeedUp()
    {
        m_targetVelocity = m_maxVelocity;
    }
}
