/*
 * Closes the resume pop-up through MgrGUI.Back when the entered option's GameObject is named
 * "Cancel"; other options do nothing.
 */
using UnityEngine;

[RequireComponent(typeof(GUIMenuOptionControl))]
public class GUIActionResumePopUp : MonoBehaviour
{
	void Awake()
	{
		GUIMenuOptionControl menu = GetComponent<GUIMenuOptionControl>();
		menu.AddOnOptionEnteredAction(OnOptionSelected);
	}
	
	private void OnOptionSelected(GameObject item)
	{
		if(item.name == "Cancel")
		{
			MgrGUI.Instance.Back();
		}
	}
}
