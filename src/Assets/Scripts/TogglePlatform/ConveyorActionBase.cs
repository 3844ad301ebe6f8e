/*
 * Holds the object a conveyor will move; FireAction runs the subclass's Action on whatever
 * LoadObject last stored.
 */
using UnityEngine;

[RequireComponent (typeof(TriggerBase))]
abstract public class ConveyorActionBase : MonoBehaviour 
{
	protected GameObject m_loadedObject;
	
	public void LoadObject(GameObject gob)
	{
		m_loadedObject = gob;
	}
	
	public void UnloadObject()
	{
		m_loadedObject = null;
	}
	
	public void FireAction()
	{
		Action();
	}
	
	abstract protected void Action();
}
