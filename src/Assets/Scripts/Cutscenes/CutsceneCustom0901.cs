/*
 * Runs a scripted intro cutscene. An NPC walks up to the character, and a pickup camera animation
 * swaps the character's model for one carrying a bag. The player must then enter and leave shadow
 * echo mode a set number of times before the scene moves on to its end near a pressure plate.
 * Start decides whether the scene runs at all: on a repeat load, or when resuming from a
 * checkpoint past the first, it only applies the bag mesh and destroys the cutscene objects. Play
 * starts two coroutines side by side. One enables skipping once the screen fade has elapsed, and
 * PlayUpdate steps through dialogue, camera and animation triggers fired by name through the
 * attached TriggerBase, while OnShadowEcho counts echoes for it during the tutorial window.
 * Cleanup jumps every object straight to the end state, and it also fires the door trigger, which
 * PlayUpdate itself never fires.
 */
using UnityEngine;
using System.Collections;

public class CutsceneCustom0901 : CutsceneCustomBase
{
    //==========================================================================================
    // PUBLIC VARS.
    //==========================================================================================
    public GameObject m_npc;                            // The NPC character.
    public GameObject m_charCutsceneNoBag;
    public GameObject m_charCutsceneWithBag;
    public GameObject m_slingbagAndDevice;
    /// <summary>
    /// Number of echo cycles (enter, then leave shadow echo mode) that PlayUpdate waits for; with
    /// 3, the hold hint is shown again after the first and second exits only.
    /// </summary>
    public int m_numberOfShadowEchoesToCastBeforeContinue = 3;
    public PressurePlateAnim m_pressurePlateAnim;
    public Animation m_camAnimPickup;
    public BloomAndLensFlares m_bloomEffect;
    public Main m_main;
    public GameObject m_shadowEchoTut;
    /// <summary>
    /// Added to the NPC's position when the walk begins to get its target; with the default, the
    /// NPC walks 1.7 units along +z over 3 seconds.
    /// </summary>
    public Vector3 m_npcTalkPosOffset = new Vector3(0f, 0f, 1.7f);
    /// <summary>
    /// World position the active character is placed at when the scene plays and again in Cleanup.
    /// </summary>
    public Vector3 m_charDialogPos = new Vector3(-14f, 0f, 3f);
    /// <summary>
    /// Seconds into the pickup animation before the no-bag model is hidden, the with-bag model
    /// shown and the loose bag prop hidden.
    /// </summary>
    public float m_timeToHideDevice = 4f;
    //==========================================================================================
    // PRIVATE VARS.
    //==========================================================================================
    private Animation m_npcAnim;
    private CharacterMove m_charMove;
    /// <summary>
    /// Set once the screen fade after Play has elapsed; it gates both skipping in Update and echo
    /// counting in OnShadowEcho.
    /// </summary>
    private bool m_bHasStarted = false;
    /// <summary>
    /// Set when cancel stops the coroutines, so a skip can happen only once.
    /// </summary>
    private bool m_bHasSkipped = false;
    /// <summary>
    /// True only while PlayUpdate waits for the player's echoes; echo messages outside that window
    /// are not counted.
    /// </summary>
    private bool m_bTryingShadowEcho = false;
    /// <summary>
    /// Incremented each time shadow echo mode is left during the tutorial window.
    /// </summary>
    private int m_timesShadowEchoed = 0;
    /// <summary>
    /// Bloom intensity to restore after the pickup animation, which forces bloom to 0.5.
    /// </summary>
    private float m_startBloom;

    private TriggerBase m_triggerBase;
    private CutscenePlayer m_cutscenePlayer;
    private DialoguePanel m_dialogPanel;
    // Clips.
    private TriggerElement m_triggerCamCloseupTalk = new TriggerElement("cam_closeup");
    private TriggerElement m_triggerCamTryEcho = new TriggerElement("cam_try_echo");
    private TriggerElement m_triggerCamOpenDoor = new TriggerElement("cam_open_door");
    private TriggerElement m_triggerCamLastCloseup = new TriggerElement("cam_last_closeup");
    private TriggerElement m_triggerFirstShowHold = new TriggerElement("firstShowHold");
    private TriggerElement m_triggerShowHold = new TriggerElement("showHold");
    private TriggerElement m_triggerShowRelease = new TriggerElement("showRelease");
    private TriggerElement m_triggerLastHideRelease = new TriggerElement("lastHideRelease");
    // Dialog.
    private TriggerElement m_triggerDialog1 = new TriggerElement("showDialogue1");
    private TriggerElement m_triggerDialog2 = new TriggerElement("showDialogue2");
    private TriggerElement m_triggerDialog3 = new TriggerElement("showDialogue3");
    private TriggerElement m_triggerHideDialog = new TriggerElement("hideDialogue");
    private TriggerElement m_triggerOpenDoor = new TriggerElement("openDoor");
    // Cameras.
    private Camera m_camMain;
    private AudioListener m_listener;
    // Text mesh.
    private TextMesh m_textMeshShadowEchoKey;
    /// <summary>
    /// Waits to the end of the first frame before reading level and checkpoint state. If the level
    /// is not on its first load, or play continues from a save at a checkpoint index above 0, the
    /// character only gets the bag mesh and the cutscene props are destroyed, so the intro never
    /// replays. Otherwise it caches components and sets hasFinished to false, because the base
    /// class defaults it to true.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        if (MgrLevel.Instance.IsFirstLoad == false || (MgrCheckpoint.ContinueFromSave == true && MgrCheckpoint.Instance.CurrCheckPointIndex > 0))
        {
            // Runs before the destroys because it reads the mesh from m_charCutsceneWithBag.
            ChangeMainToModelWithBag();
            Destroy(gameObject);
            Destroy(m_npc);
            Destroy(m_charCutsceneNoBag);
            Destroy(m_charCutsceneWithBag);
            Destroy(m_slingbagAndDevice);
            yield break;
        }

        hasFinished = false;
        m_triggerBase = GetComponent<TriggerBase>();
        m_cutscenePlayer = GetComponent<CutscenePlayer>();
        m_dialogPanel = MgrGUI.Instance.GetComponentInChildren<DialoguePanel>();
        m_charMove = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>();
        m_npcAnim = m_npc.animation;
        m_startBloom = m_bloomEffect.bloomIntensity;
    }

    void OnEnable()
    {
        // Subscribed while enabled; OnDisable removes the same handler.
        Messenger.Listen(typeof(MessageShadowEchoMode), OnShadowEcho);
    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageShadowEchoMode), OnShadowEcho);
    }

    void Update()
    {
        // A skip needs all of these: the fade has finished, no earlier skip, the scene is not
        // done, and m_main is disabled. That rules out the echo tutorial window, where PlayUpdate
        // enables m_main and also disables GUI_Cancel. Stopping all coroutines halts PlayUpdate
        // wherever it stands, and hasFinished stays false.
        if (m_bHasStarted == true && m_bHasSkipped == false && hasFinished == false && m_main.enabled == false && MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel))
        {
            StopAllCoroutines();
            m_bHasSkipped = true;
        }
    }

    void OnDestroy()
    {
        // On destruction, stops the pressure plate animation, removes a PressurePlateAudio under
        // the plate's parent if one exists, and destroys the NPC.
        m_pressurePlateAnim.IsPlaying = false;
        PressurePlateAudio pressurePlateAudio = m_pressurePlateAnim.transform.parent.GetComponentInChildren<PressurePlateAudio>();
        if (pressurePlateAudio != null)
            Destroy(pressurePlateAudio.gameObject);

        Destroy(m_npc);
    }

    public override void Play()
    {
        // Start this coroutine first, because it's delayed (bmdf s61).
        StartCoroutine(WaitForStartFadeIn());
        // PlayUpdate does not wait for m_bHasStarted; only skipping and echo counting depend on
        // it.
        StartCoroutine(PlayUpdate());
    }

    /// <summary>
    /// Waits one frame, then for the fade duration read from the GUI's ScreenFadeTransition. With a
    /// 1 s fade, skipping becomes possible about one frame plus 1 s after Play.
    /// </summary>
    IEnumerator WaitForStartFadeIn()
    {
        yield return 0;
        float fadeDuration = MgrGUI.Instance.GetComponentInChildren<ScreenFadeTransition>().m_fadeDuration;
        yield return new WaitForSeconds(fadeDuration);
        m_bHasStarted = true;
    }

    /// <summary>
    /// Main sequence: the NPC walks in, the first dialogue plays, and the pickup camera animation
    /// swaps the models. It continues with the second dialogue, the echo tutorial window, the third
    /// dialogue, and finally the NPC's walk onto the pressure plate. m_main stays disabled
    /// throughout except during the echo window, and hasFinished is set at the very end.
    /// </summary>
    IEnumerator PlayUpdate()
    {
        m_main.enabled = false;

        // Get cameras.
        m_camMain = Camera.main;
        // The listener is searched for under the main camera's parent and may be absent, hence the
        // null checks whenever it is toggled.
        m_listener = m_camMain.transform.parent.GetComponentInChildren<AudioListener>();

        // Use char idle (cs bmdf s12, original 2).
        MgrCharacter.Instance.activeCharacter.gameObject.SetActive(true);
        MgrCharacter.Instance.activeCharacter.transform.position = m_charDialogPos;
        m_charMove.OverrideDirectionToFace(-Vector3.forward);

        // Immobilize char.
        m_charMove.movable = false;
                m_charMove.GetComponent<CharacterAnimation>().SetToIdleAnim();

        yield return new WaitForSeconds(0.5f);

        // Start walk animation.
        m_npcAnim.CrossFade("walking", 0.5f);
        // One hashtable serves every iTween call and is cleared between calls, so keys from one
        // tween do not carry into the next.
        Hashtable tweenParams = new Hashtable();
        tweenParams.Add("looktarget", m_npc.transform.position + Vector3.forward);
        tweenParams.Add("time", 1.2f);
        iTween.LookTo(m_npc, tweenParams);
        tweenParams.Clear();
        tweenParams.Add("position", m_npc.transform.position + m_npcTalkPosOffset);
        tweenParams.Add("time", 3f);
        tweenParams.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_npc, tweenParams);
        // Matches the 3 s MoveTo, so the idle crossfade starts as the NPC arrives.
        yield return new WaitForSeconds(3f);

        // Stop walk animation.
        m_npcAnim.CrossFade("idle_01");
        yield return new WaitForSeconds(1f);

        // Wait till cs is in first message.
        while (m_cutscenePlayer.CurrClipIndex == 0)
            yield return 0;

        // Show first dialogue (cs s64).
        m_triggerBase.Fire(m_triggerDialog1);
        yield return new WaitForSeconds(1f);

        // Wait for dialogue finish before continue.
        while (m_dialogPanel.IsDisplaying == true)
            yield return 0;

        // Disable cameras & audiolistener.
        m_camMain.enabled = false;
        if (m_listener != null)
            m_listener.enabled = false;

        // Disable char (cs bmdf s68).
        MgrCharacter.Instance.activeCharacter.gameObject.SetActive(false);

        // Start pickup anim (cs bmdf s68).
        m_camAnimPickup.gameObject.SetActive(true);
        m_camAnimPickup.GetComponentInChildren<Camera>().enabled = true;
        m_camAnimPickup.Play();

        // Re-read here so the value restored later is the one in effect just before the pickup.
        m_startBloom = m_bloomEffect.bloomIntensity;
        m_bloomEffect.bloomIntensity = 0.5f;

        // Enable render char with pocket item.
        m_charCutsceneNoBag.SetActive(true);
        m_charCutsceneWithBag.SetActive(true);
        m_charCutsceneWithBag.GetComponentInChildren<Renderer>().enabled = false;
        yield return new WaitForSeconds(m_timeToHideDevice);
        m_charCutsceneNoBag.GetComponentInChildren<Renderer>().enabled = false;
        m_charCutsceneWithBag.GetComponentInChildren<Renderer>().enabled = true;
        m_slingbagAndDevice.renderer.enabled = false;

        // Wait till pickup anim is over.
        while (m_camAnimPickup.isPlaying == true)
            yield return 0;

        // Disable that modelpreview char.
        m_charCutsceneNoBag.SetActive(false);
        m_charCutsceneWithBag.SetActive(false);

        // Restore bloom.
        m_bloomEffect.bloomIntensity = m_startBloom;

        // Enable char (cs bmdf s82, orig no 2).
        MgrCharacter.Instance.activeCharacter.gameObject.SetActive(true);
        m_charMove.GetComponent<CharacterAnimation>().SetToIdleAnim();
        // Copies the bag mesh onto the playable character, so it keeps the bag after the preview
        // models are turned off.
        ChangeMainToModelWithBag();

        // Restore cameras.
        m_camAnimPickup.gameObject.SetActive(false);
        m_camMain.enabled = true;
        if (m_listener != null)
            m_listener.enabled = true;

        // Move cam (cs bmdf s74->78). Close-up onto char with bag.
        m_triggerBase.Fire(m_triggerCamCloseupTalk);
        yield return new WaitForSeconds(1f);

        // Show second dialogue (cs s85).
        m_triggerBase.Fire(m_triggerDialog2);
        yield return new WaitForSeconds(1f);

        // Wait for dialogue finish before continue.
        while (m_dialogPanel.IsDisplaying == true)
            yield return 0;

        // Npc anim (cs bmdf s94).
        m_npcAnim.CrossFade("dialogue pointing");
        // CompleteOthers makes the idle clip start only after the pointing clip completes, fading
        // over 1 s.
        m_npcAnim.CrossFadeQueued("idle_01", 1f, QueueMode.CompleteOthers);
        yield return new WaitForSeconds(0.8f);

        // Move cam & char (cs bmdf s95).
        m_triggerBase.Fire(m_triggerCamTryEcho);
        m_charMove.OverrideDirectionToFace(Vector3.forward);
        yield return new WaitForSeconds(1f);

        // Hide dialogue & show hold hint (cs s96).
        m_triggerBase.Fire(m_triggerHideDialog);
        m_triggerBase.Fire(m_triggerFirstShowHold);

        // Opens the echo tutorial window: cancel is disabled so it cannot be skipped, while echo
        // input and m_main are enabled. movable is set true but the CharacterMove component itself
        // is disabled for the wait.
        m_bTryingShadowEcho = true;
        MgrInput.Instance.DisableInput(InputKey.GUI_Cancel);
        MgrInput.Instance.EnableInput(InputKey.Shadow_Echo_Mode);
        m_main.enabled = true;

        // Wait until enough shadow echoes have been cast.
        m_charMove.movable = true;
        m_charMove.enabled = false;
        // Ends once OnShadowEcho has counted enough exits from echo mode; with the default of 3,
        // the third exit releases the loop.
        while (m_timesShadowEchoed < m_numberOfShadowEchoesToCastBeforeContinue)
            yield return 0;

        // Restore move.
        m_charMove.enabled = true;
        m_charMove.movable = false;
        m_main.enabled = false;
        MgrInput.Instance.DisableInput(InputKey.Shadow_Echo_Mode);
        MgrInput.Instance.EnableInput(InputKey.GUI_Cancel);
        m_bTryingShadowEcho = false;
        yield return new WaitForSeconds(0.5f);

        m_triggerBase.Fire(m_triggerLastHideRelease);
        yield return new WaitForSeconds(0.5f);

        // Cam& char move (cs bmdf s132).
        m_triggerBase.Fire(m_triggerCamCloseupTalk);
        m_charMove.OverrideDirectionToFace(-Vector3.forward);

        // Show 4th dialogue (cs s106).
        m_triggerBase.Fire(m_triggerDialog3);
        yield return new WaitForSeconds(1f);

        // Wait for dialogue finish before continue.
        while (m_dialogPanel.IsDisplaying == true)
            yield return 0;

        // Move cam to open door (cs bmdf s133).
        m_triggerBase.Fire(m_triggerCamOpenDoor);

        // Npc anim (cs bmdf s134, orig anim no 16).
        tweenParams.Clear();
        // Turns the NPC toward -x over 0.8 s before the walk to the plate begins.
        tweenParams.Add("looktarget", m_npc.transform.position - Vector3.right);
        tweenParams.Add("time", 0.8f);
        iTween.LookTo(m_npc, tweenParams);
        yield return new WaitForSeconds(0.33f);

        // Hide dialogue (cs s104).
        m_triggerBase.Fire(m_triggerHideDialog);

        // Start walk to plate.
        m_npcAnim.CrossFade("walking", 0.5f);
        tweenParams.Clear();
        tweenParams.Add("looktarget", m_pressurePlateAnim.transform.position);
        tweenParams.Add("time", 1.2f);
        iTween.LookTo(m_npc, tweenParams);
        tweenParams.Clear();
        // The NPC walks straight onto the pressure plate's position over 2 s, matched by the 2 s
        // wait below.
        tweenParams.Add("position", m_pressurePlateAnim.transform.position);
        tweenParams.Add("time", 2f);
        tweenParams.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo(m_npc, tweenParams);
        yield return new WaitForSeconds(2f);

        // Stop walk animation.
        m_npcAnim.rigidbody.MovePosition(m_npcAnim.rigidbody.position);
        m_npcAnim.CrossFade("idle_01", 0.5f);

        // Face player (cs bmdf s153).
        tweenParams.Clear();
        tweenParams.Add("looktarget", m_charMove.transform.position);
        tweenParams.Add("time", 1.2f);
        iTween.LookTo(m_npc, tweenParams);
        yield return new WaitForSeconds(0.5f);

        // Player looks at NPC (cs bmdf s153).
        m_charMove.OverrideDirectionToFace(Vector3.right);
        yield return new WaitForSeconds(1f);

        // Char faces NPC.
        m_charMove.OverrideDirectionToFace(m_npc.transform.position - m_charMove.transform.position);
        yield return new WaitForSeconds(0.5f);

        // Close-up cam on ledge.
        m_triggerBase.Fire(m_triggerCamLastCloseup);
        yield return new WaitForSeconds(1f);

        // Update accepts no skip after this point.
        hasFinished = true;
    }

    /// <summary>
    /// Puts everything directly into the scene's end state. It hides the dialogue and fires the
    /// door and hint triggers, turns off the preview models and pickup camera, and restores the
    /// main camera, listener and bloom. It also starts the plate animation with the plate's parent
    /// collider off, snaps the NPC onto the plate facing the character, resets the character's
    /// position and mesh, and enables echo and cancel input.
    /// </summary>
    public override void Cleanup()
    {
        m_triggerBase.Fire(m_triggerHideDialog);
        m_triggerBase.Fire(m_triggerOpenDoor);
        m_triggerBase.Fire(m_triggerLastHideRelease);

        m_charCutsceneNoBag.SetActive(false);
        m_charCutsceneWithBag.SetActive(false);

        m_camAnimPickup.gameObject.SetActive(false);
        // m_camMain is assigned only in PlayUpdate, so Cleanup expects Play to have run first.
        m_camMain.enabled = true;
        if (m_listener != null)
            m_listener.enabled = true;

        m_slingbagAndDevice.renderer.enabled = false;
        // Holds either the value read in Start or the one re-read just before the pickup.
        m_bloomEffect.bloomIntensity = m_startBloom;

        m_pressurePlateAnim.transform.parent.collider.enabled = false;
        m_pressurePlateAnim.IsPlaying = true;

        // Stops any NPC tween still running, so it cannot move the NPC off the plate after the
        // snap.
        iTween.Stop(m_npc);
        m_npc.transform.position = m_pressurePlateAnim.transform.position;
        m_charMove.OverrideDirectionToFace(m_npc.transform.position - m_charMove.transform.position);
        // The NPC's facing is set directly from the vector pointing to the character.
        m_npc.transform.forward = m_charMove.transform.position - m_npc.transform.position;
        m_npcAnim.CrossFade("idle_01", 0.01f);

        MgrCharacter.Instance.activeCharacter.transform.position = m_charDialogPos;
        m_charMove.OverrideDirectionToFace(-Vector3.forward);
        ChangeMainToModelWithBag();

        MgrInput.Instance.EnableInput(InputKey.Shadow_Echo_Mode);
        MgrInput.Instance.EnableInput(InputKey.GUI_Cancel);
    }

    /// <summary>
    /// Hands control back by enabling m_main and letting the character move.
    /// </summary>
    public override void Finish()
    {
        m_main.enabled = true;
        m_charMove.movable = true;
    }

    /// <summary>
    /// Ignored until the fade has finished. During the tutorial window, entering echo mode shows
    /// the release hint, and leaving it counts one echo. Unless that count reaches the target, the
    /// hold hint is shown again. With a target of 3, exits 1 and 2 show the hold hint, and exit 3
    /// shows nothing and lets PlayUpdate continue.
    /// </summary>
    private void OnShadowEcho(Message m)
    {
        if (m_bHasStarted == false)
            return;

        MessageShadowEchoMode msg = (MessageShadowEchoMode)m;
        if (msg.shadowEchoMode == true)
        {
            if (m_bTryingShadowEcho == true)
                m_triggerBase.Fire(m_triggerShowRelease);
        }
        else if (msg.shadowEchoMode == false && m_bTryingShadowEcho == true)
        {
            ++m_timesShadowEchoed;
            if (m_timesShadowEchoed < m_numberOfShadowEchoesToCastBeforeContinue)
                m_triggerBase.Fire(m_triggerShowHold);
        }
    }

    //============================================================================================================
    /// <summary> 
    /// Change the main character mesh to model with slingbag. 
    /// </summary>
    void ChangeMainToModelWithBag()
    {
        // Remembers whether the bag model was active and activates it if needed, so
        // GetComponentInChildren finds its renderer. It then copies that sharedMesh onto the
        // active character's SkinnedMeshRenderer and restores the earlier active state.
        bool wasActive = m_charCutsceneWithBag.gameObject.activeSelf;

        if (m_charCutsceneWithBag != null && m_charCutsceneWithBag.gameObject.activeSelf == false)
            m_charCutsceneWithBag.SetActive(true);
        MgrCharacter.Instance.activeCharacter.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh = m_charCutsceneWithBag.GetComponentInChildren<SkinnedMeshRenderer>().sharedMesh;

        m_charCutsceneWithBag.SetActive(wasActive);
    }
}
