/*
 * Checks its own GameObject name against MgrLevel at Start. A locked option is marked locked,
 * shown as disabled and labelled "?", and the component then removes itself.
 */
using UnityEngine;

/// <summary>
/// GUIMenuLevelAutoLock disables levels that are not enabled or not yet
/// unlocked according to the MgrLevel.
/// </summary>
public class GUIMenuLevelAutoLock : MonoBehaviour
{	
	void Start()
	{
		bool lockLevel = !MgrLevel.Instance.IsLevelEnabled(name);
		
		if(!lockLevel)
		{
			// The name must read "Level N", so "Level 03" becomes index 2.
			int index = int.Parse(name.Replace("Level ", string.Empty)) - 1;
			if(!MgrLevel.Instance.IsLevelUnlocked(index))
				lockLevel = true;
		}
			
		if(lockLevel)
		{
			GUIMenuOption option = GetComponent<GUIMenuOption>();
			option.locked = true;
				
			GUIMenuOptionBase[] options = GetComponents<GUIMenuOptionBase>();
			foreach(GUIMenuOptionBase optionbase in options)
				optionbase.SetDisabled();
			
			UITextSetter textSetter = GetComponentInChildren<UITextSetter>();
			if(textSetter)
				Destroy(textSetter);
			
			TextMesh levelName = GetComponentInChildren<TextMesh>();
			levelName.text = "?";
		}
		
		Destroy(this);
	}
}
