/*
 * Ties the send-off action to a one-press switch and its cooldown bar. The switch starts locked
 * with an empty bar; loading fills the bar and unlocks the switch, and unloading drains the bar
 * and locks it. After a fire, the bar drains once the switch cooldown has elapsed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof(TriggerBase))]
public class ConveyorMainSendOff : ConveyorMainBase 
{
	public string m_triggerActionID;
	public SwitchMainOnePress m_switchMain;
	public ConveyorAudioSendOff m_audio;
	private SwitchCooldownBar m_cooldownBar;
	
	public float m_loadBarFillDuration = 0.5f;
	
	protected override void Start()
	{
		base.Start();
		m_triggerBase.AddFireCallBack(m_triggerActionID, Fire);
		if(m_switchMain != null)
		{
			m_switchMain.m_bLocked = true;
			
			m_cooldownBar = m_switchMain.GetComponentInChildren<SwitchCooldownBar>();
			m_cooldownBar.SetToPercentage(0.0f);
		}
	}
	
	protected override void OnLoad()
	{
		base.OnLoad();
		
		m_cooldownBar.StartCooldown(m_loadBarFillDuration, true);
		m_switchMain.m_bLocked = false;
	}
	
	protected override void OnUnload()
	{
		base.OnUnload();
		
		m_cooldownBar.StartCooldown(m_loadBarFillDuration, false);
		m_switchMain.m_bLocked = true;
	}
	
	protected override void NotReady()
	{
		// The not-ready feedback plays only while the switch has no cooldown running.
		if(m_switchMain.CooldownPercentage() == 0f)
		{
			base.NotReady();
			StartCoroutine(m_cooldownBar.AnimateFailPartialFill());
		}
	}
	
	void Fire()
	{
		m_conveyorAction.FireAction();
		// The audio loop lasts the action's travel time, so m_conveyorAction must be a
		// ConveyorActionSendOff or this cast throws.
		m_audio.StartPlay(((ConveyorActionSendOff)m_conveyorAction).m_timeToTravel);
		StartCoroutine(PostFireUnloadBarAnim());
	}
	
	IEnumerator PostFireUnloadBarAnim()
	{
		yield return new WaitForSeconds(m_switchMain.m_cooldown);
		m_cooldownBar.StartCooldown(m_loadBarFillDuration, false);
	}
}
