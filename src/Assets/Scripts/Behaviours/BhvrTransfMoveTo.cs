/*
 * Moves a transform through the points of m_targetList with chained iTween MoveTo calls, one leg
 * per call, when its trigger fires. The mover is this object or, with m_runOnTriggerer, the object
 * that fired. Each leg ends in OnMoveComplete, which uses m_loopType to decide whether to start
 * the next leg, restart the route or reverse it. On a level restore, a non-looping mover is
 * stopped, rewound and put back at the position recorded in Start.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public class BhvrTransfMoveTo : MonoBehaviour
{
    public string m_id = "aniMoveTo";
    public TransformTargetList m_targetList = new TransformTargetList();
    public iTween.EaseType m_easeType = iTween.EaseType.linear;     

    public bool m_orientToDirection = false;
    public bool m_runOnTriggerer = false;

    public iTween.LoopType m_loopType;
    public bool m_fromStartingPosition = false;
    public bool m_inLocalSpace = false;

    //For when they go back to checkpoint
    public bool m_resetOnRestore = true;

    private TriggerBase m_trigger;

    private Vector3 m_startPosition;

    private void OnEnable()
    {
        // Listening is tied to enable state, so while disabled the component misses restore
        // messages.
        Messenger.Listen( typeof( MessageLevelRestore ), OnLevelRestore );
    }

    private void OnDisable()
    {
        Messenger.Remove( typeof( MessageLevelRestore ), OnLevelRestore );
    }

    // Use this for initialization
    private void Start()
    {
        m_trigger = GetComponent< TriggerBase >();
        if( m_runOnTriggerer )
            m_trigger.AddFireWithTriggererCallBack( m_id, StartTransformWithTriggerer );
        else
            m_trigger.AddFireCallBack( m_id, StartTransform );

        // The start is recorded in the same space the tweens use, because OnLevelRestore writes it
        // back in that space.
        if( m_inLocalSpace )
            m_startPosition = transform.localPosition;
        else
            m_startPosition = transform.position;
    }

    public void StartTransform()
    {
        //transform
        DoTransform( transform );
    }

    public void StartTransformWithTriggerer( GameObject triggerer )
    {
        //triggerer
        DoTransform( triggerer.transform );
    }

    private void DoTransform( Transform targetTransform)
    {
        // Rewind comes before SetStartPos, so the mover is snapped onto the point the list reports
        // right after rewinding. Move then calls Next before reading a target.
        m_targetList.Rewind();

        if( !m_fromStartingPosition )
            SetStartPos( targetTransform );

        Move( targetTransform );
    }

    public void Move( Transform targetTransform )
    {
        m_targetList.Next();

        // This table comes back to OnMoveComplete as oncompleteparams, carrying the id used to
        // filter callbacks and the transform to keep moving.
        Hashtable table = new Hashtable();
        table.Add( "id", m_id );
        table.Add( "targetTransf", targetTransform );

        Hashtable iTweenParams = new Hashtable();

        // A positive speed on the current target switches the leg to speed-based timing; otherwise
        // its duration is used. Looping is none in both branches because repetition is driven leg
        // by leg in OnMoveComplete.
        if( m_targetList.GetCurrent().speed > 0 )
        {
            iTweenParams = iTween.Hash( "name", m_id,
                                        "delay", m_targetList.GetCurrent().delay,
                                        "position", m_targetList.GetCurrent().target,
                                        "speed", m_targetList.GetCurrent().speed,
                                        "orienttopath", m_orientToDirection,
                                        "movetopath", false,
                                        "easetype", m_easeType,
                                        "looptype", iTween.LoopType.none,
                                        "islocal", m_inLocalSpace,
                                        "oncomplete", "OnMoveComplete",
                                        "oncompletetarget", gameObject,
                                        "oncompleteparams", table );

        }
        else
        {
            iTweenParams = iTween.Hash( "name", m_id, 
                                        "delay", m_targetList.GetCurrent().delay,
                                        "position", m_targetList.GetCurrent().target, 
                                        "time", m_targetList.GetCurrent().duration, 
                                        "orienttopath", m_orientToDirection,
                                        "movetopath", false, 
                                        "easetype", m_easeType, 
                                        "looptype", iTween.LoopType.none, 
                                        "islocal", m_inLocalSpace,
                                        "oncomplete", "OnMoveComplete",
                                        "oncompletetarget", gameObject,
                                        "oncompleteparams", table );
        }

        iTween.MoveTo( targetTransform.gameObject, iTweenParams );
    }

    private void SetStartPos( Transform targetTransform )
    {
        if( m_inLocalSpace )
            targetTransform.localPosition = m_targetList.GetCurrent().target;
        else
            targetTransform.position = m_targetList.GetCurrent().target;
    }

    private void OnMoveComplete( Hashtable tableParams )
    {
        string callbackId = (string)tableParams[ "id" ];
        Transform targetTransf = (Transform)tableParams[ "targetTransf" ];

        //Ignore event from overlapping Transfoms
        if( callbackId != m_id )
            return;

        switch( m_loopType )
        {
            // With none, reaching the end only rewinds the list, so the movement stops until the
            // next trigger.
            case iTween.LoopType.none:
                if( m_targetList.isEndOfList() )
                    m_targetList.Rewind();
                else
                    Move( targetTransf );
                break;

            // With loop, the mover is snapped back to the rewound start point before moving on, so
            // each pass repeats the same route.
            case iTween.LoopType.loop:
                if( m_targetList.isEndOfList() )
                {
                    m_targetList.Rewind();
                    SetStartPos( targetTransf );
                }
                Move( targetTransf );
                break;

            // With pingPong, ReverseIncrement is called before Rewind at each end. Unlike loop
            // there is no snap, so the mover continues from where it stopped.
            case iTween.LoopType.pingPong:
                if( m_targetList.isEndOfList() )
                {
                    m_targetList.ReverseIncrement();
                    m_targetList.Rewind();
                }
                Move( targetTransf );
                break;

        }
    }

    private void OnLevelRestore( Message m )
    {
        if( m_resetOnRestore )
        {
            // Only the none loop type is reset; the switch has no case for the other types, so
            // those movers keep running.
            switch( m_loopType )
            {
                case iTween.LoopType.none:
                    // Stopping by m_id leaves other tweens on this object running, and it acts on
                    // this gameObject, not on a triggerer it moved.
                    iTween.StopByName( gameObject, m_id );
                    m_targetList.Rewind();
                    if( m_inLocalSpace )
                        transform.localPosition = m_startPosition;
                    else
                        transform.position = m_startPosition;
                    break;
            }
        }
    }

}
