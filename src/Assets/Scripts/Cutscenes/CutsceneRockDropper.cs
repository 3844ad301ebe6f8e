using UnityEngine;
using System.Collections;

/*
 * This is a class that drops rocks in Rock Dome during start cutscene.
 * (Also used for the boat in Canyon)
 */
public class CutsceneRockDropper : MonoBehaviour
{
	[System.Serializable]
	public class DropObject
	{
		public	Rigidbody	m_object;
		public	float		m_delayBeforeDrop;
	}
	public	DropObject[]	m_dropObjects;

	private	IEnumerator	Start  ()
	{
		while (!ScreenLoading.hasFinished)
		{
			yield return 0;
		}
		// Bodies are held in place until loading ends, so each drop delay starts from that moment.
		foreach (DropObject dropObj in m_dropObjects)
		{
			dropObj.m_object.isKinematic	= true;
			dropObj.m_object.useGravity	= false;
			
			StartCoroutine (DropRoutine (dropObj));	
		}
	}
	private	IEnumerator	DropRoutine  (DropObject dropObj)
	{
		// Each object counts its own delay, measured in frame time.
		float	ctr	= 0.0f;
		while (ctr < dropObj.m_delayBeforeDrop)
		{
			yield return 0;
			ctr	+= Time.deltaTime;
		}
		dropObj.m_object.isKinematic	= false;
		dropObj.m_object.useGravity	= true;
	}
}
