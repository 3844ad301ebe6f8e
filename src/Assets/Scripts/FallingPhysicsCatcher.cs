/*
 * When a collider carrying a FallingPhysicsObject hits this object, plays the particle effect. It
 * also fires the audio trigger element through the TriggerBase on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class FallingPhysicsCatcher : MonoBehaviour 
{
    public ParticleSystem m_particleSystem;

    private TriggerBase m_triggerBase = null;

    private TriggerElement m_teAudioImpact;
    public string m_idAudioImpact = "audio";

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_teAudioImpact = new TriggerElement(m_idAudioImpact);
    }

    void OnCollisionEnter(Collision col)
    {
        FallingPhysicsObject f = col.gameObject.GetComponent<FallingPhysicsObject>();
        // Collisions with anything else are ignored.
        if (f != null)
        {
            m_particleSystem.Play();
            m_triggerBase.Fire(m_teAudioImpact);
        }
    }
}
