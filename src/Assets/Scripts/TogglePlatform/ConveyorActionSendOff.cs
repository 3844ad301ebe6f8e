/*
 * Sends the loaded object along an iTween path in m_timeToTravel seconds, while a second coroutine
 * turns the object to face its motion. During the final m_rotationCorrectionDuration seconds, that
 * coroutine eases it into an axis-aligned heading toward the last node. A level restore message
 * stops both coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(iTweenPath))]
public class ConveyorActionSendOff : ConveyorActionBase {
	
	protected Vector3[] m_pathNodes;
	
	public float m_timeToTravel = 5f;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;
	public float m_rotationCorrectionDuration = 1.0f;
	
	void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	protected virtual void Start()
	{
		m_pathNodes = GetComponent<iTweenPath>().nodes.ToArray();
	}
	
	protected override void Action()
	{
		StartCoroutine(SendOff(m_loadedObject));
		// SendOff runs up to its first yield inside StartCoroutine, so iTween.MoveTo has already
		// added the iTween component that OrientToDirection looks up.
		StartCoroutine(OrientToDirection(m_loadedObject.transform));
	}
	
	virtual protected IEnumerator SendOff(GameObject loadedGob)
	{
		FocusGetter focusGetter = loadedGob.GetComponentInChildren<FocusGetter>();
		if(focusGetter != null)
			focusGetter.SetEnableFocus(false);
		iTween.MoveTo(loadedGob, iTween.Hash("path", m_pathNodes, "time", m_timeToTravel, "looktime", 0, "movetopath", false, "orienttopath", false, "easetype", m_easeType));
		yield return new WaitForSeconds(m_timeToTravel);
		
		if(focusGetter != null)
			focusGetter.SetEnableFocus(true);
	}
	
	IEnumerator OrientToDirection(Transform t)
	{
		Vector3 lastDirectionBeforeCorrection = Vector3.zero;
		Vector3 finalDirection = Vector3.zero;
		iTween itween = t.GetComponent<iTween>();
		Vector3 prevPos = t.position;
		Vector3 dirForward = t.position - prevPos;
		float ctr = m_timeToTravel;
		// The loop ends once iTween removes its component at the end of the move. ctr counts down
		// from the travel time; with 5 seconds and a 1-second correction, blending starts after 4
		// seconds and is 75% toward finalDirection when ctr is 0.25.
		while(itween != null)
		{
			if(ctr < m_rotationCorrectionDuration)
			{
				if(finalDirection == Vector3.zero)
				{
					lastDirectionBeforeCorrection = dirForward;
					finalDirection = Utility.AlignVectorToXorZAxes(m_pathNodes[m_pathNodes.Length-1] - t.transform.position);
				}
				dirForward = Vector3.Lerp(lastDirectionBeforeCorrection, finalDirection, (m_rotationCorrectionDuration - ctr) / m_rotationCorrectionDuration);
			}
			else
				dirForward = t.position - prevPos;
			if(dirForward != Vector3.zero)
				t.forward = dirForward;
			prevPos = t.position;
			yield return new WaitForFixedUpdate();
			ctr -= Time.deltaTime;
		}
			t.forward = finalDirection;
	}
	
	void OnLevelRestore(Message m)
	{
		StopAllCoroutines();
	}
}
