/*
 * On trigger, sets the rigidbody's velocity to m_direction, so the vector's length is the speed in
 * world units per second. A zero direction only logs a warning.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class BhvrTransfMoveOneDirection : MonoBehaviour
{
    public string m_id = "moveOneDirection";

    //World Space only
    public Vector3 m_direction = Vector3.right;

    private TriggerBase m_trigger;

    // Use this for initialization
    void Start()
    {
        m_trigger = GetComponent< TriggerBase >();
        m_trigger.AddFireCallBack( m_id, StartMove );
    }

    private void StartMove()
    {
        if( m_direction == Vector3.zero )
        {
            Debug.LogWarning( "[BhvrTransfMoveOneDirection] Move direction is 0, will not move." );
            return;
        }

        rigidbody.velocity = m_direction;
    }
}
