/*
 * Each frame, checks whether Unity reports any joystick names, and on the first hit sets
 * MgrInput.Instance.hasController and calls ControllerDetected. While that flag stays true, the
 * check is skipped.
 */
using UnityEngine;

public class ControllerDetection : MonoBehaviour {
	
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {

        if (MgrInput.Instance.hasController)
        {
            return;
        }
        else if (Input.GetJoystickNames().Length > 0)
	    {
			MgrInput.Instance.hasController = true;
			MgrInput.Instance.ControllerDetected();
	    }
	}
}
