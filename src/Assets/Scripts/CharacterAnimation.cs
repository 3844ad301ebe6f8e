/*
 * Drives the character's Animation component from movement, pushables, switches, doors, death and
 * shadow-echo mode. Idle and walk are looping coroutines: each plays a random numbered variation,
 * waits out its length (slowed while hurt by light), then restarts itself only if m_animState
 * still names the same state. Update swaps between walk and idle from CharacterMove.IsMoving
 * unless movement is disabled or the character is dying. One-shot actions set m_animState, start a
 * coroutine that waits about the clip length, then call StopAllCoroutines and return to the idle
 * loop. All these coroutines share m_animState, which is what lets a finished loop decide whether
 * to continue.
 */
using UnityEngine;
using System.Collections;

public class CharacterAnimation : MonoBehaviour
{
	public const float DELAY_WHEEL_TURN = 0.3f;
	
	private const float IDLE_LOOP_MIN = 4.0f;
	private const float IDLE_LOOP_MAX = 8.0f;
	
	private const float WALK_LOOP_MIN = 2.0f;
	private const float WALK_LOOP_MAX = 5.0f;

	/// <summary>
	/// Fraction of a switch clip played when the switch fails; SwitchAnimUpdate multiplies the clip
	/// length minus the crossfade by it, so a 2.0 s clip with a 0.2 s crossfade plays 1.8 s on
	/// success and 0.63 s on failure.
	/// </summary>
	private const float SWITCH_FAIL_CUTOFF_PERCENTAGE = 0.35f;

	/// <summary>
	/// Count of numbered variations for each State, indexed by (int)State, so it must keep the enum
	/// order; GetRandomAnimVariation picks a suffix from 1 to this value, so idle's 3 means
	/// "idle_01", "idle_02" or "idle_03".
	/// </summary>
	private int[] ANIM_VARIATIONS_MAX = {3, // idle
		                                 3, // walk
		                                 1, // pushready
		                                 1, // pushing
		                                 1, // pulling
		                                 1, // push stuck
		                                 1, // pull stute
		                                 1, // dying
										 1, // waking
		                                 1, // open door R
		                                 1, // open door L
		                                 1, // close door R
		                                 1, // close door L
		                                 1, // switch UD
		                                 1, // switch RL
		                                 1, // switch LR
		                                 1, // switch Btn
		                                 1, // cont action
		                                 1, // cast start
		                                 1, // cast hold
		                                 1  // cast end
		                                };

	public Animation m_anim;

	public float m_crossfadeDuration = 0.2f;

	/// <summary>
	/// Base clip names indexed by (int)State in enum order. The idle and walk loops append a "_NN"
	/// suffix, while death, push, switch, door, wheel and cast clips are played under the bare
	/// name, so the Animation component must hold clips named both ways.
	/// </summary>
	public static string[] ANIMATIONS = {"idle",
		                                 "walking",
		                                 "push",
		                                 "pushing",
		                                 "pulling",
		                                 "push [stuck]",
		                                 "pull [stuck]",
		                                 "dying in light",
		                                 "waking up",
		                                 "open door right",
		                                 "open door left",
		                                 "close door right",
		                                 "close door left",
		                                 "switch up down",
		                                 "switch right left",
		                                 "switch left right",
		                                 "switch press button",
		                                 "cont action",
		                                 "casting -start",
		                                 "casting - hold",
		                                 "casting - end"
	                                    };

	/// <summary>
	/// Values from Idle to CastEnd index both arrays and Max equals their length of 21; Generic
	/// (100) lies outside them, is set only by AnimatePushable, and must never be used as an index.
	/// </summary>
	public enum State{
		Idle=0,
		Walk,
		PushReady,
		Pushing,
		Pulling,
		PushStuck,
		PullStuck,
		Dying,
		WakingUp,
		OpenDoorR,
		OpenDoorL,
		CloseDoorR,
		CloseDoorL,
		SwitchUD,
		SwitchRL,
		SwitchLR,
		SwitchBtn,
		ContAction,
		CastStart,
		CastHold,
		CastEnd,
		Max,
		Generic = 100
	}
	
	private CharacterMove m_move;
	private CharacterLightHandler m_charLH;
	private State m_animState = State.Idle;
	
	/// <summary>
	/// Subscriptions last only while enabled; OnDisable removes the same three handlers.
	/// </summary>
	private void OnEnable()
	{
		Messenger.Listen(typeof(MessageShadowEchoMode), OnShadowEcho);
		Messenger.Listen(typeof(MessageCharacterDies),  OnCharacterDeath);
		Messenger.Listen(typeof(MessageLevelRestore),   OnLevelRestore);
	}
	
	private void OnDisable()
	{
		Messenger.Remove(typeof(MessageShadowEchoMode), OnShadowEcho);
		Messenger.Remove(typeof(MessageCharacterDies),  OnCharacterDeath);
		Messenger.Remove(typeof(MessageLevelRestore),   OnLevelRestore);
	}
	
	// Use this for initialization
	private void Start ()
	{
		m_move = GetComponent<CharacterMove>();
		m_charLH = GetComponent<CharacterLightHandler>();
		// m_anim is replaced by the first Animation found on this object or its children, so a
		// value assigned in the inspector is overwritten.
		m_anim = GetComponentInChildren<Animation>();
		StartCoroutine(StartAnimLoopWithVariations(State.Idle,QueueMode.PlayNow));
	}
	
	// Update is called once per frame
	private void Update ()
	{
		// While CharacterMove is disabled the current clip is left alone, whatever the movement
		// state.
		if (!m_move.enabled) return;

		// Dying holds until OnLevelRestore switches back to idle.
		if (m_animState == State.Dying) return;
		
		// Only a change between moving and stopped restarts a loop, so the loop coroutine is not
		// restarted every frame; any non-walk state, including door, switch or Generic, is
		// replaced by walking once the character moves.
		if (m_animState != State.Walk &&
		    m_move.IsMoving)
		{
			SetToWalkAnim();
		}
		else if (m_animState == State.Walk &&
		    !m_move.IsMoving)
		{
			SetToIdleAnim();
		}
	}


	public State CurrState
	{
		get{return m_animState;}
	}

	/// <summary>
	/// Stops every coroutine first so no loop can queue another clip, then plays the death clip at
	/// once. The raycasts look 1 unit ahead from the collider centre on the world layer: with a
	/// wall ahead the character is turned right if that side is open, else left, else fully around.
	/// </summary>
	void OnCharacterDeath(Message msg)
	{
		StopAllCoroutines();
		m_animState = State.Dying;
		m_anim.CrossFadeQueued(ANIMATIONS[(int)State.Dying],m_crossfadeDuration,QueueMode.PlayNow,PlayMode.StopAll);

        if (Physics.Raycast(collider.bounds.center, transform.forward, 1.0f, Settings.LAYERMASK_WORLD_ONLY))
        {
            if (!Physics.Raycast(collider.bounds.center, transform.right, 1.0f, Settings.LAYERMASK_WORLD_ONLY))
            {
                m_move.OverrideDirectionToFace(transform.right);
            }
            else if (!Physics.Raycast(collider.bounds.center, -transform.right, 1.0f, Settings.LAYERMASK_WORLD_ONLY))
            {
                m_move.OverrideDirectionToFace(-transform.right);
            }
            else
            {
                m_move.OverrideDirectionToFace(-transform.forward);
            }
        }
	}

	/// <summary>
	/// SetToIdleAnim also clears the Dying state that blocks Update.
	/// </summary>
	void OnLevelRestore(Message m)
	{
		SetToIdleAnim();
	}

	public void AnimatePushable(PushableBase pushable)
	{
		// Generic keeps the loop restart check from matching, so a walk loop started during
		// lock-on plays one clip and does not repeat.
		m_animState = State.Generic;
		StartCoroutine(HandlePushable(pushable));
	}

	/// <summary>
	/// The pushable's state on entry picks the path: LockingOn waits frame by frame and falls back
	/// to idle unless it settles in Ready, Pushing, Pulling or a stuck state; Ready, Pushing and
	/// Pulling go straight on; any other state exits with no clip change and m_animState left as
	/// Generic.
	/// </summary>
	private IEnumerator HandlePushable(PushableBase pushable)
	{
		switch(pushable.CurrState)
		{
			case PushableBase.State.LockingOn:
				StartCoroutine(StartAnimLoopWithVariations(State.Walk,QueueMode.PlayNow));
				
				while (pushable.CurrState == PushableBase.State.LockingOn)
				{
					yield return null;
				}
				
				if (pushable.CurrState != PushableBase.State.Ready &&
				    pushable.CurrState != PushableBase.State.Pulling &&
				    pushable.CurrState != PushableBase.State.Pushing &&
					pushable.CurrState != PushableBase.State.PullStuck &&
					pushable.CurrState != PushableBase.State.PushStuck)
				{
					SetToIdleAnim();
					yield break;
				}
				break;
			case PushableBase.State.Ready:
			case PushableBase.State.Pushing:
			case PushableBase.State.Pulling:
				break;
			default:
				yield break;
		}

		m_anim.CrossFade(ANIMATIONS[(int)State.PushReady],m_crossfadeDuration);
		StartCoroutine(PushableUpdate(pushable));
	}

	private IEnumerator PushableUpdate(PushableBase pushable)
	{
		// prevState uses PushableBase.State.Idle to mean the push-ready clip is showing; starting
		// at Ready means the first Ready frame issues the push-ready crossfade once more.
		PushableBase.State prevState = PushableBase.State.Ready;
        if (pushable is PushableOnGrid)
        {
         
            PushableOnGrid gridPushable = (PushableOnGrid)pushable;

            // Scales the clip so one cycle lasts one grid step: a 1.2 s clip with TimePerGrid 0.6
            // gets speed 2.
            m_anim[ANIMATIONS[(int)State.Pulling]].speed = m_anim[ANIMATIONS[(int)State.Pulling]].length/gridPushable.TimePerGrid;
            m_anim[ANIMATIONS[(int)State.Pushing]].speed = m_anim[ANIMATIONS[(int)State.Pushing]].length/gridPushable.TimePerGrid;
        }
		// Each case crossfades only when the pushable's state differs from prevState, so a held
		// state does not restart its clip every frame.
		while(pushable.CurrState != PushableBase.State.Idle)
		{
			switch(pushable.CurrState)
			{
				case PushableBase.State.Pulling:
					if (prevState != PushableBase.State.Pulling)
					{
						prevState = PushableBase.State.Pulling;
						m_anim.CrossFade(ANIMATIONS[(int)State.Pulling],m_crossfadeDuration);
					}
					break;
				case PushableBase.State.Pushing:
					if (prevState != PushableBase.State.Pushing)
					{
						prevState = PushableBase.State.Pushing;
						m_anim.CrossFade(ANIMATIONS[(int)State.Pushing],m_crossfadeDuration);
					}
					break;
				case PushableBase.State.PushStuck:
					if (prevState != PushableBase.State.PushStuck)
					{
						prevState = PushableBase.State.PushStuck;
						m_anim.CrossFade(ANIMATIONS[(int)State.PushStuck],m_crossfadeDuration);
					}
					break;
				case PushableBase.State.PullStuck:
					if (prevState != PushableBase.State.PullStuck)
					{
						prevState = PushableBase.State.PullStuck;
						m_anim.CrossFade(ANIMATIONS[(int)State.PullStuck],m_crossfadeDuration);
					}
					break;
				case PushableBase.State.Ready:
					if (prevState != PushableBase.State.Idle)
					{
						prevState = PushableBase.State.Idle;
						m_anim.CrossFade(ANIMATIONS[(int)State.PushReady],m_crossfadeDuration);
					}
					break;
				case PushableBase.State.Idle:
					m_animState = State.Idle;
					break;
				default:
					Debug.LogWarning("[CharacterAnimation::PushableUpdate] Should not see this message.");
					break;
			}
			
			yield return null;
		}
		
		// Stopping first ends any walk loop or other coroutine still running; SetToIdleAnim then
		// starts a fresh idle loop that this stop cannot reach.
		StopAllCoroutines();
		SetToIdleAnim();
	}
	
	public void StartSwitchAnim(SwitchAnimBase switchAnim, bool bSuccess)
	{
		m_move.StopDead();
		// The Idle default means a SwitchType not listed below plays the bare "idle" clip as a
		// one-shot.
		m_animState = State.Idle;
		switch(switchAnim.Type)
		{
		case SwitchType.UpDown:
			m_animState = State.SwitchUD;
			break;
		case SwitchType.LeftRight:
			SwitchAnimLeftRight leftRightSwitch = (SwitchAnimLeftRight)switchAnim;
			// A switch in the Left position plays the left-to-right clip; any other position plays
			// right-to-left.
			if (leftRightSwitch.LRState == SwitchLRState.Left)
			{
				m_animState = State.SwitchLR;
			}
			else
			{
				m_animState = State.SwitchRL;
			}
			break;
		case SwitchType.Button:
			m_animState = State.SwitchBtn;
			break;
		}
		
		StartCoroutine(SwitchAnimUpdate(ANIMATIONS[(int)m_animState], bSuccess));
	}
	
	/// <summary>
	/// Rewinding to 0 makes a repeated switch clip start from its beginning. The wait ends one
	/// crossfade before the clip ends so the idle crossfade overlaps its tail, and a failed switch
	/// stops at 35% of that span.
	/// </summary>
	private IEnumerator SwitchAnimUpdate(string animName, bool bSuccess)
	{
		m_anim[animName].time = 0;
		m_anim.CrossFade(animName,m_crossfadeDuration,PlayMode.StopAll);
		
		float ctr = 0;
        float playLength = m_anim[animName].length - m_crossfadeDuration;

        if (!bSuccess)
        {
            playLength *= SWITCH_FAIL_CUTOFF_PERCENTAGE;
        }

		// Plain Time.deltaTime is used, so unlike the idle and walk loops this wait is not slowed
		// by light.
		while(ctr < playLength)
		{
			yield return null;
			ctr += Time.deltaTime;
		}
		m_animState = State.Idle;
		StopAllCoroutines();
		StartCoroutine(StartAnimLoopWithVariations(State.Idle,QueueMode.PlayNow));
	}
	
	public void StartOpenDoor(bool bIsInFront)
	{
		if (bIsInFront)
		{
			// Standing in front opens with the right-hand clip; StartCloseDoor pairs front with
			// the left-hand clip instead.
			m_animState = State.OpenDoorR;
		}
		else
		{
			m_animState = State.OpenDoorL;
		}
		
		StartCoroutine(DoorUpdate(ANIMATIONS[(int)m_animState]));
	}
	
	public void StartCloseDoor(bool bIsInFront)
	{
		if (bIsInFront)
		{
			m_animState = State.CloseDoorL;
		}
		else
		{
			m_animState = State.CloseDoorR;
		}
		
		StartCoroutine(DoorUpdate(ANIMATIONS[(int)m_animState]));
	}
	
	private IEnumerator DoorUpdate(string animName)
	{
		m_anim.CrossFade(animName,m_crossfadeDuration,PlayMode.StopAll);
		
		float ctr = 0;
		// Same timing as SwitchAnimUpdate: a 1.5 s clip with a 0.2 s crossfade returns to idle
		// after 1.3 s.
		float playLength = m_anim[animName].length - m_crossfadeDuration;
		
		while(ctr < playLength)
		{
			yield return null;
			ctr += Time.deltaTime;
		}
		m_animState = State.Idle;
		StopAllCoroutines();
		StartCoroutine(StartAnimLoopWithVariations(State.Idle,QueueMode.PlayNow));
	}
	
	public void StartWheelTurn()
	{
		// m_animState is left unchanged, so Update's walk/idle switching can still replace this
		// clip.
		m_anim.CrossFade(ANIMATIONS[(int)State.ContAction],m_crossfadeDuration);
	}
	
	public void SetToIdleAnim()
	{
		// Earlier loops are not stopped here; one whose state no longer matches m_animState ends
		// after its clip, and one that matches calls StopAllCoroutines before restarting, clearing
		// duplicates.
		StartCoroutine(StartAnimLoopWithVariations(State.Idle,QueueMode.PlayNow));
		m_animState = State.Idle;
	}
	
	public void SetToWalkAnim()
	{
		StartCoroutine(StartAnimLoopWithVariations(State.Walk,QueueMode.PlayNow));
		m_animState = State.Walk;
	}
	
	private IEnumerator StartAnimLoopWithVariations(State anim, QueueMode mode)
	{	
		string newAnimName = GetRandomAnimVariation(anim);
		AnimationState clonedAnim = m_anim.CrossFadeQueued(newAnimName,m_crossfadeDuration,mode,PlayMode.StopAll);
		float ctr = 0;
		float animLength = m_anim[newAnimName].length;

		// Covers calls that arrive before Start has cached the light handler.
		if (m_charLH == null)
		{
			m_charLH = GetComponent<CharacterLightHandler>();
		}

		while(ctr < animLength)
		{
			// If the returned state is gone the loop ends without restarting.
			if (clonedAnim == null) yield break;

			// Only the walk clip is slowed, by the same MOVE_SCALE_DOWN_PENALTY that CharInLight
			// applies to move speed.
			if (anim == State.Walk)
			{
				if (m_charLH.IsHurtByLight)
				{
					clonedAnim.speed = Settings.MOVE_SCALE_DOWN_PENALTY;
				}
				else
				{
					clonedAnim.speed = 1;
				}
			}

			// The timer slows while hurt for every loop, though only walk's clip speed drops; with
			// a factor of 0.5 a 2 s clip is waited out over 4 s.
			float deltaTime = Time.deltaTime;
			if (m_charLH.IsHurtByLight)
			{
				deltaTime *= Settings.MOVE_SCALE_DOWN_PENALTY;
			}
			ctr += deltaTime;
			yield return null;
		}
		
		if (m_animState == anim)
		{
			StopAllCoroutines();
			StartCoroutine(StartAnimLoopWithVariations(anim,QueueMode.PlayNow));
		}
	}
	
	private string GetRandomAnimVariation(State anim)
	{
		// Random.Range with ints excludes its upper bound, hence the +1: a maximum of 3 yields 1,
		// 2 or 3.
		return GetAnimVariation(anim,Random.Range(1, ANIM_VARIATIONS_MAX[(int)anim]+1));
	}
	
	private string GetAnimVariation(State anim, int postfix)
	{
		// The suffix is zero-padded to two digits: walk with 2 gives "walking_02".
		return ANIMATIONS[(int)anim] + "_" + postfix.ToString().PadLeft(2,'0');
	}

	/// <summary>
	/// Only entering echo mode is handled here; its end is detected by polling in ShadowEchoUpdate.
	/// </summary>
	private void OnShadowEcho(Message msg)
	{
		MessageShadowEchoMode echoModeMsg = (MessageShadowEchoMode)msg;
		if (echoModeMsg.shadowEchoMode)
		{
			StartCoroutine(ShadowEchoUpdate());
		}
	}
	
	private IEnumerator ShadowEchoUpdate()
	{
		m_animState = State.CastStart;
		// Cast start runs at five times speed and cast hold is queued to begin once it completes,
		// held while MgrShadowEcho reports active mode.
		m_anim[ANIMATIONS[(int)State.CastStart]].speed = 5;
		m_anim.Play(ANIMATIONS[(int)State.CastStart],PlayMode.StopAll);
		m_anim.CrossFadeQueued(ANIMATIONS[(int)State.CastHold],m_crossfadeDuration, QueueMode.CompleteOthers, PlayMode.StopAll);
		while (MgrShadowEcho.Instance.IsInActiveMode)
		{
			yield return null;
		}
		
		m_anim.CrossFade(ANIMATIONS[(int)State.CastEnd],m_crossfadeDuration,PlayMode.StopAll);
		// idle after the cast end has played
		StartCoroutine(StartAnimLoopWithVariations(State.Idle,QueueMode.CompleteOthers));
		// Set after the loop starts; the loop's restart check at the end of its first clip then
		// sees Idle and keeps idling.
		m_animState = State.Idle;
	}
}
