/*
 * Holds a switch object and the object it connects to, with no behaviour of its own.
 */
using UnityEngine;

public class HelperSwitch : MonoBehaviour
{
    public GameObject m_switch;
    public GameObject m_connection;
}
