/*
 * Sets the target velocity of any Chaser entering this trigger to m_newSpeed. The chaser then
 * eases towards that speed.
 */
using UnityEngine;

public class ChaserSpeedAdjuster : MonoBehaviour {
    public float m_newSpeed = -1f;

    void OnTriggerEnter(Collider other)
    {
        Chaser c = other.GetComponent<Chaser>();
        if (c != null)
        {
            c.m_targetVelocity = m_newSpeed;
        }
    }
}
