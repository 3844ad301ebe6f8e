/*
 * In loop mode removes its whole GameObject; otherwise it removes only this component and the
 * object remains.
 */
using UnityEngine;

public class DestroyIfLoop : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        if( MgrSave.IsInLoopMode() ) 
        {
            GameObject.Destroy( gameObject );
        }
        else
        {
            GameObject.Destroy( this );
        }
    }
}
