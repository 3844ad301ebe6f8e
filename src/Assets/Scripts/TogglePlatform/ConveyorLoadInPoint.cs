/*
 * Detects one object resting on a trigger and reports load and unload through multicast callbacks.
 */
using UnityEngine;

[RequireComponent (typeof(Collider))]
public class ConveyorLoadInPoint : MonoBehaviour 
{
	private GameObject m_loadedObject;
	private SystemConstants.CbNoParam m_cbOnLoad;
	private SystemConstants.CbNoParam m_cbOnUnload;
	
	public float m_minRange = 0.01f;
	public LayerMask m_mask = Settings.LAYERMASK_WORLD_ONLY;
	
	void OnTriggerStay(Collider other)
	{
			// An object loads only if none is held, it is in m_mask, and its pivot is within
			// m_minRange of the collider's bounds center, so objects just passing through the
			// trigger are ignored.
			if(m_loadedObject == null && Utility.isObjectInLayer(other.gameObject, m_mask) && 
				Vector3.Distance(other.gameObject.transform.position, collider.bounds.center) <= m_minRange)
			{
				m_loadedObject = other.gameObject;
				if(m_cbOnLoad != null)
					m_cbOnLoad();
			}
	}
	
	void OnTriggerExit(Collider other)
	{
		// Only the exit of the held object unloads it; other objects leaving have no effect.
		if(Utility.isObjectInLayer(other.gameObject, m_mask) && other.gameObject == m_loadedObject)
		{
			m_loadedObject = null;
			if(m_cbOnUnload != null)
				m_cbOnUnload();
		
		}
	}
	
	public GameObject GetLoadedObject()
	{
		return m_loadedObject;
	}
	
	public void AddOnLoadCallback(SystemConstants.CbNoParam cb)
	{
		m_cbOnLoad += cb;
	}
	
	public void AddOnUnloadCallback(SystemConstants.CbNoParam cb)
	{
		m_cbOnUnload += cb;
	}
}
