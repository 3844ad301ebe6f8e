/*
 * Lets a focused character grab this object with the Interact key and move it, through a state
 * machine whose actual moves come from subclasses. Gaining focus starts FocusUpdate, which polls
 * input each frame: pressing Interact locks the character onto the nearest interaction point,
 * holding it passes direction keys to DetermineStateFromDirection and Move, and releasing it runs
 * WaitBeforeStop, which lets a running push or pull finish before going Idle. m_state and
 * m_bWaitForStopLock are shared by these coroutines, and level-end, death and restore messages
 * stop a move and disable control.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public abstract class PushableBase : MonoBehaviour
{
	public FocusGetter m_focusGetter;
	/// <summary>
	/// Cleared by CancelAll and set again only by Reset; while false, pressing or holding Interact
	/// is ignored, though releasing it still stops.
	/// </summary>
	protected bool m_bControlEnabled = true;
	
	public enum State
	{
		Idle,
		LockingOn,
		Ready,
		Pushing,
		Pulling,
		PushStuck,
		PullStuck
	};
	protected State m_state;
	public State CurrState
	{
		get { return m_state; }
	}

	protected Vector3 m_forward;
	/// <summary>
	/// True while WaitBeforeStop waits for a move to end; it blocks new lock-ons and direction
	/// input and keeps a second WaitBeforeStop from running its body.
	/// </summary>
	protected bool m_bWaitForStopLock = false;

	protected Vector3 m_currGrid;
	protected Vector3 m_targetGrid;

	protected TriggerBase m_triggerBase;

	void OnEnable()
	{
		Reset();
		Messenger.Listen(typeof(MessageLevelEnd), CancelAll);
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Listen(typeof(MessageCharacterDies), CancelAll);
	}

	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelEnd), CancelAll);
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Remove(typeof(MessageCharacterDies), CancelAll);
		Reset();
	}

	protected virtual void Start()
	{
		m_state = State.Idle;
		m_triggerBase = GetComponent<TriggerBase>();

		m_focusGetter.AddCallbackOnGetFocus(OnGetFocus);
		m_focusGetter.AddCallbackOnLoseFocus(OnLoseFocus);
	}

	protected virtual void OnGetFocus(CharacterFocus charFocus)
	{
		StartCoroutine(FocusUpdate(charFocus));
	}

	protected virtual void OnLoseFocus(CharacterFocus charFocus)
	{
		// Stop interaction and reset object
		StopAllCoroutines();
		Reset();

		// If current focus holder is this object's FocusGetter
		// that means player is releasing his grip on the object
		// then stop pushing by enforcing wait-before-stop
		if (charFocus.GetCurrentFocus() == m_focusGetter)
			StartCoroutine(WaitBeforeStop(charFocus));
	}

	protected virtual void Reset()
	{
		m_state = State.Idle;
		m_bWaitForStopLock = false;
		ResetDetectorPosition();
		
		m_bControlEnabled = true;
	}

	/// <summary>
	/// Runs until StopAllCoroutines ends it. Because of the else-if, the press frame only starts
	/// the lock-on and direction keys are read from later frames, while the release check runs even
	/// when control is disabled.
	/// </summary>
	IEnumerator FocusUpdate(CharacterFocus charFocus)
	{
		while (true)
		{
			if (m_focusGetter.HasFocus())
			{
				if (m_bControlEnabled && MgrInput.Instance.GetInputDown(InputKey.Interact))
				{
					GetReadyToPush(charFocus);
				}
				else if (m_bControlEnabled && MgrInput.Instance.GetInput(InputKey.Interact))
                {
					CheckInput(charFocus);
				}

				if (MgrInput.Instance.GetInputUp(InputKey.Interact))
				{
					StopPushing(charFocus);
				}
			}
			yield return 0;
		}
	}

	void GetReadyToPush(CharacterFocus charFocus)
	{
		if (charFocus == null || m_state != State.Idle || m_bWaitForStopLock)
			return;

		CharacterMove charMove = charFocus.GetComponent<CharacterMove>();

		// Ignore if deactivating
		iTween itween = GetComponent<iTween>();
		if (itween != null)
			return;

		// Setup grid and forward
		m_targetGrid = m_currGrid = Utility.GetRoundedGridPos(transform.position);
		Vector3 interactionPoint = m_focusGetter.ClosestInteractionPoint();
		// Forward points from the interaction point to the object, snapped to whole units on x and
		// z with y flattened: a difference of (-0.1, 0, 0.8) rounds to (0, 0, 1).
		m_forward = transform.position - interactionPoint;
		m_forward.x = Mathf.RoundToInt(m_forward.x);
		m_forward.y = 0;
		m_forward.z = Mathf.RoundToInt(m_forward.z);
		m_forward.Normalize();

		StartCoroutine(LockOn(charMove, interactionPoint));
	}
	
	protected virtual IEnumerator LockOn(CharacterMove charMove, Vector3 targetPos)
	{
		// Player is about to interact
		m_state = State.LockingOn;

		charMove.GetComponent<CharacterAnimation>().AnimatePushable(this);
		yield return StartCoroutine(charMove.LockOn(targetPos, m_focusGetter.FocusPoint, true, false));

		// If the lock-on timed out or Interact was released meanwhile, the character gets movement
		// back and the object returns to Idle.
		if (charMove.GetLockOnTimeOutFlagAndReset() || !MgrInput.Instance.GetInput(InputKey.Interact))
		{
			charMove.movable = true;
			m_state = State.Idle;
		}
		else
		{
			m_state = State.Ready;
		}
	}

	void CheckInput(CharacterFocus charFocus)
	{
		if ((m_state != State.Ready && m_state != State.PushStuck && m_state != State.PullStuck) || m_bWaitForStopLock)
			return;

		Vector3 inputDir = GetDirectionFromKey();
		if (inputDir == Vector3.zero)
		{
			if (m_state == State.PushStuck || m_state == State.PullStuck)
				m_state = State.Ready;

			ResetDetectorPosition();
			return;
		}

		DetermineStateFromDirection(inputDir);

		// Move starts whenever the state is no longer Ready, including a stuck state the subclass
		// left unchanged.
		if (m_state != State.Ready)
			StartCoroutine(Move(charFocus.transform));
	}

	IEnumerator WaitBeforeStop(CharacterFocus charFocus)
	{
		if (!m_bWaitForStopLock)
		{
			m_bWaitForStopLock = true;
			// Waits out a running push or pull; movement goes back to the character only if
			// control is still enabled.
			while (m_state == State.Pulling || m_state == State.Pushing)
				yield return 0;

			m_state = State.Idle;

			// charFocus nul due to hack when player is dying
			if (charFocus != null && m_bControlEnabled == true)
				charFocus.GetComponent<CharacterMove>().movable = true;

			m_forward = Vector3.zero;
			m_bWaitForStopLock = false;
		}
	}

	protected Vector3 GetDirectionFromKey()
	{
		Vector3 keyDirection = Vector3.zero;

		// -Vector3.back is (0, 0, 1). Opposite keys cancel to zero, and two perpendicular keys
		// give an unnormalized diagonal such as (1, 0, 1).
		if (MgrInput.Instance.GetInput(InputKey.Up))
			keyDirection += -Vector3.back;
		if (MgrInput.Instance.GetInput(InputKey.Down))
			keyDirection += Vector3.back;
		if (MgrInput.Instance.GetInput(InputKey.Left))
			keyDirection += Vector3.left;
		if (MgrInput.Instance.GetInput(InputKey.Right))
			keyDirection += Vector3.right;

		return keyDirection;
	}

	void StopPushing(CharacterFocus charFocus)
	{
		StartCoroutine(WaitBeforeStop(charFocus));
	}

	void CancelAll(Message msg)
	{
		// Unity's bool check skips a destroyed component that is still registered with the
		// messenger.
		if (this)
		{
			if (m_state == State.Pulling || m_state == State.Pushing)
				Interrupt();

			m_bControlEnabled = false;
		}
	}
	
	void OnLevelRestore(Message m)
	{
		// CancelAll stops a running move and disables control, then Reset returns to Idle with
		// control on again.
		CancelAll(null);
		Reset();
	}

	#region Abstract
	protected abstract void ResetDetectorPosition();
	protected abstract void DetermineStateFromDirection(Vector3 keyDirection);
	protected abstract IEnumerator Move(Transform charTransform);
	#endregion
	#region Virtual
	public virtual void Interrupt()
	{
		StopAllCoroutines();
		m_state = State.Idle;
	}
	#endregion
}
