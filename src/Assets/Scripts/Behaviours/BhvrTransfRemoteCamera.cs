using UnityEngine;

/// <summary>
/// Can be used to take control of the camera acting as a proxy.
/// Calling a specific animation id, it can then transform a remote camera.
/// </summary>
public class BhvrTransfRemoteCamera : MonoBehaviour 
{
	public string		m_id = "aniRemoteMoveTo";
	public GameObject 	m_targetObject;
	public Vector3		m_targetPosition;
	public float 		m_duration = 2f;
	public iTween.EaseType m_easeType = iTween.EaseType.linear;
	
	private TriggerBase	m_trigger;
	
	void Start()
	{
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,StartRemoteTransform);
	}
	
	/// <summary>
	/// Overwrites the first target of the remote BhvrTransfMoveTo and starts it. m_targetObject
	/// must carry that component, and its list must hold at least one entry.
	/// </summary>
	void StartRemoteTransform()
	{
		BhvrTransfMoveTo bhvrTransfMoveTo = m_targetObject.GetComponent<BhvrTransfMoveTo>();
		bhvrTransfMoveTo.m_targetList.targets[0].target = m_targetPosition;
		bhvrTransfMoveTo.m_targetList.targets[0].duration = m_duration;
		bhvrTransfMoveTo.m_fromStartingPosition = true;
		bhvrTransfMoveTo.m_easeType = m_easeType;
		bhvrTransfMoveTo.StartTransform();
	}
}
