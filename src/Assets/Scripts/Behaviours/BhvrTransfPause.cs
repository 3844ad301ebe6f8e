/*
 * Toggles iTween animations on this object and its children. An enabled iTween component is paused
 * and a disabled one resumed; with no component, nothing happens.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class BhvrTransfPause : MonoBehaviour 
{
    public string m_id = "aniPause";
		
	private TriggerBase	m_trigger;
	
	void Start()
	{
		m_trigger = this.GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id,Pause);
	}
	
	void Pause()
	{
		iTween iTweenAnimation = this.GetComponent<iTween>();
		if (iTweenAnimation != null)
		{
			if (iTweenAnimation.enabled)
			{
				iTween.Pause(gameObject, true);
			}
			else
			{
				iTween.Resume(gameObject, true);
			}
		}
	}
}
