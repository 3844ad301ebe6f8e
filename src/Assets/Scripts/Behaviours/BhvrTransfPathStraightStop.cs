/*
 * Stops a named tween on this object when its trigger id fires. It then resets every path mover on
 * the same object whose id equals that name, which returns it to its first node.
 */
using UnityEngine;

[RequireComponent(typeof(BhvrTransfPathStraight))]
[RequireComponent(typeof(TriggerBase))]
/// <summary>
/// Stops the target from moving along the node
/// </summary>
public class BhvrTransfPathStraightStop : MonoBehaviour
{
	public string		m_id = "aniMovePathStraightStop";
	public string		m_targetID;
	
	private TriggerBase	m_trigger;
	
	void Start()
	{
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,Stop);
	}
	
	void Stop()
	{
		iTween.StopByName(this.gameObject, m_targetID);
		
		BhvrTransfPathStraight[] bhvrTransfPathStraightArr = this.GetComponents<BhvrTransfPathStraight>();
		foreach ( BhvrTransfPathStraight bhvrTransfPathStraight in bhvrTransfPathStraightArr )
		{
			// Several path movers can sit on one object; only the matching ones are reset.
			if( bhvrTransfPathStraight.m_id == m_targetID )
			{
				bhvrTransfPathStraight.Reset();
			}
		}
	}
}
