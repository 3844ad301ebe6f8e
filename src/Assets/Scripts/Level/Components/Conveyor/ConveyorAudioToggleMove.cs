/*
 * Relays conveyor audio cues by firing named trigger IDs on the TriggerBase found in Start.
 * Starting fires power-up then loop start, stopping fires loop stop then power-down, and
 * PlayNotReady fires a single not-ready cue.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
[RequireComponent (typeof(TriggerBase))]
public class ConveyorAudioToggleMove : MonoBehaviour
{
	private TriggerBase m_triggerBase;
	public string m_idPowerUp = "powerUp";
	public string m_idPowerDown = "powerDown";
	public string m_idLoopStart = "loopStart";
	public string m_idLoopStop = "loopStop";
	public string m_idLoopNotReady = "notReady";
	
	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
	}
	
	public void StartPlay()
	{
		m_triggerBase.Fire(new TriggerElement(m_idPowerUp));
		m_triggerBase.Fire(new TriggerElement(m_idLoopStart));
	}
	
	public void StopPlay()
	{
		m_triggerBase.Fire(new TriggerElement(m_idLoopStop));
		m_triggerBase.Fire(new TriggerElement(m_idPowerDown));
	}
	
	public void PlayNotReady()
	{
		m_triggerBase.Fire(new TriggerElement(m_idLoopNotReady));
	}
	
	
	
}
