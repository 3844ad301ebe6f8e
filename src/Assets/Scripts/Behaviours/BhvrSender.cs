using UnityEngine;
using System.Collections;

/// <summary>
/// Serializable so the receiver list is editable on the sender in the inspector.
/// </summary>
[System.Serializable]
public class ReceiverElement : Element<TriggerReceiver>
{
	
}

[System.Serializable]
public class ReceiverData : ElementList<TriggerReceiver>
{
	/// <summary>
	/// Starts empty rather than null, so GetListSize returns 0 before anything is assigned.
	/// </summary>
	public ReceiverElement[] receivers = new ReceiverElement[0];
	
	public override int GetListSize()
	{
		return receivers.Length;
	}
}

[RequireComponent (typeof(TriggerBase))]
public class BhvrSender : MonoBehaviour
{
	#region Serialized Public
	// Id of trigger to listen to
	public string			m_id = "sender";
	/// <summary>
	/// When true, a level restore rewinds the sender to its first receiver.
	/// </summary>
	public bool				m_onRestoreResetReceiverIndex = true;
	#endregion

	#region Public
	public ReceiverData		receiverData;
	#endregion
	
	#region Private
	private TriggerBase		m_triggerBase;
	#endregion
	
	#region Private Functions
	private void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	private void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, Send);
	}
	
	// Sends a trigger to the target receiver
	public void Send()
	{
		// Nothing is sent when there are no receivers or the index has already reached the end.
		if(receiverData.IsEmpty() || receiverData.IsEndOfList())
		{
			return;
		}
		
		switch(receiverData.type)
		{
			case FireMode.OnePerFire:
				StartCoroutine(FireOne());
				break;
				
			case FireMode.AllSequentially:
				StartCoroutine(FireSequentially());
				break;
				
			case FireMode.AllAtOnce:
				StartCoroutine(FireAllAtOnce());
				break;
				
			default:
				break;
		}
	}
	
	// Do fire
	private IEnumerator DoFire(ReceiverElement receiver)
	{
		// Only positive delays wait; zero or negative delays fire in the same frame.
		if(receiver.delay > 0)
		{
			yield return new WaitForSeconds(receiver.delay);
		}
		
		// An unassigned slot logs a warning but still counts as fired, so the index moves past it.
		if(receiver.value == null)
		{
			Debug.LogWarning("Unassigned Receiver in " + gameObject.name + " > Sender (" + m_id +")");
		}
		else
		{
			receiver.value.Run();
		}
	}
	
	// Fire one, then advance index
	private IEnumerator FireOne()
	{
		yield return StartCoroutine(DoFire(receiverData.receivers[receiverData.Index]));
		
		receiverData.AdvanceIndex();
		
		if(receiverData.IsEndOfList())
		{
			Complete();
		}
	}
	
	// Fire sequentially till the end of list
	private IEnumerator FireSequentially()
	{
		// The inner loop stops at the end of the list, or early if the type changes mid-run; the
		// outer loop repeats only for AutoLoop.
		do
		{
			do
			{
				yield return StartCoroutine(DoFire(receiverData.receivers[receiverData.Index]));
				receiverData.AdvanceIndex();
			}
			while(receiverData.IsEndOfList() == false && receiverData.type == FireMode.AllSequentially);
			
			// For AutoLoop, Complete resets the index, which lets the outer loop start over.
			Complete();
		}
		while(receiverData.loop == LoopMode.AutoLoop);
	}
	
	// Fire a single element at a time, wait till last element is completed
	private IEnumerator FireSingleBroadcast(int index)
	{
		yield return StartCoroutine(DoFire(receiverData.receivers[index]));
		receiverData.AdvanceIndex();
	}
	
	// Fire all targets at once
	private IEnumerator FireAllAtOnce()
	{
		do
		{
			for(int i = 0; i < receiverData.GetListSize(); ++i)
			{
				// All receivers start together, each with its own delay, and each advances the
				// shared index when it finishes.
				StartCoroutine(FireSingleBroadcast(i));
			}
			
			// Waits until the finished receivers have advanced the index to the end of the list.
			do
			{
				yield return null;
			}
			while(receiverData.IsEndOfList() == false);
			
			Complete();
		}
		while(receiverData.loop == LoopMode.AutoLoop);
	}
	
	// Complete the process
	private void Complete()
	{
		switch(receiverData.loop)
		{
			// Disables the type after one run
			case LoopMode.DisableWhenDone:
				receiverData.type = FireMode.Disabled;
				break;
				
			// Resets index for next run, will be called again next fire
			case LoopMode.Replayable:
				receiverData.ResetIndex();
				break;
				
			// Resets index for next run, goes straight into another sequence
			case LoopMode.AutoLoop:
				receiverData.ResetIndex();
				break;
				
			default:
				break;
		}
	}
	
	/// <summary>
	/// Stops pending delays and sequences; the index is kept unless m_onRestoreResetReceiverIndex
	/// is set.
	/// </summary>
	private void OnLevelRestore(Message m)
	{
		StopAllCoroutines();
		
		if(m_onRestoreResetReceiverIndex)
		{
			receiverData.ResetIndex();
		}
	}
	#endregion
}
