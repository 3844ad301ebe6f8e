/*
 * Drives a grabber that picks up a load at one end of a path, carries it along the path, sets it
 * down at the other end, and later brings it back. Trigger action ids registered in Start launch
 * the go and return coroutines. Each coroutine waits for its ready state, then runs descend, grab,
 * ascend, lateral move, obstacle wait, descend, release and ascend in that order. The coroutines
 * share the state, the claw-open flag and m_bHasReached, which IsAtOutput reads. SetToReady and
 * SetToNotReady switch between loaded and unloaded states, and Reset and the Restore methods snap
 * everything back to rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GrabberMain : MonoBehaviour {
	public float m_durationGo = 5.0f;
	public float m_durationReturn = 3.0f;
	public iTween.EaseType m_easingGo = iTween.EaseType.linear;
	public iTween.EaseType m_easingReturn = iTween.EaseType.linear;
	public float m_durationAscend = 0.5f;
	public float m_durationDescend = 0.5f;
	public float m_durationClawClose = 0.2f;
	public float m_durationClawOpen = 0.2f;
	/// <summary>
	/// Y angle the claw parent turns back to on each full ascent and on Reset; it is 0 unless set
	/// in the inspector.
	/// </summary>
	public float m_angleClawPoleStart;
	/// <summary>
	/// Y angle the claw parent turns to only on a pickup descent, when Descend is called with
	/// bRotate true.
	/// </summary>
	public float m_angleClawPoleDown = 135f;
	public float m_angleClawOpen = 45f;
	/// <summary>
	/// Claw heights are local Y positions of m_clawParent: Up at rest, Carrying during the lateral
	/// move, Down at the input end and DownEndPoint at the output end.
	/// </summary>
	public float m_heightClawUp = 4f;
	public float m_heightClawDown = 2f;
	public float m_heightClawCarrying = 4f;
	public float m_heightClawDownEndPoint = 2f;
	public iTween.EaseType m_easingClawOpen = iTween.EaseType.easeOutQuad;
	public iTween.EaseType m_easingClawClose;
	public iTween.EaseType m_easingAscend;
	public iTween.EaseType m_easingDescend;
	public iTween.EaseType m_easingClawRotate = iTween.EaseType.linear;
	/// <summary>
	/// Pole lengths are local Z scales of m_pole: Retracted at rest, Carrying during the lateral
	/// move, Extended at the input end and ExtendedEndPoint at the output end.
	/// </summary>
	public float m_scalePoleRetracted = 5f;
	public float m_scalePoleExtended = 25f;
	public float m_scalePoleCarrying = 5f;
	public float m_scalePoleExtendedEndPoint = 25f;
	public IndicatorPanel m_indicatorPanel;
	/// <summary>
	/// Every slot must be assigned, since TweenClaws reads the rotation of each entry.
	/// </summary>
	public GameObject[] m_claw = new GameObject[4];
	public GameObject m_clawParent;
	public GrabberCarrier m_carrier;
	public GameObject m_pole;
	public iTweenPath m_pathGo;
	public iTweenPath m_pathReturn;
	public ObstacleDetector m_obstacleDetector;
	public SwitchMainOnePressTwoState m_switchMain;
	public GameObject m_audio;
	/// <summary>
	/// TweenClaws compares this with the requested pose, so it must match the real pose; it is
	/// updated only after each claw tween's wait ends.
	/// </summary>
	private bool m_bIsClawOpen;
	/// <summary>
	/// Set false when a trip begins and true once the lateral move and any obstacle wait are over;
	/// IsAtOutput uses it to tell which end the grabber is at mid-trip.
	/// </summary>
	private bool m_bHasReached = true;
	private TriggerBase m_triggerBase;
	private TriggerBase m_triggerBaseAudio;
	/// <summary>
	/// Starts at Input_Unloaded, the enum's first value.
	/// </summary>
	private GrabberMain.State m_state;
	public string m_audioIdAscend = "audioAscend";
	public string m_audioIdDescend = "audioDescend";
	public string m_audioIdGrab = "audioGrab";
	public string m_audioIdRelease = "audioRelease";
	public string m_audioIdMove = "audioMove";
	public string m_audioIdStop = "audioStop";
	public string m_audioIdDropHit = "audioDropHit";
	public string m_actionIdGrabAndGo = "grabAndGo";
	public string m_actionIdGrabAndReturn = "grabAndReturn";
	public string m_actionIdLockedTry = "lockedTry";
	private SwitchCooldownBar m_switchCooldownBar;

	/// <summary>
	/// The switch starts locked with an empty cooldown bar, in line with the unloaded start state.
	/// </summary>
	private void Start () {
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack (m_actionIdGrabAndGo, BeginGoSequence);
		m_triggerBase.AddFireCallBack (m_actionIdGrabAndReturn, BeginReturnSequenceLoaded);
		m_triggerBase.AddFireCallBack (m_actionIdLockedTry, BeginLockedTry);
		m_triggerBaseAudio = m_audio.GetComponent<TriggerBase> ();
		m_switchMain.m_bLocked = true;
		m_switchCooldownBar = m_switchMain.GetComponentInChildren<SwitchCooldownBar> ();
		m_switchCooldownBar.SetToPercentage (0f);
	}

	public bool IsAtOutput
	{
		get {
			// During a trip the grabber counts as being at the start end until m_bHasReached turns
			// true. For example, while grabbing at the output end on a return trip the state is
			// ToInput with m_bHasReached false, so this returns true.
			return m_state == State.Output_Loaded ||
				m_state == State.Output_Unloaded ||
				(m_state == State.ToOutput && m_bHasReached) ||
				(m_state == State.ToInput && !m_bHasReached);
		}
	}

	public void SetToReady()
	{
		// Only an unloaded state can become ready; in any other state, including mid-trip, the
		// call does nothing.
		if (m_state == State.Input_Unloaded || m_state == State.Output_Unloaded) {
			if (m_state == State.Input_Unloaded) {
				m_state = State.Input_Loaded;
			} else if (m_state == State.Output_Unloaded) {
				m_state = State.Output_Loaded;
			}
			m_indicatorPanel.StartTweenToReady ();
			m_indicatorPanel.StartReadyBlink ();
			m_switchMain.m_bLocked = false;
			// The bar runs for the same time as the panel's fade.
			m_switchCooldownBar.StartCooldown (m_indicatorPanel.m_fadeDuration, true);
		}
	}

	public void SetToNotReady()
	{
		// Mirror of SetToReady: only a loaded state drops back to unloaded, and the switch is
		// locked again.
		if (m_state == State.Input_Loaded || m_state == State.Output_Loaded) {
			if (m_state == State.Input_Loaded) {
				m_state = State.Input_Unloaded;
			} else if (m_state == State.Output_Loaded) {
				m_state = State.Output_Unloaded;
			}
			m_indicatorPanel.StartTweenToNotReady ();
			m_switchCooldownBar.StartCooldown (m_indicatorPanel.m_fadeDuration, false);
			m_switchMain.m_bLocked = true;
		}
	}

	/// <summary>
	/// Stops every sequence and tween on this object and returns the pole, claws and indicator to
	/// rest. It leaves m_state alone, so callers set it first, as the Restore methods do.
	/// </summary>
	public void Reset()
	{
		m_switchMain.m_bLocked = true;
		m_switchCooldownBar.SetToPercentage (0f);

		m_bIsClawOpen = false;
		m_bHasReached = true;

		// Coroutines stop before the carrier is cleared, so a half-run sequence cannot act on the
		// carrier afterwards.
		StopAllCoroutines ();
		iTween.Stop (gameObject, true);

		// A held load is unparented, made interactive again and forgotten, and the carrier is
		// marked free.
		if (m_carrier.IsCarryingObject) {
			m_carrier.ResetParent ();
			m_carrier.SetEnableInteractionOnCarriedObject (true);
			m_carrier.ClearCarriedObject ();
			m_carrier.SetOccupied (false);
		}

		m_pole.transform.localScale = new Vector3(1f, 1f, m_scalePoleRetracted);
		m_clawParent.transform.localPosition = new Vector3 (0f, m_heightClawUp, 0f);
		m_clawParent.transform.localRotation = Quaternion.Euler(new Vector3(0f, m_angleClawPoleStart, 0f));

		m_indicatorPanel.SetToNotReadyStateImmediate ();
		// The detector goes back to trigger mode, as it is between trips.
		m_obstacleDetector.collider.isTrigger = true;
		FireBhvrAudio (m_audioIdStop);
	}

	public void RestoreToAtInputState()
	{
		m_state = State.Input_Unloaded;
		Reset ();
		// Set after Reset, which has already stopped any path tween that could move the grabber
		// again.
		transform.position = m_pathGo.nodes [0];
	}

	public void RestoreToAtOutputState()
	{
		m_state = State.Output_Unloaded;
		Reset ();
		transform.position = m_pathReturn.nodes [0];
	}

	private void BeginGoSequence()
	{
		StartCoroutine (GoSequence ());
	}
	
	private void BeginReturnSequenceLoaded()
	{
		StartCoroutine (ReturnSequenceLoaded ());
	}

	/// <summary>
	/// A press on the locked switch shows fail feedback only while unloaded at either end; presses
	/// mid-trip or while ready are ignored.
	/// </summary>
	private void BeginLockedTry()
	{
		if (m_state == State.Input_Unloaded || m_state == State.Output_Unloaded) {
			StartCoroutine (m_switchCooldownBar.AnimateFailPartialFill());
			m_indicatorPanel.StartLockedBlink ();
		}
	}
	
	private IEnumerator GoSequence()
	{
		// If the action fires early, this polls each frame and logs a warning each time until
		// SetToReady moves the state to Input_Loaded.
		while (m_state != State.Input_Loaded) {
			Debug.LogWarning("[GrabberMain] Waiting for state to go to Input_Loaded. Now at " + m_state);
			yield return 0;
		}
		// From here IsAtOutput returns false until the move and obstacle wait finish.
		m_bHasReached = false;
		m_state = State.ToOutput;
		// The carrier is marked busy and the load made non-interactive for the whole trip; both
		// are undone at the end.
		m_carrier.SetOccupied (true);
		m_carrier.SetEnableInteractionOnCarriedObject (false);
		
		//ANIM DESCEND
		yield return StartCoroutine (Descend (true, true, m_scalePoleExtended, m_heightClawDown));
		// The pickup descent has opened the claws and turned them to m_angleClawPoleDown. Each
		// step is followed by a fixed half-second pause.
		yield return new WaitForSeconds (0.5f);

		//PARENT CARRIED
		m_carrier.ParentToSelf ();

		//CLAW CLOSE
		yield return StartCoroutine (ClawClose());
		FireBhvrAudio (m_audioIdGrab);
		yield return new WaitForSeconds (0.5f);

		//ANIM ASCEND
		yield return StartCoroutine (Ascend (false, false, m_scalePoleCarrying, m_heightClawCarrying));
		// The ascent kept the claws closed and their angle unchanged, and left the pole at
		// carrying length.
		yield return new WaitForSeconds (0.5f);
		
		//DO COMPLEX LATERAL MOVEMENT
		iTween.MoveTo (gameObject, iTween.Hash ("path", m_pathGo.nodes.ToArray(), "time", m_durationGo, "easetype", m_easingGo, "movetopath", false));
		FireBhvrAudio (m_audioIdMove);
		// Arrival is timed by waiting the tween's own duration rather than detected.
		yield return new WaitForSeconds (m_durationGo);
		FireBhvrAudio (m_audioIdStop);

		//IF DESTINATION HAS OBSTACLES INSIDE ITS COLLIDER, STOP AND WAIT UNTIL THEY EXIT
		if (m_obstacleDetector.HasObstaclesInCollider) {
			m_indicatorPanel.StartTweenToNotReady();
			m_indicatorPanel.StartLockedBlinkContinuous();
			
			while (m_obstacleDetector.HasObstaclesInCollider) {
				m_switchMain.SetCooldownPause (true);
				yield return 0;
			}
			
			m_indicatorPanel.StopLockedBlinkContinuous();
			yield return 0;
			m_indicatorPanel.StartTweenToReady();
			m_switchMain.SetCooldownPause (false);
		}

		// The detector turns solid only after arrival with the area clear, and stays solid until
		// the load is released and the claw is back up.
		m_obstacleDetector.collider.isTrigger = false;
		m_bHasReached = true;
		
		//STARTS TO RELEASE HERE
		//ANIM DESCEND
		yield return StartCoroutine (Descend (false, false, m_scalePoleExtendedEndPoint, m_heightClawDownEndPoint));
		// This descent keeps the claws closed, so TweenClaws does nothing and Descend plays the
		// drop-hit sound.
		yield return new WaitForSeconds (0.5f);

		//PARENT FREE
		m_carrier.ResetParent ();

		//CLAW OPEN
		yield return StartCoroutine (ClawOpen());
		FireBhvrAudio (m_audioIdRelease);
		yield return new WaitForSeconds (0.5f);

		//ANIM ASCEND
		yield return StartCoroutine (Ascend (false, true, m_scalePoleRetracted, m_heightClawUp));
		// The last ascent closes the empty claws and turns them back to m_angleClawPoleStart.
		yield return new WaitForSeconds (0.5f);

		m_obstacleDetector.collider.isTrigger = true;
		// Trigger mode is restored, and one physics step passes before the load becomes
		// interactive again.
		yield return new WaitForFixedUpdate();
		m_carrier.SetEnableInteractionOnCarriedObject (true);
		m_carrier.SetOccupied (false);
		// Ending in Output_Loaded lets the return action start without another SetToReady call.
		m_state = State.Output_Loaded;
	}
	
	private IEnumerator ReturnSequenceLoaded()
	{
		// Same polling as GoSequence, waiting for Output_Loaded.
		while (m_state != State.Output_Loaded) {
			Debug.LogWarning("[GrabberMain] Waiting for state to go to Output_Loaded. Now at " +m_state);
			yield return 0;
		}
		m_bHasReached = false;
		m_state = State.ToInput;
		m_carrier.SetOccupied (true);
		m_carrier.SetEnableInteractionOnCarriedObject (false);

		//ANIM DESCEND
		yield return StartCoroutine (Descend (true, true, m_scalePoleExtendedEndPoint, m_heightClawDownEndPoint));
		// The return trip swaps the pairs: it picks up with the EndPoint height and scale and
		// releases with the plain ones.
		yield return new WaitForSeconds (0.5f);

		//PARENT CARRIED
		m_carrier.ParentToSelf ();

		//CLAW CLOSE
		yield return StartCoroutine (ClawClose());
		FireBhvrAudio (m_audioIdGrab);
		yield return new WaitForSeconds (0.5f);

		//ANIM ASCEND
		yield return StartCoroutine (Ascend (false, false, m_scalePoleCarrying, m_heightClawCarrying));
		yield return new WaitForSeconds (0.5f);

		//DO COMPLEX LATERAL MOVEMENT
		iTween.MoveTo (gameObject, iTween.Hash ("path", m_pathReturn.nodes.ToArray(), "time", m_durationReturn, "easetype", m_easingReturn, "movetopath", false));
		FireBhvrAudio (m_audioIdMove);
		yield return new WaitForSeconds (m_durationReturn);
		FireBhvrAudio (m_audioIdStop);

		//IF DESTINATION HAS OBSTACLES INSIDE ITS COLLIDER, STOP AND WAIT UNTIL THEY EXIT
		if (m_obstacleDetector.HasObstaclesInCollider) {
			m_indicatorPanel.StartTweenToNotReady();
			m_indicatorPanel.StartLockedBlinkContinuous();

			while (m_obstacleDetector.HasObstaclesInCollider) {
				m_switchMain.SetCooldownPause (true);
				yield return 0;
			}
			
			m_indicatorPanel.StopLockedBlinkContinuous();
			yield return 0;
			m_indicatorPanel.StartTweenToReady();
			m_switchMain.SetCooldownPause (false);
		}
		
		m_obstacleDetector.collider.isTrigger = false;
		m_bHasReached = true;

		//STARTS TO RELEASE HERE
		//ANIM DESCEND
		yield return StartCoroutine (Descend (false, false, m_scalePoleExtended, m_heightClawDown));
		yield return new WaitForSeconds (0.5f);

		//CLAW OPEN
		m_carrier.ResetParent ();
		yield return StartCoroutine (ClawOpen());
		FireBhvrAudio (m_audioIdRelease);
		yield return new WaitForSeconds (0.5f);

		//ANIM ASCEND
		yield return StartCoroutine (Ascend (false, true, m_scalePoleRetracted, m_heightClawUp));
		yield return new WaitForSeconds (0.5f);

		m_obstacleDetector.collider.isTrigger = true;
		yield return new WaitForFixedUpdate();
		m_carrier.SetEnableInteractionOnCarriedObject (true);
		m_carrier.SetOccupied (false);
		// Ends ready at the input end, so a go action can start straight away.
		m_state = State.Input_Loaded;
	}

	/// <summary>
	/// Starts the pole, height and optional rotation tweens together with one duration, then waits
	/// that long before recording the claw pose. Drop-hit plays only when the claws end closed,
	/// which is the case when a held load is set down.
	/// </summary>
	private IEnumerator Descend(bool bClawToOpen, bool bRotate, float scalePoleExtended, float heightClawDown)
	{
		//ANIM DESCEND
		iTween.ScaleTo (m_pole, iTween.Hash ("scale", new Vector3 (1f, 1f, scalePoleExtended), "time", m_durationDescend, "easetype", m_easingDescend));

		iTween.MoveTo (m_clawParent, iTween.Hash ("position", new Vector3 (0f, heightClawDown, 0f), "time", m_durationDescend, "easetype", m_easingDescend, "islocal", true));

		if (bRotate) {
			iTween.RotateTo (m_clawParent, iTween.Hash ("rotation", new Vector3 (0f, m_angleClawPoleDown, 0f), "time", m_durationDescend, "easetype", m_easingDescend, "islocal", true));
		}
		FireBhvrAudio (m_audioIdDescend);

		TweenClaws (bClawToOpen, m_durationDescend);
		yield return new WaitForSeconds (m_durationDescend);
		m_bIsClawOpen = bClawToOpen;
		if (!m_bIsClawOpen) {
			FireBhvrAudio (m_audioIdDropHit);
		}
	}
	
	/// <summary>
	/// Same shape as Descend, but with the ascent duration and easing; when asked, rotation returns
	/// to m_angleClawPoleStart.
	/// </summary>
	private IEnumerator Ascend(bool bClawToOpen, bool bRotate, float scalePoleRetracted, float heightClawUp)
	{
		//ANIM ASCEND
		iTween.ScaleTo (m_pole, iTween.Hash ("scale", new Vector3 (1f, 1f, scalePoleRetracted), "time", m_durationAscend, "easetype", m_easingAscend));

		iTween.MoveTo (m_clawParent, iTween.Hash ("position", new Vector3 (0f, heightClawUp, 0f), "time", m_durationAscend, "easetype", m_easingAscend, "islocal", true));

		if (bRotate) {
			iTween.RotateTo (m_clawParent, iTween.Hash ("rotation", new Vector3 (0f, m_angleClawPoleStart, 0f), "time", m_durationAscend, "easetype", m_easingAscend, "islocal", true));
		}
		FireBhvrAudio (m_audioIdAscend);

		TweenClaws (bClawToOpen, m_durationAscend);
		yield return new WaitForSeconds (m_durationAscend);
		m_bIsClawOpen = bClawToOpen;
	}

	private IEnumerator ClawClose()
	{
		TweenClaws (false, m_durationClawClose);
		yield return new WaitForSeconds (m_durationClawClose);
		m_bIsClawOpen = false;
	}

	private IEnumerator ClawOpen()
	{
		TweenClaws (true, m_durationClawOpen);
		yield return new WaitForSeconds (m_durationClawOpen);
		m_bIsClawOpen = true;
	}

	/// <summary>
	/// Only a change of pose is tweened, so asking for the current pose does nothing. Each claw
	/// keeps its own Y angle and shifts it by m_angleClawOpen, while X and Z are set outright. With
	/// Y at 10 and the default 45, opening targets (-50, 55, -45) and closing goes back to (-90,
	/// 10, 0).
	/// </summary>
	private void TweenClaws(bool bClawToOpen, float duration)
	{
		//FROM CLOSE TO OPEN
		if (m_bIsClawOpen == false && bClawToOpen == true) {
			for (int i = 0; i < m_claw.Length; i++) {
				Vector3 clawTarget = m_claw[i].transform.localRotation.eulerAngles;
				clawTarget.x = -50f;
				clawTarget.y += m_angleClawOpen;
				clawTarget.z = -45f;
				iTween.RotateTo (m_claw[i], iTween.Hash ("rotation", clawTarget, "time", duration, "easetype", m_easingClawOpen, "islocal", true));
			}
		}
		
		//FROM OPEN TO CLOSE
		else if (m_bIsClawOpen == true && bClawToOpen == false) {
			for (int i = 0; i < m_claw.Length; i++) {
				Vector3 clawTarget = m_claw[i].transform.localRotation.eulerAngles;
				clawTarget.x = -90f;
				clawTarget.y -= m_angleClawOpen;
				clawTarget.z = 0f;
				iTween.RotateTo (m_claw[i], iTween.Hash ("rotation", clawTarget, "time", duration, "easetype", m_easingClawClose, "islocal", true));
			}
		}
	}

	/// <summary>
	/// Builds a new TriggerElement on each call and fires it on the audio object's TriggerBase.
	/// </summary>
	private void FireBhvrAudio(string id)
	{
		m_triggerBaseAudio.Fire (new TriggerElement (id));
	}

	/// <summary>
	/// The Loaded states are the ready states that allow a trip; the To states last for a whole
	/// trip.
	/// </summary>
	public enum State
	{
		Input_Unloaded, Output_Unloaded, Input_Loaded, Output_Loaded, ToInput, ToOutput
	}
}
