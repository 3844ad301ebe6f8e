/*
 * Rotates this object, or whichever object fired the trigger, through a list of target rotations
 * with one iTween per entry. Each completion returns to OnRotateComplete on this object, which
 * steps the shared TransformTargetList by m_loopType and starts the next tween. Unless
 * m_fromStartingPosition is set, the target first snaps to the current entry.
 */
using System.Collections;
using UnityEngine;
 
[RequireComponent(typeof(TriggerBase))]
public class BhvrTransfRotateTo : MonoBehaviour
{
	public string 				m_id = "aniRotateTo";
	public TransformTargetList	m_targetList = new TransformTargetList();
	public iTween.EaseType 		m_easeType = iTween.EaseType.linear;
	public iTween.LoopType 		m_loopType;
	public bool					m_runOnTriggerer;
	public bool 				m_fromStartingPosition;
	public bool					m_inLocalSpace;
	
	private TriggerBase	m_trigger;
	
	void Start()
	{
		m_trigger = GetComponent<TriggerBase>();
		if( m_runOnTriggerer )
		{
			m_trigger.AddFireWithTriggererCallBack(m_id, StartTransformOnTriggerer);
		}
		else
		{
			m_trigger.AddFireCallBack(m_id,StartTransform);
		}
	}
	
	void SetStartRotation( Transform targetTransform )
	{
		if (m_inLocalSpace)
		{
			targetTransform.localRotation = Quaternion.Euler( m_targetList.GetCurrent().target );
		}
		else
		{
			targetTransform.rotation = Quaternion.Euler(m_targetList.GetCurrent().target);
		}
	}
	
	public void StartTransform()
	{
		DoRotate( this.transform );
	}
	
	void StartTransformOnTriggerer(GameObject triggerer)
	{
		DoRotate( triggerer.transform );
	}
	
	void DoRotate( Transform targetTransform )
	{
		if(m_fromStartingPosition==false)
		{
			SetStartRotation( targetTransform );
		}
		
		Rotate( targetTransform );
	}
	
	void Rotate( Transform targetTransform )
	{
		// Advancing before reading sends the tween to the entry after the one snapped to; for
		// example, from index 0 the first tween targets entry 1.
		m_targetList.Next();
		
		Hashtable paramsTable = new Hashtable();
		paramsTable.Add("id", m_id);
		paramsTable.Add("targetTransf", targetTransform);
		
		// A positive speed wins over duration; otherwise the entry's duration sets a fixed time.
		// iTween looping is off because OnRotateComplete does the looping.
		if( m_targetList.GetCurrent().speed > 0.0f )
		{
			// The completion target is this object, so the callback reaches this component even
			// when the tween runs on the triggerer.
			iTween.RotateTo( targetTransform.gameObject, iTween.Hash(
			    "name", 			m_id, 
			    "delay", 			m_targetList.GetCurrent().delay,
			    "rotation", 		m_targetList.GetCurrent().target,
			    "speed",    		m_targetList.GetCurrent().speed,
			    "easetype", 		m_easeType,
			    "looptype", 		iTween.LoopType.none,
				"islocal",			m_inLocalSpace,
			    "oncomplete",		"OnRotateComplete",
			    "oncompletetarget",	gameObject,
			    "oncompleteparams", paramsTable 
			    ) );
		}
		else
		{
			iTween.RotateTo( targetTransform.gameObject, iTween.Hash(
			    "name", 			m_id,
			    "delay", 			m_targetList.GetCurrent().delay,
			    "rotation", 		m_targetList.GetCurrent().target,
			    "time",				m_targetList.GetCurrent().duration,
			    "easetype", 		m_easeType,
			    "looptype", 		iTween.LoopType.none,
				"islocal",			m_inLocalSpace,
			    "oncomplete",		"OnRotateComplete",
			    "oncompletetarget",	gameObject,
			    "oncompleteparams", paramsTable 
			    ) );
		}
	}
	
	void OnRotateComplete(Hashtable tableParams)
	{
		string id = (string) tableParams["id"];
		
		Transform targetTransform = (Transform) tableParams["targetTransf"];
		// Completions carrying another component's id are ignored.
		if( id != m_id )
			return;
		
		switch( m_loopType )
		{
		case iTween.LoopType.none:
			// None option: Set back to the start position
			if( m_targetList.isEndOfList() )
			{
				m_targetList.Rewind();
			}
			else
			{
				Rotate( targetTransform );
			}
			break;
			
		case iTween.LoopType.loop:
			// Loop option: move it back to the beginning
			if( m_targetList.isEndOfList() )
			{
				m_targetList.Rewind();
				SetStartRotation(targetTransform );
			}
			Rotate( targetTransform );
			break;
			
		case iTween.LoopType.pingPong:
			// Ping-pong option: move it backwards
			if( m_targetList.isEndOfList() )
			{
				// Ping-pong flips the step direction, then rewinds to the new start. With three
				// entries, reaching index 2 flips to -1 and rewinds to 2, and Rotate then steps to
				// entry 1.
				m_targetList.ReverseIncrement();
				m_targetList.Rewind();
			}
			
			Rotate( targetTransform );
			break;
		}
	}
}
