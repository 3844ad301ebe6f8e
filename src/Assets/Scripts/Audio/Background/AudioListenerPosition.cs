/*
 * Each frame, sets this object's height to the active character's while keeping its own x and z.
 * Nothing changes while no character is active.
 */
using UnityEngine;

public class AudioListenerPosition : MonoBehaviour 
{
    void Update()
    {
        if (MgrCharacter.Instance.activeCharacter != null)
        {
            Vector3 pos = transform.position;
            pos.y = MgrCharacter.Instance.activeCharacter.transform.position.y;
            transform.position = pos;
        }
    }
}
