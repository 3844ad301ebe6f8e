/*
 * Drives an NPC along a fixed route. It drags a crate along x, throws a switch, then walks off and
 * is destroyed, firing dialogue, camera, audio and checkpoint triggers by string id through the
 * attached TriggerBase. Start holds the whole sequence as one coroutine. It is built from WalkTo,
 * which moves the NPC at the character's default speed with footstep triggers, and DoTurnTowards,
 * which retargets a single shared TurnTowards coroutine. Character death stops every coroutine,
 * and a level restore resets the NPC to its Awake pose and runs Start again. If the checkpoint
 * index is already high enough, Start destroys the NPC and this object instead.
 */
using UnityEngine;
using System.Collections;

/// <Summary>
/// The NPC in Level 2 who teaches how to phase, so that it doesn't look like it's all written. 
/// </Summary>
public class CutsceneEgoTeachesPhasing : MonoBehaviour 
{
    //==========================================================================================
    // PUBLIC VARS.
    //==========================================================================================
    public int m_minCheckpointToDisable = 1;
    public string m_idOnCameraFixed = "onCameraFixed";
    public string m_idOnCameraFollow = "onCameraFollow";
    public string m_idAudioCrateStart = "audioCrateStart";
    public string m_idAudioCrateStop = "audioCrateStop";
    public string m_idAudioCharFootstepWood = "audioCharFootstepWood";
    public string m_idAudioCharFootstepConcrete = "audioCharFootstepConcrete";
    public string m_idUnlockCP1 = "unlockCP1";
    public string m_idResetSwitchLine = "resetSwitchLine";
    public string m_idDialog1 = "showDialogue1";
    public string m_idDialog2 = "showDialogue2";
    public string m_idDialog3 = "showDialogue3";
    public Transform m_npc;
    public Transform m_crate;
    /// <summary>
    /// Destroyed once the switch has been thrown.
    /// </summary>
    public GameObject m_pathingBlocker;
    public SwitchMainBase m_switch;
    //==========================================================================================
    // PRIVATE VARS.
    //==========================================================================================
    private Animation m_animation;
    private SwitchAnimBase m_switchAnim;
    private SwitchInputBase m_switchInput;
    private TriggerBase m_triggerBase;
    private CharacterMove m_charMove;
    /// <summary>
    /// True while TurnTowards runs; DoTurnTowards starts a new turn only when this is false.
    /// </summary>
    private bool m_bIsTurning = false;
    /// <summary>
    /// Target yaw in degrees that TurnTowards re-reads every frame, so a later DoTurnTowards
    /// redirects a turn already running.
    /// </summary>
    private float m_currLookAtAngle = 0f;
    /// <summary>
    /// Footstep trigger id used by WalkTo. It starts as wood and switches to concrete after the
    /// crate is released; WalkTo reads it once when a walk begins.
    /// </summary>
    private string m_idAudioCharFootstep;
    /// <summary>
    /// Captured in Awake and put back by Restore.
    /// </summary>
    private Vector3 m_startPos;
    private Quaternion m_startRotn;
    private DialoguePanel m_dialogPanel;

    //============================================================================================================
    void Awake()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_animation = m_npc.GetComponent<Animation>();
        m_switchAnim = m_switch.GetComponentInChildren<SwitchAnimBase>();
        m_switchInput = m_switch.GetComponentInChildren<SwitchInputBase>();

        m_startPos = m_npc.transform.position;
        m_startRotn = m_npc.transform.rotation;
    }

    //============================================================================================================
    void OnEnable()
    {
        Messenger.Listen(typeof(MessageCharacterDies), OnDeath);
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }

    //============================================================================================================
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageCharacterDies), OnDeath);
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    //============================================================================================================
    IEnumerator Start()
    {
        // Waits one frame before checking the checkpoint index.
        yield return 0;

        if (MgrCheckpoint.Instance.CurrCheckPointIndex >= m_minCheckpointToDisable)
        {
            Destroy(m_npc.gameObject);
            Destroy(gameObject);
            yield break;
        }

        m_charMove = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>();
        // Turns off focus on the crate while the NPC handles it.
        m_crate.GetComponentInChildren<FocusGetter>().SetEnableFocus(false);
        m_dialogPanel = MgrGUI.Instance.GetComponentInChildren<DialoguePanel>();
        m_idAudioCharFootstep = m_idAudioCharFootstepWood;

        CameraMain camMain = Camera.main.transform.parent.GetComponent<CameraMain>();
        yield return new WaitForEndOfFrame();
        // Waits while the main camera reports it is in a menu.
        while (camMain.IsInMenu == true)
            yield return 0;

        // Turn towards crate.
        DoTurnTowards(90f);
        // Walks along x to 0, keeping the current z.
        yield return StartCoroutine(WalkTo(0f, m_npc.position.z));

        // Check if char is not movable and turn back towards end of bridge.
        if (m_charMove.movable == false)
        {
            DoTurnTowards(-90f);
            PlayIdleAnim();
            while (m_charMove.movable == false)
                yield return 0;
        }

        // Dialog 1.
        m_triggerBase.Fire(new TriggerElement(m_idOnCameraFixed));
        m_triggerBase.Fire(new TriggerElement(m_idDialog1));

        // Move to target.
        DoTurnTowards(0f);
        yield return StartCoroutine(WalkTo(m_npc.position.x, -17f));

        // Push crate.
        DoTurnTowards(-90f);
        m_animation.CrossFade("push");
        yield return new WaitForSeconds(0.3f);

        // Start pull crate.
        m_animation.CrossFade("pulling");
        m_triggerBase.Fire(new TriggerElement(m_idAudioCrateStart));

        m_triggerBase.Fire(new TriggerElement(m_idDialog2));

        // Drag crate to target.
        while (m_npc.position.x < 5f)
        {
            m_npc.position += Vector3.right.normalized * m_charMove.m_defaultMoveSpeed * 0.5f * Time.deltaTime;
            m_crate.position = m_npc.position + Vector3.left;
            yield return 0;
        }
        // Each frame step can carry x past 5, so the position is snapped with
        // Utility.GetRoundedGridPos.
        m_npc.position = Utility.GetRoundedGridPos(m_npc.position);

        // Let go.
        m_animation.CrossFade("push");
        m_triggerBase.Fire(new TriggerElement(m_idAudioCrateStop));
        yield return new WaitForSeconds(0.3f);
        m_idAudioCharFootstep = m_idAudioCharFootstepConcrete;
        PlayIdleAnim();

        // Dialog 2.
        yield return new WaitForSeconds(0.3f);
        m_triggerBase.Fire(new TriggerElement(m_idDialog3));
        yield return new WaitForSeconds(1f);

        while (m_dialogPanel.IsDisplaying == true)
            yield return 0;

        // Turn u-turn & do switch.
        DoTurnTowards(180f);
        yield return StartCoroutine(WalkTo(m_npc.position.x, -17.5f));
        m_animation.CrossFade("switch left right");
        // The switch clip is split around m_preAnimDuration: the switch fires after that delay,
        // then the rest of the clip plays out. For example, a 1.5 s clip with a 0.5 s delay fires
        // at 0.5 s and waits 1.0 s more.
        yield return new WaitForSeconds(m_switchAnim.m_preAnimDuration);
        m_switchInput.FireSelf(true);
        yield return new WaitForSeconds(m_animation["switch left right"].length - m_switchAnim.m_preAnimDuration);

        // Lower the bridge.
        if (camMain.TrackingEnabled == false)
            m_triggerBase.Fire(new TriggerElement(m_idOnCameraFollow));

        Destroy(m_pathingBlocker);

        // Turn towards up-right.
        DoTurnTowards(-90f);
        yield return StartCoroutine(WalkTo(m_npc.position.x, -17f));
        DoTurnTowards(90f);
        yield return StartCoroutine(WalkTo(5.5f, m_npc.position.z));
        PlayIdleAnim();

        yield return new WaitForSeconds(2f);
        m_triggerBase.Fire(new TriggerElement(m_idUnlockCP1));

        // Move towards ledge.
        DoTurnTowards(100f);
        yield return StartCoroutine(WalkTo(7f, -17.2f));
        PlayIdleAnim();
        yield return new WaitForSeconds(0.5f);
        DoTurnTowards(135f);
        yield return StartCoroutine(WalkTo(7.5f, -17.5f));
        PlayIdleAnim();

        yield return new WaitForSeconds(0.5f);
        DoTurnTowards(90f);
        yield return StartCoroutine(WalkTo(8f, m_npc.position.z));
        PlayIdleAnim();
        yield return new WaitForSeconds(0.5f);
        yield return StartCoroutine(WalkTo(16f, m_npc.position.z));

        // At the end of the route, the NPC and this object are destroyed.
        Destroy(m_npc.gameObject);
        Destroy(gameObject);
    }

    //============================================================================================================
    void OnDeath(Message m)
    {
        m_triggerBase.Fire(new TriggerElement(m_idAudioCrateStop));
        PlayIdleAnim();
        StopAllCoroutines();
    }

    //============================================================================================================
    void OnLevelRestore(Message m)
    {
        StartCoroutine(Restore());
    }

    //============================================================================================================
    IEnumerator Restore()
    {
        yield return 0;
        if (m_dialogPanel.IsDisplaying == true)
            m_dialogPanel.Hide();

        m_npc.transform.position = m_startPos;
        m_npc.transform.rotation = m_startRotn;
        PlayIdleAnim();
        m_bIsTurning = false;

        m_triggerBase.Fire(new TriggerElement(m_idResetSwitchLine));
        yield return new WaitForSeconds(0.75f);

        yield return StartCoroutine(Start());
    }

    //============================================================================================================
    private void DoTurnTowards(float angle)
    {
        m_currLookAtAngle = angle;
        if (m_bIsTurning == false)
            StartCoroutine(TurnTowards());
    }

    //============================================================================================================
    IEnumerator TurnTowards()
    {
        m_bIsTurning = true;

        Quaternion rotationEnd = Quaternion.AngleAxis(m_currLookAtAngle, Vector3.up);
        while (m_npc.rotation != rotationEnd)
        {
            m_npc.rotation = Quaternion.RotateTowards(m_npc.rotation, rotationEnd, m_charMove.m_turnSpeed * Time.deltaTime);
            yield return 0;
            rotationEnd = Quaternion.AngleAxis(m_currLookAtAngle, Vector3.up);
        }

        m_bIsTurning = false;
    }

    //============================================================================================================
    IEnumerator WalkTo(float x, float z)
    {
        Vector3 targetPos = m_npc.position;
        targetPos.x = x;
        targetPos.z = z;
        // When the target equals the current position, the distance is 0 and the loop is skipped.
        Vector3 direction = (targetPos - m_npc.position).normalized;

        float footstepCtr = 0f;
        TriggerElement triggerPlayFootstep = new TriggerElement(m_idAudioCharFootstep);

        CharacterFootstep charFootstep = m_charMove.GetComponent<CharacterFootstep>();
        m_animation.Play("walking_0" + Random.Range(1, 3).ToString());

        while (Vector3.Distance(m_npc.position, targetPos) > m_charMove.m_defaultMoveSpeed * Time.deltaTime)
        {
            if (footstepCtr <= 0f)
            {
                m_triggerBase.Fire(triggerPlayFootstep);
                footstepCtr = charFootstep.m_durationBetweenSteps + Random.Range(-charFootstep.m_durationVariance, charFootstep.m_durationVariance);
            }

            m_npc.position += direction * m_charMove.m_defaultMoveSpeed * Time.deltaTime;
            yield return 0;
            footstepCtr -= Time.deltaTime;
        }

        m_npc.position = targetPos;
    }

    //============================================================================================================
    void PlayIdleAnim()
    {
        // Picks idle_01 or idle_02 at random.
        m_animation.CrossFade("idle_0" + Random.Range(1, 3).ToString());
    }
}
