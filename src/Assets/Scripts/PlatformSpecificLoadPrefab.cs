/*
 * Loads a Resources prefab under "Exclusive Standalone/" whose name is picked by whether a
 * controller is in use. It then parents the instance to m_parentTransform and uses the prefab's
 * own position as the instance's local position.
 */
using UnityEngine;

public class PlatformSpecificLoadPrefab : MonoBehaviour {

	public Transform m_parentTransform;
	public string m_keyboard = "<Prefab Name> Keyboard";
	public string m_xbox = "<Prefab Name> Xbox";
	public string m_ps4 = "<Prefab Name> PS4";
	
	GameObject m_instantiatedObj = null;
	
	void Awake ()
	{
		string resourcePath = "Exclusive ";
		// if using a controller
		if(MgrInput.Instance.IsUsingController)
		{
			resourcePath += "Standalone/" + m_xbox;
		}
		// else if using a keyboard + mouse combo
		else
		{
			resourcePath += "Standalone/" + m_keyboard;
		}
		
		GameObject resource = Resources.Load(resourcePath) as GameObject;
		
		m_instantiatedObj = Instantiate(resource) as GameObject;
		m_instantiatedObj.name = resource.name;
		m_instantiatedObj.transform.parent = m_parentTransform;
		m_instantiatedObj.transform.localPosition = resource.transform.position;
	}
}
