using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Rotates the door between closed, open and stuck poses computed in Awake, fades two direction
/// hints, and notifies listeners when an open, close or blocked motion begins. The poses are taken
/// from the door's rotation in Awake, so it must be closed at that point.
/// </summary>
public class DoorAnim : MonoBehaviour {

	/// <summary>
	/// Ref to Door's main object, for opening/closing.
	/// </summary>
	public GameObject m_doorObj;

	/// <summary>
	/// Ref to HintRect in back.
	/// </summary>
	public Renderer m_hintBack;

	/// <summary>
	/// Ref to HintRect in front.
	/// </summary>
	public Renderer m_hintFront;

	/// <summary>
	/// Duration of door's opening animation.
	/// </summary>
	public float m_openDuration = 1.0f;
	
	/// <summary>
	/// Duration of door's closing animation.
	/// </summary>
	public float m_closeDuration = 0.5f;

	/// <summary>
	/// Duration for door's animation during stuck animation.
	/// </summary>
	public float m_stuckMoveDuration = 0.25f;
	
	/// <summary>
	/// Delay before the door begin to open.
	/// </summary>
	public float m_delayOpen = 0.4f;
	
	/// <summary>
	/// Delay before the door begin to close.
	/// </summary>
	public float m_delayClose = 0.25f;

	/// <summary>
	/// Max angle the door can open.
	/// </summary>
	public float m_maxOpenAngle = 85.0f;

	/// <summary>
	/// Max angle the door's move when stuck.
	/// </summary>
	public float m_maxStuckAngle = 30.0f;

	/// <summary>
	/// Speed of alpha change of interactor direction hints.
	/// </summary>
	public float m_hintFadeRate = 5.0f;

	/// <summary>
	/// Target alpha values of the hints.
	/// </summary>
	float m_hintFrontTargetAlpha, m_hintBackTargetAlpha;

	/// <summary>
	/// Precalc closed rotation.
	/// </summary>
	Vector3 m_closedRotn;
	
	/// <summary>
	/// Precalc open forward rotation.
	/// </summary>
	Vector3 m_openForwardRotn;
	
	/// <summary>
	/// Precalc open backward rotation.
	/// </summary>
	Vector3 m_openBackwardRotn;
	
	/// <summary>
	/// Precalc open forward (stuck) rotation.
	/// </summary>
	Vector3 m_openForwardStuckRotn;
	
	/// <summary>
	/// Precalc open backward (stuck) rotation.
	/// </summary>
	Vector3 m_openBackwardStuckRotn;

	/// <summary>
	/// On door start open callback.
	/// </summary>
	SystemConstants.CbNoParam m_cbStartOpen;

	/// <summary>
	/// On door start close callback.
	/// </summary>
	SystemConstants.CbNoParam m_cbStartClose;

	/// <summary>
	/// On door blocked callback.
	/// </summary>
	SystemConstants.CbNoParam m_cbBlocked;
	
#region PUBLIC

	/// <summary>
	/// Show front hint.
	/// </summary>
	public void ShowFrontHint() { m_hintFrontTargetAlpha = 1.0f; }

	/// <summary>
	/// Hide the front hint.
	/// </summary>
	public void HideFrontHint() { m_hintFrontTargetAlpha = 0.0f; }

	/// <summary>
	/// Show the back hint.
	/// </summary>
	public void ShowBackHint() { m_hintBackTargetAlpha = 1.0f; }
	
	/// <summary>
	/// Hide the back hint.
	/// </summary>
	public void HideBackHint() { m_hintBackTargetAlpha = 0.0f; }
	
	/// <summary>
	/// Play the door's closing animation.
	/// </summary>
	public IEnumerator Close(CharacterAnimation charAnim, bool bIsInFront)
	{
		// The character starts its motion before the delay, so the door begins turning
		// m_delayClose seconds into it (0.25 s by default).
		charAnim.StartCloseDoor(bIsInFront);
		// Captured before the wait; the character is pinned back to this point every frame until
		// the door has closed.
		Vector3 initPosition = charAnim.transform.position;
		
		yield return new WaitForSeconds(m_delayClose);
		
		Hashtable tweenParams = new Hashtable();
		tweenParams.Add("rotation", m_closedRotn);
		tweenParams.Add("easetype", iTween.EaseType.linear);
		tweenParams.Add("time", m_closeDuration);

		iTween.RotateTo(m_doorObj, tweenParams);

		// if callback is attached
		if (m_cbStartClose != null) m_cbStartClose();
		
		// Lasts about as long as the tween; frame times add up, so the loop ends on the first
		// frame at or past m_closeDuration.
		float ctr = 0f;
		while (ctr < m_closeDuration)
		{
			// keep position unchanged. Otherwise, it'll try to walk and it's ugly
			charAnim.transform.position = initPosition;
			
			yield return 0;
			ctr += Time.deltaTime;
		}

		// keep position unchanged
		charAnim.transform.position = initPosition;
	}
	
	/// <summary>
	/// Play the forward opening animation.
	/// Does not blend in with anim transition. Thus, the main script need to wait before changing to open states.
	/// </summary>
	public IEnumerator OpenForward(CharacterAnimation charAnim)
	{
		// OpenForward passes false and OpenBackward passes true.
		charAnim.StartOpenDoor(false);
		yield return new WaitForSeconds(m_delayOpen);
		
		Hashtable tweenParams = new Hashtable();
		// easeOutBack overshoots its target before settling, so the door swings slightly past
		// m_maxOpenAngle and comes back.
		tweenParams.Add("rotation", m_openForwardRotn);
		tweenParams.Add("easetype", iTween.EaseType.easeOutBack);
		tweenParams.Add("time", m_openDuration);
		
		iTween.RotateTo(m_doorObj, tweenParams);

		// if callback is attached
		if (m_cbStartOpen != null) m_cbStartOpen();
		
		// Ends only after the tween time, so a caller yielding on this coroutine resumes with the
		// door open; the whole call takes m_delayOpen + m_openDuration, 1.4 s by default.
		float ctr = 0f;
		while (ctr < m_openDuration)
		{
			yield return 0;
			ctr += Time.deltaTime;
		}
	}

	/// <summary>
	/// Play the forward opening (stuck) animation.
	/// </summary>
	public IEnumerator OpenForwardStuck(CharacterAnimation charAnim)
	{
		charAnim.StartOpenDoor(false);
		yield return new WaitForSeconds(m_delayOpen);
		
		Hashtable tweenParams = new Hashtable();
		tweenParams.Add("rotation", m_openForwardStuckRotn);
		// easeInQuad is fastest at its end, so the door reaches the stuck angle at full speed
		// before turning back.
		tweenParams.Add("easetype", iTween.EaseType.easeInQuad);
		tweenParams.Add("time", m_stuckMoveDuration);
		
		iTween.RotateTo(m_doorObj, tweenParams);
		
		float ctr = 0f;
		while (ctr < m_stuckMoveDuration)
		{
			yield return 0;
			ctr += Time.deltaTime;
		}

		// if callback is attached
		if (m_cbBlocked != null) m_cbBlocked();

		// The same Hashtable is reused, so "time" stays m_stuckMoveDuration for the return swing.
		// Hashtable.Add throws on an existing key, hence Remove before each Add.
		tweenParams.Remove("rotation");
		tweenParams.Add("rotation", m_closedRotn);
		tweenParams.Remove("easetype");
		tweenParams.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(m_doorObj, tweenParams);
		
		// ctr was not reset, so this covers only the rest of m_openDuration: with defaults 1.0 -
		// 0.25 = 0.75 s, the first 0.25 s of it being the return tween. If m_stuckMoveDuration is
		// at least m_openDuration the loop is skipped.
		while (ctr < m_openDuration)	// play for the same duration as open
		{
			yield return 0;
			ctr += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Play the backward opening animation.
	/// Does not blend in with anim transition. Thus, the main script need to wait before changing to open states.
	/// </summary>
	public IEnumerator OpenBackward(CharacterAnimation charAnim)
	{
		charAnim.StartOpenDoor(true);
		yield return new WaitForSeconds(m_delayOpen);
		
		Hashtable tweenParams = new Hashtable();
		tweenParams.Add("rotation", m_openBackwardRotn);
		tweenParams.Add("easetype", iTween.EaseType.easeOutBack);
		tweenParams.Add("time", m_openDuration);
		
		iTween.RotateTo(m_doorObj, tweenParams);

		// if callback is attached
		if (m_cbStartOpen != null) m_cbStartOpen();

		float ctr = 0f;
		while (ctr < m_openDuration)
		{
			yield return 0;
			ctr += Time.deltaTime;
		}
	}

	/// <summary>
	/// Play the backward opening (stuck) animation.
	/// </summary>
	public IEnumerator OpenBackwardStuck(CharacterAnimation charAnim)
	{
		charAnim.StartOpenDoor(true);
		yield return new WaitForSeconds(m_delayOpen);
		
		Hashtable tweenParams = new Hashtable();
		// Mirror of OpenForwardStuck, using the negative stuck angle.
		tweenParams.Add("rotation", m_openBackwardStuckRotn);
		tweenParams.Add("easetype", iTween.EaseType.easeInQuad);
		tweenParams.Add("time", m_stuckMoveDuration);
		
		iTween.RotateTo(m_doorObj, tweenParams);

		float ctr = 0f;
		while (ctr < m_stuckMoveDuration)
		{
			yield return 0;
			ctr += Time.deltaTime;
		}

		// if callback is attached
		if (m_cbBlocked != null) m_cbBlocked();

		tweenParams.Remove("rotation");
		tweenParams.Add("rotation", m_closedRotn);
		tweenParams.Remove("easetype");
		tweenParams.Add("easetype", iTween.EaseType.linear);
		iTween.RotateTo(m_doorObj, tweenParams);
		
		while (ctr < m_openDuration)	// play for the same duration as open
		{
			yield return 0;
			ctr += Time.deltaTime;
		}
	}

	/// <summary>
	/// Force the door to set current rotation based on state.
	/// </summary>
	public void InitWithState(DoorMain.State newState)
	{
		// Snaps without tweening; an opening state maps to the fully open pose, and any state not
		// listed leaves the rotation unchanged.
		switch (newState)
		{
		case DoorMain.State.Closed:
			m_doorObj.transform.rotation = Quaternion.Euler(m_closedRotn);
			break;
		case DoorMain.State.OpenBackward:
		case DoorMain.State.OpeningBackward:
			m_doorObj.transform.rotation = Quaternion.Euler(m_openBackwardRotn);
			break;
		case DoorMain.State.OpenForward:
		case DoorMain.State.OpeningForward:
			m_doorObj.transform.rotation = Quaternion.Euler(m_openForwardRotn);
			break;
		}
	}
	
#endregion



#region CALLBACKS

	/// <summary>
	/// Adds an on-door-open callback. This involes adding a delegate/callback to m_cbStartOpen.
	/// </summary>
	public void AddCallbackDoorOpen(SystemConstants.CbNoParam cb) { m_cbStartOpen += cb; }

	/// <summary>
	/// Adds an on-door-close callback. This involes adding a delegate/callback to m_cbStartClose.
	/// </summary>
	public void AddCallbackDoorClose(SystemConstants.CbNoParam cb) { m_cbStartClose += cb; }

	/// <summary>
	/// Adds an on-door-wiggle (stuck) callback. This involes adding a delegate/callback to m_cbBlocked.
	/// </summary>
	public void AddCallbackDoorBlocked(SystemConstants.CbNoParam cb) { m_cbBlocked += cb; }

#endregion

	
	/// <summary>
	/// Get things ready
	/// (mainly the pre-gen values).
	/// </summary>
	void Awake()
	{
		// get orientation info
		Quaternion closedRotn = m_doorObj.transform.rotation;
		
		// backup current door rotn
		m_closedRotn = m_doorObj.transform.rotation.eulerAngles;
		
		// rotate forward & backup
		m_doorObj.transform.Rotate(Vector3.up, m_maxOpenAngle);
		// Transform.Rotate works in the door's own space, so each pose is relative to its closed
		// yaw: a door at yaw 90 with 85 degrees gives a forward pose near 175.
		m_openForwardRotn = m_doorObj.transform.rotation.eulerAngles;
		
		// restore orientation
		m_doorObj.transform.rotation = closedRotn;

		// rotate forward (stuck) & backup
		m_doorObj.transform.Rotate(Vector3.up, m_maxStuckAngle);
		// Each pose starts from the restored closed rotation; without the restore the turns would
		// stack (85 then 30 = 115).
		m_openForwardStuckRotn = m_doorObj.transform.rotation.eulerAngles;
		
		// restore orientation
		m_doorObj.transform.rotation = closedRotn;

		// rotate backward & backup
		m_doorObj.transform.Rotate(Vector3.up, -m_maxOpenAngle);
		// eulerAngles is reported in 0..360, so a door at yaw 30 stores about 305 here rather than
		// -55.
		m_openBackwardRotn = m_doorObj.transform.rotation.eulerAngles;
		
		// restore orientation
		m_doorObj.transform.rotation = closedRotn;

		// rotate backward (stuck) & backup
		m_doorObj.transform.Rotate(Vector3.up, -m_maxStuckAngle);
		m_openBackwardStuckRotn = m_doorObj.transform.rotation.eulerAngles;
		
		// restore orientation
		m_doorObj.transform.rotation = closedRotn;


		// clear hints
		Color color = Color.white;
		// Hints start fully transparent, and their target alphas start at 0, so they stay hidden
		// until a Show call.
		color.a = 0f;
		// Renderer.material gives this renderer its own material instance, so the fades do not
		// alter other objects sharing the asset.
		m_hintBack.material.color = m_hintFront.material.color = color;
	}
	
	/// <summary>
	/// Update the alpha change of the hints.
	/// </summary>
	void Update()
	{
		// Each hint steps toward its own target; once alpha equals the target nothing changes.
		if (m_hintFront.material.color.a > m_hintFrontTargetAlpha)
		{
			StepFade(m_hintFront, -1);
		}
		else if (m_hintFront.material.color.a < m_hintFrontTargetAlpha)
		{
			StepFade(m_hintFront, 1);
		}

		if (m_hintBack.material.color.a > m_hintBackTargetAlpha)
		{
			StepFade(m_hintBack, -1);
		}
		else if (m_hintBack.material.color.a < m_hintBackTargetAlpha)
		{
			StepFade(m_hintBack, 1);
		}
	}

	/// <summary>
	/// Change hint alpha according to specified rate.
	/// </summary>
	void StepFade(Renderer r, int sign)
	{
		Color newColor = r.material.color;
		// At rate 5 a hint crosses the full 0..1 range in 0.2 s. Targets are only 0 or 1 in this
		// class, so the clamp lands exactly on them; a target in between would leave the alpha
		// swinging around it by up to one step a frame.
		newColor.a += sign * m_hintFadeRate * Time.deltaTime;
		newColor.a = Mathf.Clamp01(newColor.a);
		r.material.color = newColor;
	}
}
