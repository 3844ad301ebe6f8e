/*
 * Drives one object back and forth along two crossing straight paths, A–B and C–D, that share the
 * point where their lines meet. Each leg is an iTween move. Its completion calls DecideNext, which
 * advances a four-step cycle and starts the next leg: to the center, away from it, back to it,
 * then back out. Movement continues until Reset stops it. Trigger callbacks pick the axis, and a
 * request made while moving is held until the object next leaves the center. Optional audio
 * behaviours are fired when the object starts moving and at each stop.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public class CrossroadMechanism : MonoBehaviour
{
	/// <summary>
	/// None means idle: Reset with None starts no movement, and the first ToAB or ToCD call then
	/// starts the cycle on that axis.
	/// </summary>
	public enum MoveAxis
	{
		AtoB,
		CtoD,
		None,
	}
	public MoveAxis m_startingMoveAxis;
	
	/// <summary>
	/// Trigger ids registered in Start; firing them on this object's TriggerBase calls ToAB or
	/// ToCD.
	/// </summary>
	public string m_idToAB = "crossroad_to_AB";
	public string m_idToCD = "crossroad_to_CD";
	
	public Vector3 m_pointA;
	public Vector3 m_pointB;
	public Vector3 m_pointC;
	public Vector3 m_pointD;
	
	public float m_speedAB = 1f;
	public float m_speedBA = 1f;
	public float m_speedCD = 1f;
	public float m_speedDC = 1f;
	
	/// <summary>
	/// Easings ending in 1 are used for legs that end at the crossing point, those ending in 2 for
	/// legs that leave it; AB and CD name the outward direction, BA and DC the way back.
	/// </summary>
	public iTween.EaseType m_easingAB1;
	public iTween.EaseType m_easingBA1;
	public iTween.EaseType m_easingCD1;
	public iTween.EaseType m_easingDC1;

	public iTween.EaseType m_easingAB2 = iTween.EaseType.easeOutQuad;
	public iTween.EaseType m_easingBA2 = iTween.EaseType.easeOutQuad;
	public iTween.EaseType m_easingCD2 = iTween.EaseType.easeOutQuad;
	public iTween.EaseType m_easingDC2 = iTween.EaseType.easeOutQuad;

	/// <summary>
	/// Each pause is the iTween delay before a leg that starts at that point; the center pause is
	/// used for every leg leaving the crossing point.
	/// </summary>
	public float m_pauseDurationAtA = 0.5f;
	public float m_pauseDurationAtB = 0.5f;
	public float m_pauseDurationAtC = 0.5f;
	public float m_pauseDurationAtD = 0.5f;
	public float m_pauseDurationAtCenter;
	
	public Transform m_movingObject;

	private MoveAxis m_currMoveAxis;
	
	/// <summary>
	/// Order matters: DecideNext steps through these by adding one and wraps from ReturnFromCenter
	/// to GoToCenter.
	/// </summary>
	public enum MoveState
	{
		GoToCenter,
		GoFromCenter,
		ReturnToCenter,
		ReturnFromCenter,
	}
	private MoveState m_currMoveState;
	
	private TriggerBase m_triggerBase;
	
	private Vector3 m_pointCrossCenter;
	
	private MoveAxis m_axisToChangeTo; // If requested mid-traverse, will execute on next move away from center
	
	public BhvrAudio m_bhvrAudioLoop;
	public BhvrAudio m_bhvrAudioStop;
	/// <summary>
	/// Taken from the loop behaviour when both are set, since that assignment runs second; both
	/// audio elements are then fired through it.
	/// </summary>
	private TriggerBase m_triggerBaseAudio;
	private TriggerElement m_triggerElementAudioLoop;
	private TriggerElement m_triggerElementAudioStop;
	
	void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}

	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	void Start ()
	{
		// The crossing point is where the lines through A–B and C–D meet; if they don't meet, no
		// callbacks are registered and no movement starts.
		if (!Math3D.LineLineIntersection(out m_pointCrossCenter, m_pointA, m_pointB-m_pointA, m_pointC, m_pointD-m_pointC))
		{
			return;
		}

		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_idToAB, ToAB);
		m_triggerBase.AddFireCallBack(m_idToCD, ToCD);
		
		if (m_bhvrAudioStop != null)
		{
			m_triggerBaseAudio = m_bhvrAudioStop.GetComponent<TriggerBase>();
			m_triggerElementAudioStop = new TriggerElement(m_bhvrAudioStop.m_id);
		}
		if (m_bhvrAudioLoop != null)
		{
			m_triggerBaseAudio = m_bhvrAudioLoop.GetComponent<TriggerBase>();
			m_triggerElementAudioLoop = new TriggerElement(m_bhvrAudioLoop.m_id);
		}
		
		Reset();
	}
	
	/// <summary>
	/// Reports the queued axis when there is one, because the object switches to it the next time
	/// it leaves the center.
	/// </summary>
	public MoveAxis MoveAxisForSaving()
	{
		if (m_axisToChangeTo != MoveAxis.None)
		{
			return m_axisToChangeTo;
		}
		
		return m_currMoveAxis;
	}
	
	void Reset()
	{
		Reset (m_startingMoveAxis);
	}
	
	public void Reset(MoveAxis axis)
	{
		// Cancels a pending deferred DecideNext, any delayed loop sound and the running tween, so
		// no old leg's completion continues the cycle.
		StopAllCoroutines();
		iTween.Stop(m_movingObject.gameObject);
		
		m_currMoveAxis = axis;
		// Because DecideNext advances the state before moving, starting from GoToCenter makes the
		// first leg run from the crossing point toward B or D.
		m_currMoveState = MoveState.GoToCenter;
		m_axisToChangeTo = MoveAxis.None;
		
		if (axis != MoveAxis.None)
		{
			StartCoroutine(WaitOneFrameAndDecideNext());
		}
	}
	
	private void ToAB()
	{
		if (m_currMoveAxis == MoveAxis.None)
		{
			m_currMoveAxis = MoveAxis.AtoB;
			StartCoroutine(WaitOneFrameAndDecideNext());
		}
		else
		{
			// While moving, the request only queues; a later request overwrites an earlier one.
			m_axisToChangeTo = MoveAxis.AtoB;
		}
	}
	
	private void ToCD()
	{
		if (m_currMoveAxis == MoveAxis.None)
		{
			m_currMoveAxis = MoveAxis.CtoD;
			StartCoroutine(WaitOneFrameAndDecideNext());
		}
		else
		{
			m_axisToChangeTo = MoveAxis.CtoD;
		}
	}
	
	void OnLevelRestore(Message m)
	{
		Reset();
	}
	
	/// <summary>
	/// Snaps the object to the start point so each leg begins exactly there. The tween name is
	/// built from this object's name and both endpoints, and on completion iTween calls DecideNext
	/// on this GameObject, which chains the next leg.
	/// </summary>
	private void StartMove(Vector3 start, Vector3 end, iTween.EaseType easeType, float speed, float delay)
	{
		m_movingObject.position = start;
		iTween.MoveTo(m_movingObject.gameObject, iTween.Hash("name", name + start.ToString() + end.ToString(), "position", end, "speed", speed, "delay", delay, "easetype", easeType, "oncomplete", "DecideNext", "oncompletetarget", gameObject));
		StartCoroutine(WaitAndPlayLoop(delay));
	}
	
	/// <summary>
	/// Fires the loop sound when the leg actually starts moving: after the leg's delay, or at the
	/// end of the current frame when there is no delay.
	/// </summary>
	IEnumerator WaitAndPlayLoop(float delay)
	{
		if (m_bhvrAudioLoop != null)
		{
			if (delay > 0f)
			{
				yield return new WaitForSeconds(delay);
			}
			else
			{
				yield return new WaitForEndOfFrame();
			}
			
			m_triggerBaseAudio.Fire(m_triggerElementAudioLoop);
		}
	}
	
	IEnumerator WaitOneFrameAndDecideNext()
	{
		yield return 0;
		
		DecideNext();	
	}
	
	void DecideNext()
	{
		// Every call marks the end of a leg, so the stop sound fires first, including on the first
		// call after a reset or start request.
		if (m_bhvrAudioStop != null)
		{
			m_triggerBaseAudio.Fire(m_triggerElementAudioStop);
		}
		
		if (m_currMoveState == MoveState.ReturnFromCenter)
		{
			m_currMoveState = MoveState.GoToCenter;
		}
		else
		{
			m_currMoveState = m_currMoveState + 1;
		}
		
		switch (m_currMoveState)
		{
		case MoveState.GoToCenter:
			if (m_currMoveAxis == MoveAxis.AtoB)
			{
				StartMove(m_pointA, m_pointCrossCenter, m_easingAB1, m_speedAB, m_pauseDurationAtA);	
			}
			else if (m_currMoveAxis == MoveAxis.CtoD)
			{
				StartMove(m_pointC, m_pointCrossCenter, m_easingCD1, m_speedCD, m_pauseDurationAtC);
			}
			break;
			
		case MoveState.GoFromCenter:
			// Queued axis changes are applied only here and in ReturnFromCenter, the two legs that
			// leave the center, so the object never switches paths mid-segment. Example: a ToCD
			// request while going from A to the center takes effect at the center, and the object
			// heads to D.
			if (m_axisToChangeTo != MoveAxis.None)
			{
				m_currMoveAxis = m_axisToChangeTo;
				m_axisToChangeTo = MoveAxis.None;
			}
			if (m_currMoveAxis == MoveAxis.AtoB)
			{
				StartMove(m_pointCrossCenter, m_pointB, m_easingAB2, m_speedAB, m_pauseDurationAtCenter);
			}
			else if (m_currMoveAxis == MoveAxis.CtoD)
			{
				StartMove(m_pointCrossCenter, m_pointD, m_easingCD2, m_speedCD, m_pauseDurationAtCenter);
			}
			break;
		
		case MoveState.ReturnToCenter:
			if (m_currMoveAxis == MoveAxis.AtoB)
			{
				StartMove(m_pointB, m_pointCrossCenter, m_easingBA1, m_speedBA, m_pauseDurationAtB);	
			}
			else if (m_currMoveAxis == MoveAxis.CtoD)
			{
				StartMove(m_pointD, m_pointCrossCenter, m_easingDC1, m_speedDC, m_pauseDurationAtD);
			}
			break;
		
		case MoveState.ReturnFromCenter:
			// Same switch as above: a request made on the way back from B or D sends the object
			// out to A or C on the new axis.
			if (m_axisToChangeTo != MoveAxis.None)
			{
				m_currMoveAxis = m_axisToChangeTo;
				m_axisToChangeTo = MoveAxis.None;
			}
			if (m_currMoveAxis == MoveAxis.AtoB)
			{
				StartMove(m_pointCrossCenter, m_pointA, m_easingBA2, m_speedBA, m_pauseDurationAtCenter);	
			}
			else if (m_currMoveAxis == MoveAxis.CtoD)
			{
				StartMove(m_pointCrossCenter, m_pointC, m_easingDC2, m_speedDC, m_pauseDurationAtCenter);
			}
			break;
		}
	}
}
