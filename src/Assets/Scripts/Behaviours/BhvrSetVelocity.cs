/*
 * Registers a trigger callback under m_id that, when fired, sets this object's rigidbody velocity
 * to m_velocity.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
[RequireComponent(typeof(Rigidbody))]
public class BhvrSetVelocity : MonoBehaviour
{
    public string m_id = "setVelocity";

    public Vector3 m_velocity = Vector3.zero;

    private TriggerBase m_trigger;

    // Use this for initialization
    void Start ()
    {
        m_trigger = GetComponent< TriggerBase >();
        m_trigger.AddFireCallBack( m_id, StartSetVelocity );
    }

    private void StartSetVelocity()
    {
        // A zero target also puts the body to sleep, so physics stops simulating it until
        // something wakes it.
        if( m_velocity == Vector3.zero )
        {
            rigidbody.velocity = Vector3.zero;
            rigidbody.Sleep();
        }
        else
            rigidbody.velocity = m_velocity;
    }

}
