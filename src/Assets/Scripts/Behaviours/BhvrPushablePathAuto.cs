using UnityEngine;
using System.Collections;

// Automatically moves the pushable object along a path
[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(PushableOnPath))]
public class BhvrPushablePathAuto : MonoBehaviour
{
	#region  Serialized Public
	// ID to listen to
	public string 			m_id = "pushableAuto";
	// Speed to go along the path
	public float 			m_speed = 1.0f;
	#endregion
	
	#region Private
	// Trigger to use
	private TriggerBase m_triggerBase;
	// Pushable object to move
	private PushableOnPath m_pushable;
	#endregion
	
	#region Private Functions
	// Add message listener
	void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	// Remove message listener
	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, BeginAutoMove);
		m_pushable = GetComponent<PushableOnPath>();
	}
	
	// Begin automove
	private void BeginAutoMove()
	{
		// The sign of m_speed picks the direction; zero starts nothing.
		if(m_speed > 0)
		{
			StartCoroutine(AutoMovePositive());
		}
		else if(m_speed < 0)
		{
			StartCoroutine(AutoMoveNegative());
		}
	}

	/// <summary>
	/// Fires the start-push and loop triggers, moves toward the path's end at 1, then fires the
	/// stop trigger.
	/// </summary>
	private IEnumerator AutoMovePositive()
	{
		m_triggerBase.Fire(m_pushable.m_triggerStartPush);
		m_triggerBase.Fire(m_pushable.m_triggerLoop);
		// Runs while below 1; the last step can carry the point past 1 by up to one frame's
		// movement.
		while(m_pushable.m_currPointOnPath < 1)
		{
			m_pushable.m_currPointOnPath += Time.deltaTime * m_speed;
			m_pushable.PutOnPath(m_pushable.m_path.nodes.ToArray());
			yield return 0;
		}
		m_triggerBase.Fire(m_pushable.m_triggerStop);
	}
	
	/// <summary>
	/// Mirrors the positive run toward 0; m_speed is negative here, so adding it lowers the point.
	/// </summary>
	private IEnumerator AutoMoveNegative()
	{
		m_triggerBase.Fire(m_pushable.m_triggerStartPull);
		m_triggerBase.Fire(m_pushable.m_triggerLoop);
		while(m_pushable.m_currPointOnPath > 0)
		{
			m_pushable.m_currPointOnPath += Time.deltaTime * m_speed;
			m_pushable.PutOnPath(m_pushable.m_path.nodes.ToArray());
			yield return 0;
		}
		m_triggerBase.Fire(m_pushable.m_triggerStop);
	}
	
	// Callback when level restores
	private void OnLevelRestore(Message m)
	{
		// Halts any move in progress; the stop trigger is fired even if no move was running.
		StopAllCoroutines();
		m_triggerBase.Fire(m_pushable.m_triggerStop);
	}
	#endregion
}
