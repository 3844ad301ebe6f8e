/*
 * Destroys any existing GUI manager object and waits one frame so the destroy can complete. It
 * then loads the main menu.
 */
using UnityEngine;
using System.Collections;

public class ClearGUIPrefab : MonoBehaviour 
{
    IEnumerator Start() 
    {
        if (MgrGUI.Instance != null)
        {
            Destroy(MgrGUI.Instance.gameObject);
        }

        yield return 0;

        MgrLevel.Instance.LoadMainMenu();
    }
}
