using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static SystemConstants;

/// <summary>
/// Door controller. While a character has focus it runs DoorUpdate, which turns the interact key
/// into open or close animations depending on which side of the door the character stands.
/// </summary>
public class DoorMain : MonoBehaviour
{
	
	/// <summary>
	/// Reference to FocusGetter.
	/// </summary>
	public FocusGetter m_focusGetter;
	
	/// <summary>
	/// Reference to DoorAnim.
	/// </summary>
	public DoorAnim m_animation;
	
	/// <summary>
	/// Reference to DoorAudio.
	/// </summary>
	public DoorAudio m_audio;

	/// <summary>
	/// Front-facing obstacle detector.
	/// </summary>
	public ObstacleDetector m_obstacleDetectorBack;
	
	/// <summary>
	/// Back-facing obstacle detector.
	/// </summary>
	public ObstacleDetector m_obstacleDetectorFront;
	
	// door state; initial set to Closed;
	public enum State { Closed, Closing, OpenForward, OpeningForward, OpenBackward, OpeningBackward }
	/// <summary>
	/// The Opening* and Closing states only last while an animation coroutine runs. ChangeState
	/// then moves to the matching rest state.
	/// </summary>
	State m_state = State.Closed;

	/// <summary>
	/// Cached access to the interactor status.
	/// </summary>
	bool m_bIsInteractorFront, m_bIsInteractorBack;

	/// <summary>
	/// Cached access to whether the interactor is dead.
	/// Prevents the lockOn from glitching when the interactor explodes.
	/// </summary>
	bool m_bIsDead;

	/// <summary>
	/// Callback to adjust any coupled objects on state change.
	/// </summary>
	CbNoParam	m_cbOnStateChange;

	/// <summary>
	/// Reference to a trigger.
	/// </summary>
	TriggerBase m_triggerBase;




#region PUBLIC

	/// <summary>
	/// Returns whether the interactor is in the front side, using the cached value.
	/// </summary>
	public bool IsInteractorInFront { get { return m_bIsInteractorFront; } }
	
	/// <summary>
	/// Returns whether the interactor is in the behind side, using the cached value.
	/// </summary>
	public bool IsInteractorInBack { get { return m_bIsInteractorBack; } }

	/// <summary>
	/// Returns the current state of the door (whether it's open, closed, etc).
	/// </summary>
	public State DoorState { get { return m_state; } }

#endregion
	
	
#region CALLBACKS

	/// <summary>
	/// Callback from FocusGetter OnGetFocus event.
	/// Calculates wether char is in front or the back of door.
	/// Calculates door hints
	/// Upon hitting the interact key, starts door's animation.
	/// </summary>
	void OnGetFocus(CharacterFocus charFocus)
	{
		// calculate position and activate hints
		DecideFrontOrBack(charFocus.transform.position);

		// starts the update coroutine
		StartCoroutine(DoorUpdate(charFocus.gameObject));
	}
	
	/// <summary>
	/// Callback from FocusGetter for OnLoseFocus event.
	/// Clears the cached interactors status.
	/// </summary>
	void OnLoseFocus(CharacterFocus charFocus)
	{
		// Clearing both flags is what ends a running DoorUpdate loop at its next condition check.
		m_bIsInteractorFront = m_bIsInteractorBack = false;
		
		m_animation.HideFrontHint();
		m_animation.HideBackHint();
	}

	/// <summary>
	/// Coroutine to trigger animation if interact is pressed.
	/// </summary>
	IEnumerator DoorUpdate(GameObject interactor)
	{
		// get ref to char's move and animation controller
		CharacterMove charMove = interactor.GetComponent<CharacterMove>();
		CharacterAnimation charAnim = interactor.GetComponent<CharacterAnimation>();

		// repeat until...
		while (
			! m_bIsDead 	// ...the interactor dies...
			&& 
			(IsInteractorInBack || IsInteractorInFront)	// ...or gets out of sight...
		)
		{
			// pressed door interaction
			if (m_focusGetter.HasFocus() && MgrInput.Instance.GetInputDown(InputKey.Interact)
				// interactor moves away, not a input the door need to consider
				&& ! ( (IsInteractorInBack && DoorState == DoorMain.State.OpenForward) || (IsInteractorInFront && DoorState == DoorMain.State.OpenBackward)))
			{
				// control char's movement to interact
				yield return StartCoroutine(
					charMove.LockOn(m_focusGetter.ClosestInteractionPoint(), m_focusGetter.FocusPoint, false, false)
				);
				
				// check for timeout here
				if (charMove.GetLockOnTimeOutFlagAndReset())
				{
					// A timed-out lock-on leaves the door state unchanged and goes back to polling
					// for input.
					continue;
				}

				// figure out state to change to and the animations to start
				switch (m_state)
				{
				// A closed door always opens away from the interactor: from the back it opens
				// forward, from the front it opens backward.
				case State.Closed:
				
					// open in front
					if (IsInteractorInBack)
					{
						// forward is open, open backward as far as possible
						if (m_obstacleDetectorFront.ObstacleCount <= 1)	// front-most blocker is always self
						{
							// change to animating state
							ChangeState(State.OpeningForward);
							yield return StartCoroutine(m_animation.OpenForward(charAnim));
							
							// finish changing to open state
							ChangeState(State.OpenForward);
						}					
						else	// stuck with door opening forward
						{
							// The state stays Closed here; only the blocked animation plays.
							yield return StartCoroutine(m_animation.OpenForwardStuck(charAnim));
						}
					}
					// open from behind
					else if (IsInteractorInFront)
					{
						// front is open, open backward as far as possible
						if (m_obstacleDetectorBack.ObstacleCount <= 1)	// front-most blocker is always self
						{
							// change to animating state
							ChangeState(State.OpeningBackward);
							yield return StartCoroutine(m_animation.OpenBackward(charAnim));
							
							// finish changing to open state
							ChangeState(State.OpenBackward);
						}
						else	// stuck with door opening forward
						{
							yield return StartCoroutine(m_animation.OpenBackwardStuck(charAnim));
						}
					}
					break;
				
				// An open door only closes from the side it swung toward. Input from the other
				// side is already filtered out by the if condition above.
				case State.OpenForward:
				case State.OpenBackward:

					// close because front is open
					if (IsInteractorInFront
						&& m_state == DoorMain.State.OpenForward
						||
						IsInteractorInBack
						&& m_state == DoorMain.State.OpenBackward)
					{
						// change to animating state
						ChangeState(State.Closing);
						// The second argument tells the animation which side the closing character
						// stands on.
						yield return StartCoroutine(m_animation.Close(charAnim, IsInteractorInFront));
						
						// finish changing to open state
						ChangeState(State.Closed);
					}
					break;
				}
				
				// wait for the interactor to get into the animation state
				while (
					! m_bIsDead
					&& 
					(charAnim.CurrState == CharacterAnimation.State.CloseDoorL || charAnim.CurrState == CharacterAnimation.State.CloseDoorR
					|| charAnim.CurrState == CharacterAnimation.State.OpenDoorL || charAnim.CurrState == CharacterAnimation.State.OpenDoorR))
				{
					// Polls every frame while the character is still in a door animation; a death
					// breaks out early.
					yield return 0;
				}

				// end the coroutine
				if (m_bIsDead) break;
				
				// allow moving after animation is done
				charMove.movable = true;

			}	// end input interact
			
			// only while still in focus: a focus lost meanwhile ends this loop (a new focus starts another)
			if (IsInteractorInBack || IsInteractorInFront) DecideFrontOrBack(interactor.transform.position);
			
			// Both the input polling and the side re-check run once per physics step.
			yield return new WaitForFixedUpdate();
		}
	}


	/// <summary>
	/// Update whether interactor is at the front or in the back.
	/// Toggle door hints.
	/// </summary>
	void DecideFrontOrBack(Vector3 charPos)
	{
		// angle thresh to determine whether this is the front-side interactor
		if (Vector3.Angle(transform.forward, charPos - transform.position) < 90.0f)
		{
			// An angle below 90 degrees means the character is in the half-space that
			// transform.forward points into. Exactly 90 counts as back.
			m_bIsInteractorFront	= true;
			m_bIsInteractorBack		= false;

			// towards the interactable side
			switch (m_state)
			{
			// Hints show the side the door would move toward. From the front, a closed door would
			// open backward, and a forward-open door would close toward the front.
			case State.Closed:		m_animation.ShowBackHint(); m_animation.HideFrontHint();	break;
			case State.OpenForward:	m_animation.ShowFrontHint(); m_animation.HideBackHint();	break;
			default:				m_animation.HideFrontHint();m_animation.HideBackHint();		break;
			}
		}
		else
		{
			m_bIsInteractorFront	= false;
			m_bIsInteractorBack		= true;

			// towards the interactable side
			switch (m_state)
			{
			case State.Closed:		m_animation.ShowFrontHint(); m_animation.HideBackHint();	break;
			case State.OpenBackward:m_animation.ShowBackHint(); m_animation.HideFrontHint();	break;
			default:				m_animation.HideFrontHint();m_animation.HideBackHint();		break;
			}
		}
	}

	/// <summary>
	/// Helper to change state and call callback to synchronize objects.
	/// </summary>
	void ChangeState(State newState)
	{
		// The state is stored before the callback runs, so coupled doors read the new value.
		m_state = newState;
		
		// apply changes to coupled/copied object
		if (m_cbOnStateChange != null) m_cbOnStateChange();
	}
	
	/// <summary>
	/// Cache interactor's death status to control the lockOn.
	/// </summary>
	void OnDeath(Message m)			{ m_bIsDead = true; }
	
	/// <summary>
	/// Cache interactor's death status to control the lockOn.
	/// </summary>
	void OnLevelRestore(Message m)	{ m_bIsDead = false; }

#endregion
	
	
#region CALLBACKS ASSIGNING FUNCTIONS

	/// <summary>
	/// Scripted way of initializing the door to a specific state.
	/// </summary>
	public void InitWithState(State newState)
	{
		// Unlike ChangeState, this does not fire m_cbOnStateChange, so coupled doors are not
		// notified.
		m_state = newState;
	
		m_animation.InitWithState(newState);
	}

	/// <summary>
	/// Adds callback for on-state-changed.
	/// Called by the DoorMain's pair's DoorInitWithOther, in this case, used by slave doors.
	/// </summary>
	public void AddOnStateChangeCallback(CbNoParam cb) { m_cbOnStateChange += cb; }

#endregion
	

#region UNITY CALLBACKS

	/// <summary>
	/// Get things ready.
	/// </summary>
	void Start()
	{
		// Resetting to Closed here overrides any InitWithState made before Start ran.
		m_state = State.Closed;

		m_focusGetter.AddCallbackOnGetFocus(OnGetFocus);
		m_focusGetter.AddCallbackOnLoseFocus(OnLoseFocus);

		m_animation.AddCallbackDoorOpen(m_audio.PlayOpen);
		m_animation.AddCallbackDoorClose(m_audio.PlayClose);
		m_animation.AddCallbackDoorBlocked(m_audio.PlayBlocked);
	}
	
	/// <summary>
	/// Add listeners for the interactor's death.
	/// </summary>
	void OnEnable()
	{
		// These listeners are paired with the removals in OnDisable, so a disabled door ignores
		// deaths and restores.
		Messenger.Listen(typeof(MessageCharacterDies), OnDeath);
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	/// <summary>
	/// Remove listeners.
	/// </summary>
	void OnDisable()
	{
		Messenger.Remove(typeof(MessageCharacterDies), OnDeath);
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

#endregion

}
