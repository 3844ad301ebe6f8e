/*
 * Runs a scripted scene as a state machine that Update advances each frame, driven by MgrInput.
 * The states run in order: SEARCHING, JOINING, EGOS_TOWARDS_LIGHT, a wait in NONE while tweens
 * play, MAIN_TOWARDS_LIGHT, FINISH and END. The player walks the main character while the exit
 * indicator slides back. Two companions then close in behind, and all three are tweened to markers
 * near a spotlight, with iTween onComplete callbacks moving the scene on. Named coroutines cycle
 * random walk or idle clips on each character. At the end the characters fade out and a fadeout
 * message gets LoadCredits as its callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class LimboController :
    MonoBehaviour {
    /// <summary>
    /// Trigger element fired on the main character's TriggerBase at each footstep, in every state
    /// that plays footsteps.
    /// </summary>
    public TriggerElement m_triggerFootstep;
    public string m_triggerAchievementId = "senderAchievement";

    public GameObject m_exitIndicator;
    public float m_indicatorMoveSpeed;

    public GameObject m_dust;

    public GameObject m_markerLeftChar;
    public GameObject m_markerRightChar;
    public GameObject m_markerSpotLight;
    public GameObject m_markerMainChar;

    public Renderer m_rendLeftChar;
    public Renderer m_rendRightChar;
    public Renderer m_rendMainChar;
    public Material m_matLeftCharAlpha;
    public Material m_matRightCharAlpha;
    public Material m_matMainCharAlpha;

    public Animation m_charMain;
    public Animation m_charLeft;
    public Animation m_charRight;
    public GameObject m_leftBlocker;
    public GameObject m_righttBlocker;

    public GameObject m_spotLight;
    public Animation m_charDead;
    public Vector3 m_charLeftOffset;
    public Vector3 m_charRightOffset;

    public float m_charMainTimeToSearch;
    public float m_charLeftTimeToOffSet;
    public float m_charRightTimeToOffSet;
    public float m_delayRightReveal;
    public float m_charJoinTime;
    public float m_egosTowardsLightDuration;
    public float m_finaleZPos;
    public float m_timeToFadeAway;

    /// <summary>
    /// Current step of the scene; Update switches on it each frame and ignores NONE, which is set
    /// while tweens and callbacks carry the scene.
    /// </summary>
    private LimboSceneState m_state;
    private CharacterFacing m_charMainFacing;
    public float m_rotateTime;
    public float m_footstepsInterval = 0.3f;

    private float m_footstepsElapsed;
    /// <summary>
    /// Random jitter added to m_footstepsInterval, redrawn in [-0.1, 0.1] after each step; with the
    /// default 0.3 a step fires after 0.2 to 0.4 seconds of movement.
    /// </summary>
    private float m_footstepsRand;
    private float m_crossfadeDuration = 0.2f;
    private float m_charMainSearchElaspedTime;
    private float m_joiningElapsedTime;
    private float m_charLeftElaspedTime;
    private float m_charRightElaspedTime;
    private Vector3 m_charLeftOriPos;
    private Vector3 m_charRightOriPos;
    private Vector3 m_camOriPos;
    /// <summary>
    /// True only while the input direction is exactly forward; only then do the search and join
    /// timers advance and the exit indicator move.
    /// </summary>
    private bool m_bIsMovingUp;
    private bool m_bIsWalking;
    private float m_fadeElapse;
    private Color m_fadeColour;
    /// <summary>
    /// Set once the END fade completes; from then on Update only refreshes input.
    /// </summary>
    private bool m_bIsOver;
    private bool m_bIsLeftHidden;
    private bool m_bIsRightHidden;
    /// <summary>
    /// Sum of the held direction keys for this frame, e.g. Up plus Right gives (1, 0, 1).
    /// </summary>
    private Vector3 newFaceDirection;
    private TriggerBase m_charTrigger;
    private TriggerBase m_selfTrigger;

    private void Start() {
        m_state = LimboSceneState.SEARCHING;
        m_charMainFacing = CharacterFacing.STOP;
        m_charMainSearchElaspedTime =
        m_charLeftElaspedTime =
        m_charRightElaspedTime = 0;
        m_bIsMovingUp = false;
        // The companions' starting positions are the fixed start points of the Lerp used during
        // JOINING.
        m_charLeftOriPos = m_charLeft.transform.position;
        m_charRightOriPos = m_charRight.transform.position;
        // Camera rest position that FakeCamDelay offsets from and FakeCamCatchUp returns to.
        m_camOriPos = Camera.main.transform.position;
        // Tweens that pass no easetype of their own, such as the blocker and marker moves, ease
        // linearly.
        iTween.Defaults.easeType = iTween.EaseType.linear;
        // Speed 0 at time 0 holds the "waking up" clip on its first frame.
        m_charDead["waking up"].time = 0;
        m_charDead["waking up"].speed = 0;
        m_charDead.Play("waking up");
        m_fadeColour = new Color(1, 1, 1, 1);
        m_charTrigger = m_charMain.gameObject.GetComponent<TriggerBase>();
        m_selfTrigger = GetComponent<TriggerBase>();
        newFaceDirection = Vector3.zero;
    }

    // Update is called once per frame
    private void Update() {
        // Input is refreshed before the m_bIsOver check, so it keeps updating after the scene
        // ends.
        MgrInput.Instance.DoUpdate();
        if(m_bIsOver) {
            return;
        }
        switch(m_state) {
            case LimboSceneState.SEARCHING: {
                // The timer only counts time spent moving straight forward, so the scene moves on
                // after that much forward walking, not after that much elapsed time.
                if(m_charMainSearchElaspedTime > m_charMainTimeToSearch) {
                    m_state = LimboSceneState.JOINING;
                    // Slides the left blocker 10 units back over 3 seconds; the right one follows
                    // later in JOINING.
                    iTween.MoveTo(m_leftBlocker, m_leftBlocker.transform.position + Vector3.back * 10,3);
                }
                newFaceDirection = Vector3.zero;
                // A direction counts only when GetInput is true and GetInputDown is false for that
                // key this frame.
                if(MgrInput.Instance.GetInput(InputKey.Up) && !MgrInput.Instance.GetInputDown(InputKey.Up)) {
                    newFaceDirection += Vector3.forward;
                }
                if(MgrInput.Instance.GetInput(InputKey.Down) && !MgrInput.Instance.GetInputDown(InputKey.Down)) {
                    newFaceDirection -= Vector3.forward;
                }
                if(MgrInput.Instance.GetInput(InputKey.Left) && !MgrInput.Instance.GetInputDown(InputKey.Left)) {
                    newFaceDirection -= Vector3.right;
                }
                if(MgrInput.Instance.GetInput(InputKey.Right) && !MgrInput.Instance.GetInputDown(InputKey.Right)) {
                    newFaceDirection += Vector3.right;
                }
                if(newFaceDirection != Vector3.zero) {
                    // Turns the direction into a yaw: (1, 0, 1) gives atan(1) = 45 degrees, and
                    // (1, 0, 0) gives atan(+infinity) = 90 degrees, since float division by zero
                    // yields infinity.
                    float angle = Mathf.Rad2Deg * Mathf.Atan(newFaceDirection.x / newFaceDirection.z);
                    // Atan only covers -90 to 90 degrees, so backward directions add 180: (0, 0,
                    // -1) gives 0 + 180 = 180, and (-1, 0, -1) gives 45 + 180 = 225.
                    if(newFaceDirection.z < 0) {
                        angle += 180;
                    }
                    iTween.RotateUpdate(m_charMain.gameObject, Vector3.up * angle, 1);

                    m_footstepsElapsed += Time.deltaTime;
                    if(m_footstepsElapsed > m_footstepsInterval + m_footstepsRand) {
                        m_charTrigger.Fire(m_triggerFootstep);
                        m_footstepsElapsed = 0;
                        m_footstepsRand = Random.Range(-0.1f, 0.1f);
                    }

                    m_bIsMovingUp = newFaceDirection == Vector3.forward;
                    m_dust.SetActive(true);
                    // Animation and camera changes are made only on the switch between walking and
                    // standing, because restarting them every frame would reset the clip cycle and
                    // the camera tween.
                    if(!m_bIsWalking) {
                        m_bIsWalking = true;
                        MainWalk();
                        LeftWalk();
                        RightWalk();
                        FakeCamDelay(newFaceDirection);
                    }
                }
                else {
                    m_dust.SetActive(false);
                    if(m_bIsWalking) {
                        m_bIsWalking = false;
                        m_bIsMovingUp = false;
                        MainIdle();
                        LeftIdle();
                        RightIdle();
                        FakeCamCatchUp();
                    }
                }
                if(m_bIsMovingUp) {
                    m_charMainSearchElaspedTime += Time.deltaTime;
                    // The indicator moves toward negative z while the character stays in place, so
                    // forward walking is shown by the world moving back.
                    m_exitIndicator.transform.position += Vector3.back * m_indicatorMoveSpeed * Time.deltaTime;
                }
            }
                break;
            case LimboSceneState.JOINING: {
                // Companions are only released toward the light once forward walking has gone past
                // m_charJoinTime; the blockers are then deactivated.
                if(m_joiningElapsedTime > m_charJoinTime) {
                    m_state = LimboSceneState.EGOS_TOWARDS_LIGHT;
                    MainWalk();
                    LeftWalk();
                    RightWalk();
                    FakeCamCatchUp();
                    m_leftBlocker.SetActive(false);
                    m_righttBlocker.SetActive(false);
                }
                // m_bIsRightHidden makes this tween start once, after m_delayRightReveal seconds
                // of forward walking in this state.
                if(!m_bIsRightHidden && m_joiningElapsedTime > m_delayRightReveal) {
                    iTween.MoveTo(m_righttBlocker, m_righttBlocker.transform.position + Vector3.back * 10, 3);
                    m_bIsRightHidden = true;
                }
                newFaceDirection = Vector3.zero;
                if(MgrInput.Instance.GetInput(InputKey.Up) && !MgrInput.Instance.GetInputDown(InputKey.Up)) {
                    newFaceDirection += Vector3.forward;
                }
                if(MgrInput.Instance.GetInput(InputKey.Down) && !MgrInput.Instance.GetInputDown(InputKey.Down)) {
                    newFaceDirection -= Vector3.forward;
                }
                if(MgrInput.Instance.GetInput(InputKey.Left) && !MgrInput.Instance.GetInputDown(InputKey.Left)) {
                    newFaceDirection -= Vector3.right;
                }
                if(MgrInput.Instance.GetInput(InputKey.Right) && !MgrInput.Instance.GetInputDown(InputKey.Right)) {
                    newFaceDirection += Vector3.right;
                }
                if(newFaceDirection != Vector3.zero) {
                    float angle = Mathf.Rad2Deg * Mathf.Atan(newFaceDirection.x / newFaceDirection.z);
                    if(newFaceDirection.z < 0) {
                        angle += 180;
                    }
                    // In this state the companions turn with the main character, so all three face
                    // the same way.
                    iTween.RotateUpdate(m_charMain.gameObject, Vector3.up * angle, 1);
                    iTween.RotateUpdate(m_charLeft.gameObject, Vector3.up * angle, 1);
                    iTween.RotateUpdate(m_charRight.gameObject, Vector3.up * angle, 1);

                    m_footstepsElapsed += Time.deltaTime;
                    if(m_footstepsElapsed > m_footstepsInterval + m_footstepsRand) {
                        m_charTrigger.Fire(m_triggerFootstep);
                        m_footstepsElapsed = 0;
                        m_footstepsRand = Random.Range(-0.1f, 0.1f);
                    }

                    m_bIsMovingUp = newFaceDirection == Vector3.forward;
                    if(!m_bIsWalking) {
                        m_bIsWalking = true;
                        MainWalk();
                        LeftWalk();
                        RightWalk();
                        FakeCamDelay(newFaceDirection);
                    }
                    m_dust.SetActive(true);
                }
                else {
                    m_dust.SetActive(false);
                    if(m_bIsWalking) {
                        m_bIsWalking = false;
                        m_bIsMovingUp = false;
                        MainIdle();
                        LeftIdle();
                        RightIdle();
                        FakeCamCatchUp();
                    }
                }
                if(m_bIsMovingUp) {
                    m_exitIndicator.transform.position += Vector3.back * m_indicatorMoveSpeed * Time.deltaTime;
                    m_charLeftElaspedTime += Time.deltaTime;
                    m_charRightElaspedTime += Time.deltaTime;
                    m_joiningElapsedTime += Time.deltaTime;

                    // Vector3.Lerp clamps t to [0, 1]: with m_charLeftTimeToOffSet = 2 and 1
                    // second elapsed, the companion is halfway from its start to the main
                    // character plus its offset. After that it stays on the offset point, which
                    // follows the main character's current position.
                    m_charLeft.transform.position = Vector3.Lerp(m_charLeftOriPos,
                        m_charMain.transform.position + m_charLeftOffset, m_charLeftElaspedTime / m_charLeftTimeToOffSet);
                    m_charRight.transform.position = Vector3.Lerp(m_charRightOriPos,
                        m_charMain.transform.position + m_charRightOffset, m_charRightElaspedTime / m_charRightTimeToOffSet);

                }
            }
                break;
            case LimboSceneState.EGOS_TOWARDS_LIGHT: {
                // Started by name so OnTowardsLightCompletePhase1 can stop it with
                // StopCoroutine("PlayFootsteps").
                StartCoroutine("PlayFootsteps");
                m_dust.SetActive(true);
                // This case runs for a single frame: setting NONE leaves Update idle until the
                // main character's tween calls OnTowardsLightCompletePhase1.
                m_state = LimboSceneState.NONE;
                iTween.MoveTo(m_spotLight, m_markerSpotLight.transform.position, m_egosTowardsLightDuration);
                iTween.MoveTo(m_charLeft.gameObject, m_markerMainChar.transform.position + m_charLeftOffset, m_egosTowardsLightDuration);
                iTween.MoveTo(m_charRight.gameObject, m_markerMainChar.transform.position + m_charRightOffset, m_egosTowardsLightDuration);
                iTween.FadeTo(m_exitIndicator, 0, m_egosTowardsLightDuration);
                // iTween calls the onComplete method by name on this object, so the string must
                // match the private method below.
                iTween.MoveTo(m_charMain.gameObject, iTween.Hash(
                    "position", m_markerMainChar.transform.position,
                    "time", m_egosTowardsLightDuration,
                    "onComplete", "OnTowardsLightCompletePhase1",
                    "oncompletetarget", gameObject));
            } break;
            case LimboSceneState.MAIN_TOWARDS_LIGHT: {
                // In this state only Up moves the character, and only at its key down; releasing
                // Up while facing up stops it.
                if(MgrInput.Instance.GetInputDown(InputKey.Up)) {
                    if(m_charMainFacing != CharacterFacing.UP) {
                        m_charMainFacing = CharacterFacing.UP;
                        iTween.RotateTo(m_charMain.gameObject, Vector3.zero, m_rotateTime);
                        MainWalk();
                        m_bIsMovingUp = true;
                        m_dust.SetActive(true);
                    }
                } else if (MgrInput.Instance.GetInputUp(InputKey.Up) && m_charMainFacing == CharacterFacing.UP) {
                    m_charMainFacing = CharacterFacing.STOP;
                    MainIdle();
                    m_bIsMovingUp = false;
                    m_dust.SetActive(false);
                }
                if(m_bIsMovingUp) {
                    // Moves one unit per second forward until the z position passes m_finaleZPos.
                    m_charMain.transform.position += Vector3.forward * Time.deltaTime;

                    if(m_charMain.transform.position.z > m_finaleZPos) {
                        m_state = LimboSceneState.FINISH;
                        m_dust.SetActive(false);
                    }
                    m_footstepsElapsed += Time.deltaTime;
                    if(m_footstepsElapsed > m_footstepsInterval + m_footstepsRand) {
                        m_charTrigger.Fire(m_triggerFootstep);
                        m_footstepsElapsed = 0;
                        m_footstepsRand = Random.Range(-0.1f, 0.1f);
                    }
                }
            } break;
            // Runs for one frame: starts the final tweens, swaps in the alpha materials that END
            // fades, and starts the fade-to-white timer.
            case LimboSceneState.FINISH:
                iTween.MoveTo(m_charLeft.gameObject, m_markerSpotLight.transform.position, m_timeToFadeAway);
                iTween.MoveTo(m_charRight.gameObject, m_markerSpotLight.transform.position, m_timeToFadeAway);
                iTween.MoveTo(m_charMain.gameObject, m_markerSpotLight.transform.position, m_timeToFadeAway);
                LeftWalk();
                RightWalk();
                MainWalk();
                m_rendLeftChar.renderer.material = m_matLeftCharAlpha;
                m_rendRightChar.renderer.material = m_matRightCharAlpha;
                m_rendMainChar.renderer.material = m_matMainCharAlpha;
                m_state = LimboSceneState.END;
                new MessageCharacterInLight(null);
                StartCoroutine(WaitThenFadeToWhite());
                break;
            case LimboSceneState.END: {
                // Alpha falls linearly from 1 to 0: with m_timeToFadeAway = 4 and 1 second
                // elapsed, alpha = (4 - 1) / 4 = 0.75.
                m_fadeColour.a = (m_timeToFadeAway - m_fadeElapse)/m_timeToFadeAway;
                m_rendLeftChar.renderer.material.color = m_fadeColour;
                m_rendRightChar.renderer.material.color = m_fadeColour;
                m_rendMainChar.renderer.material.color = m_fadeColour;
                if(m_fadeElapse > m_timeToFadeAway) {
                    MainIdle();
                    m_bIsOver = true;
                }
                // The time is added after the check, so the frame that sees elapsed time past
                // m_timeToFadeAway is the one that ends the scene.
                m_fadeElapse += Time.deltaTime;
            } break;
        }
    }

    /// <summary>
    /// Each walk and idle helper stops the running coroutine of that name before starting a new
    /// one, so a character only ever has one clip cycler. Stopping by name needs the string form of
    /// StartCoroutine.
    /// </summary>
    private void MainWalk() {
        StopCoroutine("MainAnimSet");
        StartCoroutine("MainAnimSet", new string[] { "walking_01", "walking_02", "walking_03" });
    }

    private void MainIdle() {
        StopCoroutine("MainAnimSet");
        StartCoroutine("MainAnimSet", new string[] { "idle_01", "idle_02", "idle_03" });
    }

    private void LeftWalk() {
        StopCoroutine("LeftAnimSet");
        StartCoroutine("LeftAnimSet", new string[] { "walking" });
    }

    private void LeftIdle() {
        StopCoroutine("LeftAnimSet");
        StartCoroutine("LeftAnimSet", new string[] { "idle_01", "idle_02", "idle_03" });
    }

    private void RightWalk() {
        StopCoroutine("RightAnimSet");
        StartCoroutine("RightAnimSet", new string[] { "walking" });
    }

    private void RightIdle() {
        StopCoroutine("RightAnimSet");
        StartCoroutine("RightAnimSet", new string[] { "idle_01", "idle_02", "idle_03" });
    }

    /// <summary>
    /// Moves the camera against the walking direction by a fifth of it over 0.4 seconds: forward
    /// (0, 0, 1) puts the camera 0.2 units behind its rest position.
    /// </summary>
    private void FakeCamDelay(Vector3 dir) {
        iTween.MoveTo(Camera.main.gameObject, 
            iTween.Hash("position", m_camOriPos - dir / 5, "time", 0.4f, "easetype", "easeInOutSine"));
    }

    private void FakeCamCatchUp() {
        iTween.MoveTo(Camera.main.gameObject,
            iTween.Hash("position", m_camOriPos, "time", 0.4f, "easetype", "easeInOutSine"));
    }

    /// <summary>
    /// Crossfades to a random clip from the set, then picks another random clip (which may be the
    /// same one) each time the current clip's length has passed. This repeats for as long as the
    /// Animation component is enabled.
    /// </summary>
    private IEnumerator MainAnimSet(string[] set) {
        string animString = set[Random.Range(0, set.Length)];
        m_charMain.CrossFade(animString, m_crossfadeDuration);
        float curTime = 0f;
        while(m_charMain.enabled) {
            if(curTime > m_charMain[animString].length) {
                animString = set[Random.Range(0, set.Length)];
                m_charMain.CrossFade(animString, m_crossfadeDuration);
                curTime = 0f;
            }
            curTime += Time.deltaTime;
            yield return 0;
        }
    }

    private IEnumerator LeftAnimSet(string[] set) {
        string animString = set[Random.Range(0, set.Length)];
        m_charLeft.CrossFade(animString, m_crossfadeDuration);
        float curTime = 0f;
        while(m_charLeft.enabled) {
            if(curTime > m_charLeft[animString].length) {
                animString = set[Random.Range(0, set.Length)];
                m_charLeft.CrossFade(animString, m_crossfadeDuration);
                curTime = 0f;
            }
            curTime += Time.deltaTime;
            yield return 0;
        }
    }

    private IEnumerator RightAnimSet(string[] set) {
        string animString = set[Random.Range(0, set.Length)];
        m_charRight.CrossFade(animString, m_crossfadeDuration);
        float curTime = 0f;
        while(m_charRight.enabled) {
            if(curTime > m_charRight[animString].length) {
                animString = set[Random.Range(0, set.Length)];
                m_charRight.CrossFade(animString, m_crossfadeDuration);
                curTime = 0f;
            }
            curTime += Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// First iTween callback: the three characters go idle, footsteps and dust stop, and the
    /// companions start toward their markers after a one-second wait.
    /// </summary>
    private void OnTowardsLightCompletePhase1() {
        MainIdle();
        LeftIdle();
        RightIdle();
        StartCoroutine(WaitThenNPCTowardsLight());
        StopCoroutine("PlayFootsteps");
        m_dust.SetActive(false);
    }

    /// <summary>
    /// Second iTween callback, set on the right companion's tween: both companions face the
    /// spotlight and control passes to the player in MAIN_TOWARDS_LIGHT. Any iTween still running
    /// on the main character is stopped first.
    /// </summary>
    private void OnTowardsLightCompletePhase2() {
        iTween.LookTo(m_charLeft.gameObject, m_markerSpotLight.transform.position, m_rotateTime);
        iTween.LookTo(m_charRight.gameObject, m_markerSpotLight.transform.position, m_rotateTime);
        LeftIdle();
        RightIdle();
        // Facing is reset to STOP so the player's first Up press passes the facing check and
        // starts the walk.
        m_state = LimboSceneState.MAIN_TOWARDS_LIGHT;
        m_charMainFacing = CharacterFacing.STOP;
        m_bIsMovingUp = false;
        iTween.Stop(m_charMain.gameObject);
    }

    private IEnumerator WaitThenNPCTowardsLight() {
        yield return new WaitForSeconds(1f);
        LeftWalk();
        RightWalk();
        iTween.MoveTo(m_charLeft.gameObject, iTween.Hash(
            "position", m_markerLeftChar.transform.position,
            "time", m_egosTowardsLightDuration));
        // Only the right companion's tween has the callback; both tweens share the same duration,
        // so they finish together.
        iTween.MoveTo(m_charRight.gameObject, iTween.Hash(
            "position", m_markerRightChar.transform.position,
            "time", m_egosTowardsLightDuration,
            "onComplete", "OnTowardsLightCompletePhase2",
            "oncompletetarget", gameObject));
    }

    /// <summary>
    /// Waits 2 seconds, fires the achievement trigger, waits 2 more, then sends the fadeout message
    /// with LoadCredits as its callback.
    /// </summary>
    private IEnumerator WaitThenFadeToWhite() {
        yield return new WaitForSeconds(2f);
        m_selfTrigger.Fire(new TriggerElement(m_triggerAchievementId));
        yield return new WaitForSeconds(2f);
        new MessageStartFadeout(LoadCredits);
    }

    /// <summary>
    /// Fires footsteps with the same timing as Update while the tweens to the light run, because
    /// Update does nothing in NONE.
    /// </summary>
    private IEnumerator PlayFootsteps() {
        for(;;) {
            m_footstepsElapsed += Time.deltaTime;
            if(m_footstepsElapsed > m_footstepsInterval + m_footstepsRand) {
                m_charTrigger.Fire(m_triggerFootstep);
                m_footstepsElapsed = 0;
                m_footstepsRand = Random.Range(-0.1f, 0.1f);
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Handed to MessageStartFadeout as its callback; it saves a checkpoint, turns loop mode off
    /// and loads the credits level.
    /// </summary>
    private void LoadCredits() {
        MgrSave.SaveCheckPoint(1, 0, string.Empty);
        MgrSave.SetLoopMode(false);
        MgrLevel.Instance.LoadLevel("Screen Credits");
    }
}
