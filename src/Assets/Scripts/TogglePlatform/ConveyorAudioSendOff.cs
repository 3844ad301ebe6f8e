/*
 * Plays a timed conveyor sound: power-up and loop-start cues fire on the TriggerBase, then after
 * the given duration loop-stop and power-down fire. Each StartPlay call runs its own coroutine, so
 * overlapping calls interleave their cues.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(TriggerBase))]
[RequireComponent (typeof(AudioSource))]
public class ConveyorAudioSendOff : MonoBehaviour 
{
	public string m_idPowerUp = "powerUp";
	public string m_idPowerDown = "powerDown";
	public string m_idLoopStart = "loopStart";
	public string m_idLoopStop = "loopStop";
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	public void StartPlay(float duration)
	{
		StartCoroutine(Play(duration));
	}
	
	IEnumerator Play(float duration)
	{
		TriggerBase triggerBase = GetComponent<TriggerBase>();
		triggerBase.Fire(new TriggerElement(m_idPowerUp));
		triggerBase.Fire(new TriggerElement(m_idLoopStart));
		yield return new WaitForSeconds(duration);
		triggerBase.Fire(new TriggerElement(m_idLoopStop));
		triggerBase.Fire(new TriggerElement(m_idPowerDown));
	}
}
