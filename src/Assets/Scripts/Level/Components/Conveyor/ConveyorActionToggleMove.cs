/*
 * Moves a loaded object along an iTween path as a fraction of the path, from 0 to 1, while the
 * DoUpdate coroutine runs. Action starts a run when an object is loaded and none is on the path;
 * later calls restore acceleration after Decelerate. In the last m_lastPercentage of the path, the
 * object turns toward an axis-aligned heading, and then Reset frees the path for the next object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof(iTweenPath))]
public class ConveyorActionToggleMove : ConveyorActionBase
{	
	/// <summary>
	/// Fraction of the path covered, as passed to iTween.PutOnPath; speed and acceleration are also
	/// in path fractions per second.
	/// </summary>
	protected float m_currDistance;
	protected float m_currSpeed;
	protected float m_currAccel;
	protected GameObject m_objectOnPath;
	
	protected Vector3[] m_pathNodes;
	
	private float LOOK_AHEAD = 0.01f;
	
	public float m_acceleration = 0.1f;
	public float m_deceleration = -1.0f;
	public float m_maxSpeed = 0.1f;
	public float m_lastPercentage = 0.05f;
	
	void Start()
	{
		m_pathNodes = GetComponent<iTweenPath>().nodes.ToArray();
		Reset();
	}
	
	public bool IsOnPath
	{
		get{ return m_objectOnPath != null; }	
	}
	
	protected override void Action()
	{
		if(m_loadedObject != null && m_objectOnPath == null)
		{
			m_objectOnPath = m_loadedObject;
			StartCoroutine(DoUpdate());
		}
		else if(m_objectOnPath != null)
		{
			m_currAccel = m_acceleration;
		}
		else
			Debug.Log("nothing loaded/on path");
	}
	
	public void Decelerate()
	{
		if(m_objectOnPath != null)
			m_currAccel = m_deceleration;
	}
	
	private void Reset()
	{
		m_currDistance = 0;
		m_currSpeed = 0;
		m_currAccel = 0;
		m_objectOnPath = null;
	}
	
	IEnumerator DoUpdate()
	{
		FocusGetter focusGetter = m_objectOnPath.GetComponentInChildren<FocusGetter>();
		if(focusGetter != null)
			focusGetter.SetEnableFocus(false);
		m_currAccel = m_acceleration;
		// With the defaults, speed rises by 0.1 per second up to the 0.1 cap, so full speed comes
		// after 1 second and the path takes about 10 seconds. A deceleration of -1 clamps speed to
		// 0, which halts the object while this loop keeps waiting.
		while(m_currDistance < 1 - m_lastPercentage)
		{
			yield return new WaitForFixedUpdate();
			m_currSpeed += m_currAccel * Time.deltaTime;
			m_currSpeed = Mathf.Clamp(m_currSpeed, 0, m_maxSpeed);
			m_currDistance += m_currSpeed * Time.deltaTime;
			if(m_currDistance > 1)
				m_currDistance = 1;
			iTween.PutOnPath(m_objectOnPath, m_pathNodes, m_currDistance);
			FaceAhead();
		}
		
		Vector3 lastDirectionBeforeCorrection = m_objectOnPath.transform.forward;
		Vector3 finalDirection = Utility.AlignVectorToXorZAxes(lastDirectionBeforeCorrection);
		while(m_currDistance < 1)
		{
			// The lerp factor is 0 at 1 - m_lastPercentage and 1 at the end; with 0.05, a distance
			// of 0.975 gives 0.5. Speed is no longer updated here, so Decelerate has no effect on
			// this last stretch.
			Vector3 dirForward = Vector3.Lerp(lastDirectionBeforeCorrection, finalDirection, 1 - (1 - m_currDistance) / m_lastPercentage);
			if(dirForward != Vector3.zero)
				m_objectOnPath.transform.forward = dirForward;
			yield return new WaitForFixedUpdate();
			m_currDistance += m_currSpeed * Time.deltaTime;
			if(m_currDistance > 1)
			{
				m_currDistance = 1;
				m_objectOnPath.transform.forward = finalDirection;
			}
			iTween.PutOnPath(m_objectOnPath, m_pathNodes, m_currDistance);
		}
		
		Reset();
		if(focusGetter != null)
			focusGetter.SetEnableFocus(true);
	}
	
	void FaceAhead()
	{
		Vector3 ahead = iTween.PointOnPath(m_pathNodes, m_currDistance + LOOK_AHEAD);
		m_objectOnPath.transform.forward = ahead - m_objectOnPath.transform.position;
	}
}
