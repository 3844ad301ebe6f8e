/*
 * Variant that moves the object straight from node to node at a fixed speed and does no
 * orientation.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(iTweenPath))]
public class ConveyorActionSendOffNoPath : ConveyorActionSendOff {
	
	private float m_speed = 5f;
	
	protected override void Start () 
	{
		base.Start();
		float totalDistance = 0f;
		for(int i = 0; i < m_pathNodes.Length - 1; i++)
		{
			totalDistance += Vector3.Distance(m_pathNodes[i], m_pathNodes[i + 1]);
		}
		
		// Travel time is path length over speed; for example, 20 units at 5 gives 4 seconds.
		// ConveyorMainSendOff uses this value as the audio duration.
		m_timeToTravel = totalDistance / m_speed;
	}
	
	protected override void Action()
	{
		StartCoroutine(SendOff(m_loadedObject));
	}
	
	protected override IEnumerator SendOff(GameObject loadedGob)
	{
		FocusGetter focusGetter = loadedGob.GetComponentInChildren<FocusGetter>();
		if(focusGetter != null)
			focusGetter.SetEnableFocus(false);
		for(int i = 0; i < m_pathNodes.Length; i++)
		{
			Vector3 currTarget = m_pathNodes[i];
			iTween.MoveTo(loadedGob, iTween.Hash("position", currTarget, "speed", m_speed, "easetype", m_easeType));
			// Each node is a separate tween, and the next one starts only after the object reaches
			// this target.
			while(loadedGob.transform.position != currTarget)
			{
				yield return new WaitForFixedUpdate();
			}
		}
		
		if(focusGetter != null)
			focusGetter.SetEnableFocus(true);
	}
}
