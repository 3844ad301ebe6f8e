/*
 * Moves this object along a named iTweenPath when its trigger fires, using one iTween MoveTo with
 * the path's points, m_duration and m_loopType. Start places the object at m_startingProgress and
 * registers Move. Move only starts a tween when no iTween component is on the object. With
 * m_orientToDirection, a coroutine turns the object each frame toward a point just ahead on the
 * path and can blend into a fixed final heading near the end.
 */
using UnityEngine;
using System.Collections;

public class BhvrTransfPath : MonoBehaviour
{
    private const float LAST_PERCENTAGE_OF_DURATION_TO_START_ROTATION_CORRECTION = 0.1f;

    public string m_id = "aniMovePath";
    public string m_pathName;

    public float m_delay = 0;
    public float m_duration = 0;

    public iTween.EaseType m_easeType = iTween.EaseType.linear;
    public iTween.LoopType m_loopType;

    public float m_startingProgress;

    public bool m_orientToDirection = false;
    public bool m_resetWhenDone = false;
    public bool m_resetOnRestoreIfNoLoop = true;
    public bool m_doRotationCorrection = false;

    private float m_rotationCorrectionDuration;

    private TriggerBase m_trigger;

    private Vector3 [] m_pathVecs;

    private void OnEnable()
    {
        Messenger.Listen( typeof( MessageLevelRestore ), OnLevelRestore );
    }

    private void OnDisable()
    {
        Messenger.Remove( typeof( MessageLevelRestore ), OnLevelRestore );
    }

    void Start()
    {
        m_trigger = GetComponent< TriggerBase >();

        // The correction window is the last tenth of the run: with m_duration 5 it spans the final
        // 0.5 seconds.
        m_rotationCorrectionDuration = m_duration * LAST_PERCENTAGE_OF_DURATION_TO_START_ROTATION_CORRECTION;

        // Without a path name Move is never registered, so firing this trigger id does nothing.
        if( m_pathName == string.Empty )
        {
            Debug.LogError( "[BhvrTransfPath] There is no Path Name on " + name + "!" );
        }
        else
        {
            m_pathVecs = iTweenPath.GetPath( m_pathName );

            // A negative m_startingProgress leaves the object where it is, both here and when a
            // move begins in DoMove.
            if( m_startingProgress >= 0 )
                iTween.PutOnPath( gameObject, m_pathVecs, m_startingProgress );

            m_trigger.AddFireCallBack( m_id, Move );
        }
    }

    public void Move()
    {
        iTween itween = GetComponent< iTween >();
        //Ignore if already playing or if disabled (iTweens don't play if disabled)
        if( itween == null )
            DoMove( gameObject );
    }

    private void DoMove( GameObject targetGob )
    {
        Hashtable table = new Hashtable();
        table.Add( "id", m_id );
        table.Add( "targetGob", targetGob );

        iTween.MoveTo( targetGob, iTween.Hash( "name", m_id,
                                               "delay", m_delay,
                                               "path", m_pathVecs,
                                               "time", m_duration,
                                               "looktime", 0,
                                               "movetopath", false,
                                               "easetype", m_easeType,
                                               "looptype", m_loopType,
                                               "oncomplete", "OnPathComplete",
                                               "oncompleteparams", table ) );

        // Jumping the new tween to m_startingProgress keeps the run starting from the same point
        // Start put the object on, rather than the path's beginning.
        if( m_startingProgress >= 0 )
            iTween.SetPercentage( targetGob, m_startingProgress );

        if( m_orientToDirection )
            StartCoroutine( OrientToDirection() );

    }

    private void OnPathComplete( Hashtable tableParams )
    {
        string callbackId = ( string )tableParams[ "id" ];
        GameObject targetGob = ( GameObject )tableParams[ "targetGob" ];

        //Ignore event from overlapping iTweens
        if( callbackId != m_id )
            return;

        // The reset is deferred one frame, so it runs after this completion callback has returned.
        if( m_resetWhenDone )
        {
            StartCoroutine( ResetWhenDone( targetGob ) );
        }
    }

    private IEnumerator ResetWhenDone( GameObject targetGob )
    {
        yield return 0;

        //Reset to start
        iTween.PutOnPath( targetGob, m_pathVecs, 0 );
    }

    private IEnumerator OrientToDirection()
    {
        // iTween is sometimes triggered at the same frame, resulting in two running instance
        iTween [] itweens = GetComponents< iTween >();

        // pre-calculate final direct for rotation correction 

        Vector3 finalDirection = Vector3.zero;

        if( m_doRotationCorrection )
        {
            //Need at least two points for this to work
            if( m_pathVecs.Length < 2 )
                yield break;

            // The last path segment gives the final heading. It is then squared to its dominant
            // horizontal axis below, with y left as it is.
            finalDirection = m_pathVecs[ m_pathVecs.Length - 1 ] - m_pathVecs[ m_pathVecs.Length - 2 ];
            finalDirection.Normalize();

            // Example: (0.8, 0, 0.6) becomes (0.8, 0, 0). When |x| equals |z|, each becomes plus
            // or minus 1, giving a diagonal.
            if( Mathf.Abs( finalDirection.x ) > Mathf.Abs( finalDirection.z ) )
                finalDirection.z = 0;
            else if( Mathf.Abs( finalDirection.z ) > Mathf.Abs( finalDirection.x ) )
                finalDirection.x = 0;
            else
            {
                finalDirection.x = finalDirection.x / Mathf.Abs( finalDirection.x );
                finalDirection.z = finalDirection.z / Mathf.Abs( finalDirection.z );
            }
        }

        foreach( iTween iT in itweens )
        {
            if( iT._name == m_id )
            {
                Vector3 lastDirectionBeforeCorrection = Vector3.zero;

                Vector3 nextPos = iTween.PointOnPath( m_pathVecs, Mathf.Clamp01( iT.Percentage + iTween.Defaults.lookAhead ) );
                Vector3 dirForward = nextPos - transform.position;   

                transform.forward = dirForward;

                // ctr counts down the remaining seconds from m_duration. The loop ends once the
                // tween component is destroyed, which Unity objects report as equal to null.
                float ctr = m_duration;
                while( iT != null )
                {
                    if( m_doRotationCorrection && ctr < m_rotationCorrectionDuration )
                    {
                        // Inside the window the heading blends linearly from the last path-derived
                        // direction to finalDirection. With a 0.5 s window and 0.25 s left, the
                        // blend factor is 0.5.
                        dirForward = Vector3.Lerp( lastDirectionBeforeCorrection, finalDirection, ( m_rotationCorrectionDuration - ctr ) / m_rotationCorrectionDuration );
                    }
                    else
                    {
                        // nextPos was sampled on the previous frame at lookAhead past the tween's
                        // percentage, so the object faces slightly ahead along the path.
                        dirForward = nextPos - transform.position;
                        if( m_doRotationCorrection )
                            lastDirectionBeforeCorrection = dirForward;
                    }

                    // A zero direction is skipped, keeping the previous facing when the object
                    // sits on its look-ahead point.
                    if( dirForward != Vector3.zero )
                        transform.forward = dirForward;

                    nextPos = iTween.PointOnPath( m_pathVecs, Mathf.Clamp01( iT.Percentage + iTween.Defaults.lookAhead ) );

                    yield return 0;

                    ctr -= Time.deltaTime;
                }

                if( m_doRotationCorrection )
                {
                    transform.forward = finalDirection;
                }

                break; //no need to continue loop
            }
        }
    }

    public void StopAndResetToStart()
    {
        // Stopping coroutines ends any orientation loop or pending reset before the object is
        // repositioned.
        StopAllCoroutines();

        iTween itween = GetComponent< iTween >();
        if( itween != null )
            iTween.StopByName( gameObject, m_id );

        iTween.PutOnPath( gameObject, m_pathVecs, m_startingProgress );

        if( m_orientToDirection )
        {
            Vector3 nextPos = iTween.PointOnPath( m_pathVecs, Mathf.Clamp01( iTween.Defaults.lookAhead ) );
            Vector3 dirForward = nextPos - transform.position;
            if( dirForward != Vector3.zero )
                transform.forward = dirForward;
        }
    }

    private void OnLevelRestore( Message m )
    {
        if( m_resetOnRestoreIfNoLoop )
        {
            // Objects carrying SaveableFromCheckpoint are left alone here.
            if( GetComponent< SaveableFromCheckpoint>() != null )
                return;

            switch( m_loopType )
            {
                case iTween.LoopType.none:
                    StopAndResetToStart();
                    break;
            }
        }
    }
}
