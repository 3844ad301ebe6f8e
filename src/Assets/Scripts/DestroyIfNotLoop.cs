/*
 * Outside loop mode removes its whole GameObject; in loop mode it removes only this component and
 * the object remains.
 */
using UnityEngine;

public class DestroyIfNotLoop : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        if( !MgrSave.IsInLoopMode() ) 
        {
            GameObject.Destroy( gameObject );
        }
        else
        {
            GameObject.Destroy( this );
        }
    }
}
