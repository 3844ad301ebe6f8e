/*
 * Base for scripted cutscenes: hasFinished defaults to true, Play must be implemented, and Cleanup
 * and Finish do nothing.
 */
using UnityEngine;

public abstract class CutsceneCustomBase : MonoBehaviour
{
    public bool hasFinished = true;

    public abstract void Play();

    public virtual void Cleanup()
    {
    }

    public virtual void Finish()
    {
    }
}
