/*
 * Holds a fixed ring of FallingPhysicsObjects and reuses them in turn, placing each one at height
 * 20 above the given spot. On level restore, every piece is made kinematic again, and launched
 * pieces are also stopped and moved back.
 */
using UnityEngine;

public class FallingPhysicsPool : MonoBehaviour 
{
    /// <summary>
    /// Points to the last pool that woke and is cleared when that pool is destroyed.
    /// </summary>
    private static FallingPhysicsPool m_instance = null;
    public static FallingPhysicsPool Instance
    {
        get { return m_instance; }
    }

    public FallingPhysicsObject[] m_object;

    private int m_currIndex = 0;

    void Awake()
    {
        m_instance = this;
    }

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageLevelRestore), OnRestore);
    }
    
    void OnDisable()
    {
        Messenger.Remove(typeof(MessageLevelRestore), OnRestore);
    }

    public void StartFall(Vector3 position)
    {
        // Only the height is overridden; x and z come from the caller.
        position.y = 20;
        m_object[m_currIndex].transform.position = position;
        m_object[m_currIndex].StartFall();
        m_currIndex++;
        // The index wraps around: with 3 objects it goes 0, 1, 2, 0, so a fourth fall relaunches
        // the first piece wherever it is.
        if (m_currIndex == m_object.Length)
        {
            m_currIndex = 0;
        }
    }

    private void OnRestore(Message m)
    {
        foreach (FallingPhysicsObject t in m_object)
        {
            // Only launched, non-kinematic pieces get their motion zeroed and return to their
            // local origin. Idle pieces are just kept kinematic.
            if (!t.rigidbody.isKinematic)
            {
                t.rigidbody.velocity = Vector3.zero;
                t.rigidbody.angularVelocity = Vector3.zero;
                t.transform.localPosition = Vector3.zero;
            }

            t.rigidbody.isKinematic = true;
        }
    }

    void OnDestroy()
    {
        m_instance = null;
    }
}
