/*
 * Counts colliders in m_layer that enter and leave this object's trigger. Trigger colliders are
 * skipped unless m_includeIsTrigger is set. Subclasses can override AddObstacle and RemoveObstacle
 * to change how the count is kept.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ObstacleDetector : MonoBehaviour {

	public LayerMask m_layer = Settings.LAYERMASK_WORLD_ONLY | Settings.LAYERMASK_CHARACTER_ONLY;
	public bool m_includeIsTrigger;
	
	/// <summary>
	/// Plain increments and decrements, so a repeated enter without a matching exit skews the
	/// count.
	/// </summary>
	protected int m_inColliderCount;
	

	void OnTriggerEnter(Collider other) 
	{
		if(Utility.isObjectInLayer(other.gameObject, m_layer))
		{
			if(m_includeIsTrigger || (!m_includeIsTrigger && !other.isTrigger))
			{
				AddObstacle(other);
			}
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(Utility.isObjectInLayer(other.gameObject, m_layer))
		{
			if(m_includeIsTrigger || ((!m_includeIsTrigger) && !other.isTrigger))
			{
				RemoveObstacle(other);
			}
		}
	}
	
	public bool HasObstaclesInCollider
	{
		get{ return m_inColliderCount > 0; }
	}
	public int ObstacleCount
	{
		get { return m_inColliderCount; }
	}
	
	
	protected virtual void AddObstacle (Collider c)
	{
		m_inColliderCount++;
	}
	
	protected virtual void RemoveObstacle (Collider c)
	{
		m_inColliderCount--;
	}
}
