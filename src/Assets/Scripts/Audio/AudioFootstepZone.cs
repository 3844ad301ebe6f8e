/*
 * While a character-layer object is inside this trigger collider, its CharacterFootstep is given
 * this zone's cue. The cue is handed back through LeaveZone when the object exits.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AudioFootstepZone : MonoBehaviour
{
    public AudioCue m_soundSet;
    CharacterFootstep m_charFootsteps;

    void OnTriggerEnter(Collider other)
    {
        // The component is used without a check, so objects on the character layer are expected to
        // carry a CharacterFootstep.
        if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY))
        {
            CharacterFootstep footstepSound = other.gameObject.GetComponent<CharacterFootstep>();
            footstepSound.EnterZone(m_soundSet);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (Utility.isObjectInLayer(other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY))
        {
            CharacterFootstep footstepSound = other.gameObject.GetComponent<CharacterFootstep>();
            footstepSound.LeaveZone(m_soundSet);
        }
    }
}
