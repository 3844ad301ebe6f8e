using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The collider becomes a trigger (passable) when every counting light has all three sample rays
/// stopped by some other world object. It becomes solid again when any counting light sees it.
/// </summary>
public class PropertyPhaseable : MonoBehaviour {

	/// <summary>
	/// Equals the three rays per light, so all three must hit something that is neither a
	/// LightBlocker nor this collider.
	/// </summary>
	const int MIN_RAYS_HIT_TO_ACTIVATE = 3;
	const string TAG_LIGHTBLOCKER = "LightBlocker";

	public Renderer m_phasingOffEffectRenderer;
	public List<GameObject> m_lightObjects = new List<GameObject>();
	public float m_minTop = 1.0f;
	public float m_minLeft = 0.8f;
	public float m_minRight = 0.8f;
	public string m_idAudioActivate = "audioOn";
	public string m_idAudioDeactivate = "audioOff";

	List<LightHitFromPoint> m_lights = new List<LightHitFromPoint>();
	bool m_bInitialEnable = true;
	Vector3 m_minShadowPtMid = Vector3.zero;
	Vector3 m_minShadowPtLeft = Vector3.zero;
	Vector3 m_minShadowPtRight = Vector3.zero;
	/// <summary>
	/// While any echo is tracked, the light checks are skipped and invisibleFromLights stays true,
	/// so the phase activates.
	/// </summary>
	int m_echoesTracked = 0;
	TriggerBase m_triggerBase;
	TriggerElement m_teAudioActivate;
	TriggerElement m_teAudioDeactivate;
	CameraMain m_camMain;
	SystemConstants.CbNoParam m_cbOnPhaseEnable;
	SystemConstants.CbNoParam m_cbOnPhaseDisable;


	void OnEnable ()
	{
		Messenger.Listen(typeof(MessageShadowEchoCreated), OnShadowEchoCreate);
	}
	
	void OnDisable ()
	{
		Messenger.Remove(typeof(MessageShadowEchoCreated), OnShadowEchoCreate);
		// the echoes' tracking stops with the object
		m_echoesTracked = 0;
	}

	void Start ()
	{
		foreach(GameObject go in m_lightObjects)
		{
			if(go == null)
			{
				// A null entry disables the whole component. A light without LightHitFromPoint is
				// only skipped with a warning.
				enabled = false;
				Debug.LogWarning("[PropertyPhaseable] No Lights assigned to "+name);
				return;
			}

			LightHitFromPoint lhfp = go.GetComponentInChildren<LightHitFromPoint>();
			if(lhfp)
			{
				m_lights.Add(lhfp);
			}
			else
			{
				Debug.LogWarning("[PropertyPhaseable] Did not find Light component in "+gameObject.name);
			}
		}

		m_minShadowPtMid = this.transform.position;
		m_minShadowPtLeft = this.transform.position;
		m_minShadowPtRight = this.transform.position;

		// The three sample points sit at height m_minTop: one at the centre and one to each side
		// along local right. With the defaults they are 1.0 up and 0.8 to each side. They are
		// fixed at Start.
		m_minShadowPtMid.y = m_minShadowPtLeft.y = m_minShadowPtRight.y = m_minTop;
		m_minShadowPtLeft += -this.transform.right * m_minLeft;
		m_minShadowPtRight += this.transform.right * m_minRight;
		
		m_triggerBase = GetComponent<TriggerBase>();
		
		m_teAudioActivate = new TriggerElement(m_idAudioActivate);
		m_teAudioDeactivate = new TriggerElement(m_idAudioDeactivate);
		m_camMain = Camera.main.transform.parent.GetComponent<CameraMain>();
	}
	
	/// <summary>
	/// minPt is the top it is still rendered. based on it, check if we already passed it
	/// if yes, keep it phased off (isTrigger true) but turn renderer off
	/// </summary>
	void FixedUpdate ()
	{
		// add in 3 raycast checks to prevent improper phase cases (i.e. character is seeing it even though it's covering) 
		// assume not visible from any light
		bool invisibleFromLights = true; 

		// go through each light and check if all are blocked
		if(m_echoesTracked == 0)
		{
			int numLightsThatCount = 0;
			foreach(LightHitFromPoint lhfp in m_lights) 
			{
				if(!lhfp.light.enabled)			continue;											// skip if disabled
				// A light counts only if the centre point is within its range and inside its cone,
				// which means the dot product exceeds LightCosAngle.
				if(Vector3.Distance(m_minShadowPtMid, lhfp.transform.position) >= lhfp.LightRange) 	continue;	// do not count when too far 
				
				Vector3 lightForward = lhfp.transform.forward;
				Vector3 toMinShadowPtMid = (m_minShadowPtMid - lhfp.transform.position).normalized;
				
				if(Vector3.Dot(lightForward,toMinShadowPtMid) <= lhfp.LightCosAngle) 													continue;	// do not count when lights don't hit
				
				RaycastHit hitInfoMid;
				RaycastHit hitInfoLeft;
				RaycastHit hitInfoRight;
				
				// The && short-circuits. If the centre ray hits nothing, the side rays are not
				// cast and the light is not counted.
				if(Physics.Linecast(lhfp.transform.position,m_minShadowPtMid, out hitInfoMid, Settings.LAYERMASK_WORLD_ONLY)
				&& Physics.Linecast(lhfp.transform.position,m_minShadowPtLeft, out hitInfoLeft, Settings.LAYERMASK_WORLD_ONLY)
				&& Physics.Linecast(lhfp.transform.position,m_minShadowPtRight, out hitInfoRight, Settings.LAYERMASK_WORLD_ONLY))
				{
					int lightBlockerHitCount = 0;
					int raycastHitCount = 0;

					// check collider
					CheckRayHit(hitInfoMid, lhfp.transform.position, m_minShadowPtMid, ref lightBlockerHitCount, ref raycastHitCount);
					CheckRayHit(hitInfoLeft, lhfp.transform.position, m_minShadowPtLeft, ref lightBlockerHitCount, ref raycastHitCount);
					CheckRayHit(hitInfoRight, lhfp.transform.position, m_minShadowPtRight, ref lightBlockerHitCount, ref raycastHitCount);

					// a light whose rays all hit light blockers does not count
					if(lightBlockerHitCount != 3)
					{
						numLightsThatCount++;
						if(raycastHitCount < MIN_RAYS_HIT_TO_ACTIVATE)
							invisibleFromLights = false;
					}
				}
				// a ray reaches its point without hitting anything
				else
				{
					Debug.DrawLine(lhfp.transform.position,m_minShadowPtMid,Color.yellow);
					Debug.DrawLine(lhfp.transform.position,m_minShadowPtLeft,Color.yellow);
					Debug.DrawLine(lhfp.transform.position,m_minShadowPtRight,Color.yellow);
				}
				
			} // end of foreach(LightHitFromPoint lhfp in m_lights)
			// no lights
			if(numLightsThatCount == 0)
			{
				invisibleFromLights = false;
			}
		} // end of if(m_echoesTracked == 0)
		// now use invisibleFromLights as the main variable for this phasing logic
		// do not change if phase is decativated, and character is still visible from any light
		if((!this.collider.isTrigger || m_bInitialEnable)
		&& invisibleFromLights)
		{
			ActivatePhase();
		}
		// do not change if phase is activated, and character is visible from any lights
		else if((this.collider.isTrigger || m_bInitialEnable)
			 && !invisibleFromLights)
		{
			DeactivatePhase();
		}
		m_bInitialEnable = false;
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="PropertyPhaseable"/> IsPhased.
	/// </summary>
	/// <value> <c>true</c> if isTrigger; otherwise, <c>false</c>. </value>
	public bool IsPhaseActive
	{
		get{ return this.collider.isTrigger; }
	}


	
	void ActivatePhase ()
	{
		// passable/trigger
		this.collider.isTrigger = true;
		// turn off effect
		m_phasingOffEffectRenderer.enabled = false;
		// fire trigger
		if(!m_camMain.IsInMenu
		&& false == m_camMain.IsPanning)		m_triggerBase.Fire(m_teAudioActivate);
		// notify observers of phase
		new MessageShadowPhase(true, this);
	}
	
	void DeactivatePhase ()
	{
		this.collider.isTrigger = false;
		m_phasingOffEffectRenderer.enabled = true;
		if(!m_camMain.IsInMenu
		&& false == m_camMain.IsPanning)		m_triggerBase.Fire(m_teAudioDeactivate);
		// notify observers of phase
		new MessageShadowPhase(false, this);
	}
	
	void CheckRayHit (RaycastHit hitInfo, Vector3 sourcePt, Vector3 destPt, ref int lightBlockerHitCount, ref int raycastHitCount)
	{
		// Only called after a successful linecast, so hitInfo.collider is set.
		Debug.DrawLine(sourcePt, hitInfo.point, Color.yellow);
		// if light blocker, increment value
		if(hitInfo.collider.gameObject.tag == TAG_LIGHTBLOCKER)
		{
			lightBlockerHitCount++;
		}
		// if it is us (self collider), do nothing
		else if(hitInfo.collider == this.collider)
		{
			Debug.DrawLine(sourcePt, hitInfo.point, Color.yellow);
		}
		// otherwise
		else
		{
			raycastHitCount++;
			Debug.DrawLine(hitInfo.point, destPt, Color.green);
		}
	}

	// if there is an echo, check
	void OnShadowEchoCreate (Message m)
	{
		MessageShadowEchoCreated msec = (MessageShadowEchoCreated)m;

		if(msec.LightHitSource != null)
		{
			// The echo is tracked only if its light is one of ours and in range, and all three
			// rays first hit the blocking object.
			if(msec.LightHitSource is LightHitFromPoint 
			&& m_lights.Contains(msec.LightHitSource as LightHitFromPoint)
			&& Vector3.Distance(msec.LightHitSource.transform.position, m_minShadowPtMid) < msec.LightHitSource.light.range)
			{
				RaycastHit hitInfoMid;
				RaycastHit hitInfoLeft;
				RaycastHit hitInfoRight;
				
				if(Physics.Linecast(msec.LightHitSource.transform.position,m_minShadowPtMid, out hitInfoMid, Settings.LAYERMASK_WORLD_ONLY)
				&& Physics.Linecast(msec.LightHitSource.transform.position,m_minShadowPtLeft, out hitInfoLeft, Settings.LAYERMASK_WORLD_ONLY)
				&& Physics.Linecast(msec.LightHitSource.transform.position,m_minShadowPtRight, out hitInfoRight, Settings.LAYERMASK_WORLD_ONLY)
				&& (hitInfoMid.collider == msec.BlockingObject.collider)
				&& (hitInfoLeft.collider == msec.BlockingObject.collider)
				&& (hitInfoRight.collider == msec.BlockingObject.collider))
				{
					StartCoroutine(TrackEcho(msec.EchoObject));
				}
			}
		}
	}

	IEnumerator TrackEcho (GameObject echoGob)
	{
		m_echoesTracked++;
		
		// A destroyed GameObject compares equal to null, so the count drops once the echo is
		// destroyed.
		while(echoGob != null)
		{
			yield return 0;
		}
		
		m_echoesTracked--;
	}
}
