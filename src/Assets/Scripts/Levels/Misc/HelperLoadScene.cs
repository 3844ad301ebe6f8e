/*
 * On Start, asks the level manager to load the scene named by m_sceneToLoad.
 */
using UnityEngine;

public class HelperLoadScene : MonoBehaviour
{
    public string m_sceneToLoad = "Level 02";

    private void Start()
    {
        MgrLevel.Instance.LoadLevel(m_sceneToLoad);
    }
}
