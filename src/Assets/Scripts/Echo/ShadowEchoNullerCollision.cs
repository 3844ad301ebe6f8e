/*
 * When a shadow mesh's collider enters this trigger, marks its ShadowEchoMesh to dissolve, stops
 * it casting shadows, removes it from the manager's list and has the manager clean up echoes, then
 * fires the audio trigger and posts a nullify message.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class ShadowEchoNullerCollision : MonoBehaviour 
{
	public string m_idAudio = "audio";
	private TriggerBase m_triggerBase;
	private TriggerElement m_triggerAudio;

	private void Start()
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerAudio = new TriggerElement(m_idAudio);
	}

	private void OnTriggerEnter(Collider other)
	{
		// if mesh collider && has parent
		if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_WORLD_ONLY) && other.transform.parent != null)
		{
			ShadowEchoMesh echoMesh = other.transform.parent.GetComponent<ShadowEchoMesh>();
			if (echoMesh != null)
			{
				// The flag is set before CleanUpEchoes, so it is already in place if the mesh is
				// removed there.
				echoMesh.m_dissolve = true;
				echoMesh.renderer.castShadows = false;
				// remove from mgr list
				MgrShadowEcho.Instance.RemoveShadowEchoable(other.transform.parent.gameObject);
				MgrShadowEcho.Instance.CleanUpEchoes();

				m_triggerBase.Fire(m_triggerAudio);
				new MessageShadowEchoNullify();
			}
		}
	}
}
