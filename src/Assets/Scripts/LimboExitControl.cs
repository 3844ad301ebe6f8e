/*
 * Drives a scripted ending. After a one-second wait, the player presses Up, and from then on
 * holding Up pushes a distant light closer. Two companions are kept level with the main character
 * in z until their timers pass, and then their masks slide aside. FixedUpdate eases both
 * companions inward while Up is held, or outward with Down. Once both are within
 * m_npcMinDistFromMainChar, it launches StartEnding a single time. StartEnding freezes control,
 * carries everyone and a spotlight forward, walks them to the body under the spotlight, plays a
 * death animation, fades to black and loads the credits scene.
 */
using UnityEngine;
using System.Collections;

public class LimboExitControl : MonoBehaviour
{
	/// <summary>
	/// Units per second along -z while Up is held; at a 0.02 s fixed step the default 20 moves the
	/// light 0.4 units per step.
	/// </summary>
	public float m_distantLightApproachSpeed = 20.0f;
	/// <summary>
	/// Measured by m_timeElapsed, which only grows while Up is held, so releasing Up pauses this
	/// countdown.
	/// </summary>
	public float m_timeBeforeLeftNpcAppears = 5.0f;
	public float m_timeBeforeRightNpcAppears = 10.0f;
	public Renderer m_distantLight;
	public GameObject m_npcLeft;
	public GameObject m_npcRight;
	public GameObject m_maskLeft;
	public GameObject m_maskRight;
	public float m_maskOffsetL = -4.0f;
	public float m_maskOffsetR = 4.0f;
	public float m_maskSlideAwayDuration = 2.5f;
	public CharacterMove m_charMoveMain;
	public CharacterMove m_charMoveLeft;
	public CharacterMove m_charMoveRight;
	/// <summary>
	/// Companions step inward only while farther than this from the main character, and outward
	/// only while nearer than m_npcMaxDistFromMainChar.
	/// </summary>
	public float m_npcMinDistFromMainChar = 1.0f;
	public float m_npcMaxDistFromMainChar = 3.0f;
	public float m_npcNearingSpeed = 0.8f;
	public float m_timeToWalkTowardsSpotlight = 3.0f;
	public float m_spotlightApproachSpeed = 2.8f;
	public float m_distantLightFadeSpeed = 0.75f;
	public Transform m_spotlightTransform;
	public float m_pauseBeforeWalkIntoLight = 0.5f;
	public float m_walkTowardsLightSpeed = 1.0f;
	public float m_npcWalkTowardsLightNearingSpeed = 0.35f;
	public float m_spotlightRadius = 2.0f;
	public float m_durationDeath = 4.5f;
	public Renderer m_fadeBlackMask;
	public float m_durationBlack = 3.0f;
	public string m_triggerId = "sender";
	public string m_triggerAchievementId = "senderAchievement";
	private TriggerBase m_triggerBase;
	private bool m_bHasStarted = false;
	private float m_timeElapsed;
	private bool m_bHasLeftNpcAppeared = false;
	private bool m_bHasRightNpcAppeared = false;
	/// <summary>
	/// True only when both companions have appeared and neither took an inward step this fixed
	/// step; once true, FixedUpdate does nothing further.
	/// </summary>
	private bool m_bIsBothInPlace = false;
	
	/// <summary>
	/// As a coroutine, Start polls input every frame, so m_bHasStarted only becomes true on the
	/// first Up press after the one-second wait.
	/// </summary>
	IEnumerator Start()
	{
		// keep the npcs immovable at the outset
		m_charMoveLeft.movable = false;
		m_charMoveRight.movable = false;
		// Assign attached TriggerBase
		m_triggerBase = GetComponent<TriggerBase>();
		// get rid of initial frame artifacts
		yield return new WaitForSeconds(1.0f);
		// waiting for user to press up to start timer
		while(!MgrInput.Instance.GetInputDown(InputKey.Up))
			yield return 0;
		// allow npcs to move
		m_charMoveLeft.movable = true;
		m_charMoveRight.movable = true;
		// indicate that sequence has begun
		m_bHasStarted = true;
	}
	
	void FixedUpdate()
	{
		// only after user has indicated intent to move forward
		if(m_bHasStarted && !m_bIsBothInPlace)
		{
			// Provisional value: each inward step below clears it again, and releasing Up clears
			// it too, so the ending can only begin while Up is held.
			m_bIsBothInPlace = m_bHasLeftNpcAppeared && m_bHasRightNpcAppeared;
			// when held
			if(MgrInput.Instance.GetInput(InputKey.Up))
			{
				// add to timer
				m_timeElapsed += Time.fixedDeltaTime;
				// move distant light
				if(!m_bHasLeftNpcAppeared || !m_bHasRightNpcAppeared)
					m_distantLight.transform.Translate(-Vector3.forward * m_distantLightApproachSpeed * Time.fixedDeltaTime);
				// at the start, npcs should keep up
				if(!m_bHasLeftNpcAppeared && m_timeElapsed > m_timeBeforeLeftNpcAppears)
				{
					// Set once, so this companion's mask tween runs a single time and the
					// z-locking branch stops.
					m_bHasLeftNpcAppeared = true;
					TweenMask(m_maskLeft, m_maskOffsetL);
				}
				else if(!m_bHasLeftNpcAppeared)
				{
					// Until it appears, the companion is snapped to the main character's z every
					// step so it keeps pace with the walk.
					Vector3 npcPos = m_charMoveLeft.transform.position;
					npcPos.z = m_charMoveMain.transform.position.z;
					m_charMoveLeft.transform.position = npcPos; 
				}
				// at the start, npcs should keep up
				if(!m_bHasRightNpcAppeared && m_timeElapsed > m_timeBeforeRightNpcAppears)
				{
					m_bHasRightNpcAppeared = true;
					TweenMask(m_maskRight, m_maskOffsetR);
				}
				else if(!m_bHasRightNpcAppeared)
				{
					Vector3 npcPos = m_charMoveRight.transform.position;
					npcPos.z = m_charMoveMain.transform.position.z;
					m_charMoveRight.transform.position = npcPos; 
				}
				
				// The left companion closes in by raising x; at speed 0.8 and a 0.02 s step that
				// is 0.016 units per step until within the minimum distance.
				if(m_bHasLeftNpcAppeared && Vector3.Distance(m_charMoveLeft.transform.position, m_charMoveMain.transform.position) > m_npcMinDistFromMainChar)
				{
					Vector3 currVec = m_charMoveLeft.rigidbody.position;
					currVec.x += m_npcNearingSpeed * Time.fixedDeltaTime;
					m_charMoveLeft.rigidbody.position = currVec;
					m_bIsBothInPlace = false;
				}
				if(m_bHasRightNpcAppeared && Vector3.Distance(m_charMoveRight.transform.position, m_charMoveMain.transform.position) > m_npcMinDistFromMainChar)
				{
					Vector3 currVec = m_charMoveRight.rigidbody.position;
					currVec.x -= m_npcNearingSpeed * Time.fixedDeltaTime;
					m_charMoveRight.rigidbody.position = currVec;
					m_bIsBothInPlace = false;
				}
				// if already near, start coroutine
				if(m_bIsBothInPlace)
				{
					// Runs a single time, because the now-true flag fails the outer check on every
					// later fixed step.
					StartCoroutine(StartEnding());
				}
			}
			else
				m_bIsBothInPlace = false;
			// when held, in reverse
			if(!m_bIsBothInPlace && MgrInput.Instance.GetInput(InputKey.Down))
			{
				// Skipped in the step where both are in place, and limited by
				// m_npcMaxDistFromMainChar so Down cannot push companions away indefinitely.
				if(m_bHasLeftNpcAppeared && Vector3.Distance(m_charMoveLeft.transform.position, m_charMoveMain.transform.position) < m_npcMaxDistFromMainChar)
				{
					Vector3 currVec = m_charMoveLeft.rigidbody.position;
					currVec.x -= m_npcNearingSpeed * Time.fixedDeltaTime;
					m_charMoveLeft.rigidbody.position = currVec;
				}
				if(m_bHasRightNpcAppeared && Vector3.Distance(m_charMoveRight.transform.position, m_charMoveMain.transform.position) < m_npcMaxDistFromMainChar)
				{
					Vector3 currVec = m_charMoveRight.rigidbody.position;
					currVec.x += m_npcNearingSpeed * Time.fixedDeltaTime;
					m_charMoveRight.rigidbody.position = currVec;
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the mask to local x = posX over m_maskSlideAwayDuration while keeping its current
	/// local y and z; iTween reads these settings from the Hashtable keys.
	/// </summary>
	void TweenMask(GameObject gob, float posX)
	{
		Vector3 tempVec = gob.transform.localPosition;
		tempVec.x = posX;
		
		Hashtable hash = new Hashtable();
		hash.Add("position", tempVec);
		hash.Add("time", m_maskSlideAwayDuration);
		hash.Add("islocal", true);
		iTween.MoveTo(gob, hash);
	}
	
	/// <summary>
	/// Every loop yields WaitForFixedUpdate and advances by fixedDeltaTime, so the scripted motion
	/// is paced in physics steps.
	/// </summary>
	IEnumerator StartEnding()
	{
		m_charMoveMain.movable = false;
		m_charMoveLeft.movable = false;
		m_charMoveRight.movable = false;
		
		m_charMoveMain.OverrideDirectionToFace(Vector3.forward);
		m_charMoveLeft.OverrideDirectionToFace(Vector3.forward);
		m_charMoveRight.OverrideDirectionToFace(Vector3.forward);

		m_triggerBase.Fire(new TriggerElement(m_triggerId));
	
		// With the default 3 s and a 0.02 s step, the approach loop runs about 150 steps.
		float ctr = 0.0f;
		// spotlight moving towards it
		while(ctr < m_timeToWalkTowardsSpotlight)
		{
			Vector3 amountToMove = Vector3.forward * Time.fixedDeltaTime;
			// The spotlight moves toward -z m_spotlightApproachSpeed times as fast as the
			// characters, who drift one unit per second.
			m_spotlightTransform.position -= amountToMove * m_spotlightApproachSpeed;
			m_charMoveMain.transform.position -= amountToMove;
			m_charMoveLeft.transform.position -= amountToMove;
			m_charMoveRight.transform.position -= amountToMove;
			// Alpha drops m_distantLightFadeSpeed per second and is clamped at 0; from full alpha,
			// 0.75 per second takes about 1.33 s.
			if(m_distantLight.material.color.a > 0.0f)
			{
				Color tempColor = m_distantLight.material.color;
				tempColor.a -= Time.fixedDeltaTime * m_distantLightFadeSpeed;
				if(tempColor.a < 0.0f)
					tempColor.a = 0.0f;
				m_distantLight.material.color = tempColor;
			}
			yield return new WaitForFixedUpdate();
			ctr += Time.fixedDeltaTime;
		}
		m_charMoveMain.StopDead();
		m_charMoveLeft.StopDead();
		m_charMoveRight.StopDead();
		// stop for a moment before walking into the light
		if(m_pauseBeforeWalkIntoLight > 0.0f)
		{
			yield return new WaitForSeconds(m_pauseBeforeWalkIntoLight);
		}
		// walk main character into the light
		CharacterAnimation charAnim = m_charMoveMain.GetComponent<CharacterAnimation>();
		// CharacterMove components are disabled so that only the direct Translate calls below move
		// the characters.
		m_charMoveMain.enabled = false;
		m_charMoveLeft.enabled = false;
		m_charMoveRight.enabled = false;
		charAnim.SetToWalkAnim();
		m_charMoveLeft.GetComponent<CharacterAnimation>().SetToWalkAnim();
		m_charMoveRight.GetComponent<CharacterAnimation>().SetToWalkAnim();
		charAnim.enabled = false;
		bool bIsInLight = false;
		// The walk target is the first Animation component found under the spotlight.
		Transform deadBody = m_spotlightTransform.GetComponentInChildren<Animation>().transform;
		// Transform.Translate defaults to each object's local space, so the characters advance
		// along their own forward axes until the main character's z reaches the body's z.
		while(m_charMoveMain.transform.position.z < deadBody.position.z)
		{
			Vector3 vecForward = Vector3.forward * m_walkTowardsLightSpeed * Time.fixedDeltaTime;
			m_charMoveMain.transform.Translate(vecForward);
			m_charMoveLeft.transform.Translate(vecForward);
			m_charMoveRight.transform.Translate(vecForward);
			// Each companion slides toward the main character's x at
			// m_npcWalkTowardsLightNearingSpeed, and only while still on its own side.
			if(m_charMoveLeft.transform.position.x < m_charMoveMain.transform.position.x)
				m_charMoveLeft.transform.Translate(Vector3.right * m_npcWalkTowardsLightNearingSpeed * Time.fixedDeltaTime);
			if(m_charMoveRight.transform.position.x > m_charMoveMain.transform.position.x)
				m_charMoveRight.transform.Translate(Vector3.left * m_npcWalkTowardsLightNearingSpeed * Time.fixedDeltaTime);
			// message dispatch when in light
			if(!bIsInLight && Vector3.Distance(m_charMoveMain.transform.position, deadBody.position) < m_spotlightRadius)
			{
				// The flag keeps the in-light message to the first step inside m_spotlightRadius.
				bIsInLight = true;
				new MessageCharacterInLight(m_charMoveMain.gameObject);
			}
			yield return new WaitForFixedUpdate();
		}
		// position character precisely
		m_charMoveMain.transform.position = deadBody.position;
		// remove extra chars
		m_charMoveLeft.gameObject.SetActive(false);
		// Companions are deactivated once the main character is snapped onto the body.
		m_charMoveRight.gameObject.SetActive(false);
		
		yield return 0;
		
		// death animation
		m_charMoveMain.GetComponentInChildren<Animation>().Play("dying in light");
		
		// send message that bonus achievement was achieved
		m_triggerBase.Fire(new TriggerElement(m_triggerAchievementId));

		// allow animation to play first
		yield return new WaitForSeconds(m_durationDeath);
		
		// fade out
		new MessageStartFadeout(null, false);
		
		// wait two seconds more before doing the last bit
		yield return new WaitForSeconds(2.0f);

		// fade out background audio
		AudioManager.Instance.FadeOutAllLayers(0.0f);
		
		// turn screen completely black
		m_fadeBlackMask.material.color = Color.black;

		// After the fade-out, the extra two seconds and this black hold, the credits scene loads.
		yield return new WaitForSeconds(m_durationBlack);
		
		// after that let them play the credits
		MgrLevel.Instance.LoadLevel("Screen Credits");
	}
}
