using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Collider))]
public class ObstacleDetectorPlus : ObstacleDetector {
	
	/// <summary>
	/// Each collider is held at most once, so a repeated enter does not count twice and an exit for
	/// an unlisted collider changes nothing.
	/// </summary>
	List<Collider> m_obstacles = new List<Collider>();
	
	
	public void ClearObstacles ()
	{
		m_obstacles.Clear();
		m_inColliderCount = 0;
	}
	
	protected override void AddObstacle (Collider c) 
	{
		if(!m_obstacles.Contains(c))
		{
			m_obstacles.Add(c);
			m_inColliderCount++;
			
			// if a phaseable, tracks for phaseable off/on and adjust collider count accordingly
			PropertyPhaseable phaseable = c.GetComponent<PropertyPhaseable>();
			if(phaseable != null)
			{
				// While the bounds overlap, phasing on removes the collider from the count and
				// phasing off adds it back.
				StartCoroutine(TrackPhaseable(phaseable));
			}
		}
	}
	
	protected override void RemoveObstacle (Collider c)
	{
		if(m_obstacles.Contains(c))
		{
			m_obstacles.Remove(c);
			m_inColliderCount--;
		}
	}
	
	IEnumerator TrackPhaseable (PropertyPhaseable phaseable)
	{
		// remember the phase state on entering
		bool phaseActive = phaseable.IsPhaseActive;
		// track the phaseable when it is inside the trigger to adjust collider count accordingly
		while (collider.bounds.Intersects(phaseable.collider.bounds))
		{
			if(phaseable.IsPhaseActive != phaseActive)
			{
				if(phaseable.IsPhaseActive)
				{
					if(m_obstacles.Remove(phaseable.collider))
					{
						m_inColliderCount -= 1;
					}
				}
				else if(!m_obstacles.Contains(phaseable.collider))
				{
					m_obstacles.Add(phaseable.collider);
					m_inColliderCount++;
				}
				phaseActive = phaseable.IsPhaseActive;
			}
			yield return new WaitForFixedUpdate();
		}
		// upon exiting
		if(m_obstacles.Contains(phaseable.collider))
		{
			m_obstacles.Remove(phaseable.collider);
			m_inColliderCount -= 1;
		}
	}
}
