/*
 * Holds a pressure plate's main component and a connected object, both hidden from the Inspector,
 * and has no behaviour.
 */
using UnityEngine;

public class HelperPressurePlate : MonoBehaviour
{
    [HideInInspector]
    public PressurePlateMain m_main = null;

    [HideInInspector]
    public GameObject m_connection;
}
