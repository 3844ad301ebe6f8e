/*
 * Wires a load-in point to a conveyor action and an indicator panel. Loading passes the detected
 * object to the action and shows ready, unloading clears it and shows not ready, and the notReady
 * trigger makes the indicator blink locked.
 */
using UnityEngine;

public class ConveyorMainBase : MonoBehaviour 
{
	public ConveyorLoadInPoint m_loadInPoint;
	public ConveyorActionBase m_conveyorAction;
	protected TriggerBase m_triggerBase;
	public IndicatorPanel m_indicator;
	
	public string m_triggerNotReadyID = "notReady";
	
	protected virtual void Start()
	{
		m_triggerBase = GetComponent<TriggerBase>();
		
		m_triggerBase.AddFireCallBack(m_triggerNotReadyID, NotReady);
		
		m_loadInPoint.AddOnLoadCallback(OnLoad);
		m_loadInPoint.AddOnUnloadCallback(OnUnload);
	}
	
	protected virtual void OnLoad()
	{
		m_conveyorAction.LoadObject(m_loadInPoint.GetLoadedObject());
		m_indicator.StartTweenToReady();
		m_indicator.StartReadyBlink();
	}
	
	protected virtual void OnUnload()
	{
		m_conveyorAction.UnloadObject();
		m_indicator.StartTweenToNotReady();
	}
	
	protected virtual void NotReady()
	{
		m_indicator.StartLockedBlink();
	}
}
