/*
 * Scales this object through a list of target scales when its trigger id fires. Each start rewinds
 * the list and, unless m_fromStartingScale is set, snaps localScale to the first entry before
 * tweening. Each iTween completion calls OnScaleComplete, which steps the shared list according to
 * m_loopType and starts the next tween.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
/// <summary>
/// Scales the target to the specified scale size
/// </summary>
public class BhvrTransfScaleTo : MonoBehaviour
{
	public string 			m_id = "aniScale";
	public TransformTargetList	m_targetList = new TransformTargetList();
	public  iTween.EaseType		m_easeType = iTween.EaseType.linear;
	public iTween.LoopType 		m_loopType;
	public bool 				m_fromStartingScale;
	
	private TriggerBase	m_trigger;
	
	void Start()
	{
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,StartTransform);
	}
	
	public void StartTransform()
	{
		DoTransform( this.transform );
	}
	
	void SetStartScale( Transform targetTransform )
	{
		targetTransform.localScale = m_targetList.GetCurrent().target;
	}
	
	public void Scale(Transform targetTransform)
	{
		// Next runs before the tween is built, so after a rewind the first tween targets the
		// second entry. With a single entry, the clamp in GetCurrent keeps reading entry 0.
		m_targetList.Next();
		
		Hashtable paramsTable = new Hashtable();
		paramsTable.Add("id", m_id);
		paramsTable.Add("targetTransf", targetTransform);
		
		Hashtable tweenParams = new Hashtable();
		// A positive speed takes precedence; otherwise the entry's duration gives a fixed time.
		if( m_targetList.GetCurrent().speed > 0.0f )
		{
			tweenParams = iTween.Hash(
			    "name", 			m_id, 
			    "delay", 			m_targetList.GetCurrent().delay,
			    "scale", 			m_targetList.GetCurrent().target,
			    "speed",    		m_targetList.GetCurrent().speed,
			    "easetype", 		m_easeType,
			    "looptype", 		iTween.LoopType.none,
			    "oncomplete",		"OnScaleComplete",
			    "oncompleteparams", paramsTable 
			    );
		}
		else
		{
			tweenParams = iTween.Hash(
			    "name", 			m_id,
			    "delay", 			m_targetList.GetCurrent().delay,
			    "scale", 			m_targetList.GetCurrent().target,
			    "time",				m_targetList.GetCurrent().duration,
			    "easetype", 		m_easeType,
			    "looptype", 		iTween.LoopType.none,
			    "oncomplete",		"OnScaleComplete",
			    "oncompleteparams", paramsTable 
			    );
		}
		// No oncompletetarget is set, so OnScaleComplete is sent to the scaled object, which is
		// this object when started through StartTransform.
		iTween.ScaleTo(targetTransform.gameObject, tweenParams);
	}
	
	void DoTransform( Transform targetTransform )
	{
		m_targetList.Rewind();
		
		if(m_fromStartingScale == false)
		{
			SetStartScale( targetTransform );
		}
		
		Scale( targetTransform );
	}
	
	void OnScaleComplete(Hashtable tableParams)
	{
		string id = (string) tableParams["id"];
		Transform targetTransform = (Transform) tableParams["targetTransf"];
		// Completions whose id belongs to another component are ignored.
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
				Scale( targetTransform );
			}
			break;
			
		case iTween.LoopType.loop:
			// Loop option: move it back to the beginning
			if( m_targetList.isEndOfList() )
			{
				m_targetList.Rewind();
				SetStartScale( targetTransform );
			}
			Scale( targetTransform );
			break;
			
		case iTween.LoopType.pingPong:
			// Ping-pong option: move it backwards
			if( m_targetList.isEndOfList() )
			{
				// Ping-pong flips the step direction and rewinds to the opposite end before
				// stepping back.
				m_targetList.ReverseIncrement();
				m_targetList.Rewind();
			}
			
			Scale( targetTransform );
			break;
		}
	}
}
