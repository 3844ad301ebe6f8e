/*
 * Moves this object around a horizontal circle when its trigger fires. It uses an iTween value
 * tween from 0 to 360 degrees, or 360 to 0 when not clockwise. The center is fixed at Start,
 * m_radius from the start position in the direction m_angleToCenter about the up axis. Each
 * tweened angle becomes a point on that circle. When a lap finishes, the object returns to its
 * start pose and m_timesToLoop decides whether another lap begins.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class BhvrTransfMoveCircle : MonoBehaviour
{
    public string m_id = "moveCircle";
    public float m_radius = 10;
    public float m_angleToCenter;

    //Prefer duration
    public float m_duration = 10;
    public float m_speed;

    public iTween.EaseType m_easeType = iTween.EaseType.linear;
    public int m_timesToLoop = 1;

    public bool m_clockwise = true;
    public bool m_orientToPath = true;

    private Vector3 m_center;

    private Vector3 m_startPos;
    private Quaternion m_startRotn;

    private int m_loopCtr;
    private bool m_bIsMoving;

    private TriggerBase m_trigger;

    private void Start()
    {
        m_trigger = GetComponent< TriggerBase >();
	    m_trigger.AddFireCallBack( m_id, StartMoveCircle );

        m_loopCtr = 0;
        m_bIsMoving = false;

        SetStartingPositions();
        m_startRotn = transform.rotation;
    }

    private void StartMoveCircle()
    {
        if( !m_bIsMoving )
        {
            m_bIsMoving = true;
            
            // m_loopCtr counts laps left and is seeded only when it is 0, so a relaunch from
            // OnComplete keeps the remaining count. An m_timesToLoop of 0 or less means laps
            // repeat without end.
            if( m_loopCtr == 0 && m_timesToLoop > 0 )
                m_loopCtr = m_timesToLoop;
            
            float from = 360;
            float to = 0;
            if( m_clockwise )
            {
                from = 0;
                to = 360;
            }

            // m_duration takes priority over m_speed. When neither is positive, nothing starts and
            // m_bIsMoving is cleared again.
            if( m_duration > 0 )
                iTween.ValueTo( gameObject, iTween.Hash( "from", from, "to", to, 
                                                         "time", m_duration, 
                                                         "easetype", m_easeType, 
                                                         "onupdate", "OnUpdate", 
                                                         "oncomplete", "OnComplete" ) );
            else if( m_speed > 0 )
                iTween.ValueTo( gameObject, iTween.Hash( "from", from, "to", to, 
                                                         "speed", m_speed,
                                                         "easetype", m_easeType, 
                                                         "onupdate", "OnUpdate", 
                                                         "oncomplete", "OnComplete" ) );
            else
            {
                m_bIsMoving = false;
                Debug.LogWarning( "[BhvrTransfMoveCircle] Please set Duration/Speed." );
            }
        }
        else
        {
            Debug.LogWarning( "[BhvrTransfMoveCircle] " + name + " is already moving!" );
        }
    }

    private void OnUpdate( float tweenedValue )
    { 
        float angle = m_angleToCenter + tweenedValue;
        Vector3 oldPos = transform.position;
        // At tweenedValue 0, angle equals m_angleToCenter and this point is m_center minus
        // m_radius along that direction, which is exactly m_startPos. So each lap starts and ends
        // where the object began.
        transform.position = m_center + m_radius * ( Quaternion.AngleAxis( angle, Vector3.up ) * -Vector3.forward );

        // Facing comes from the step since the last update. It is skipped when the object did not
        // move, which would give a zero forward vector.
        if( m_orientToPath && oldPos != transform.position )
            transform.forward = transform.position - oldPos;
    }

    private void OnComplete()
    {
        m_bIsMoving = false;
        transform.position = m_startPos;
        transform.rotation = m_startRotn;

        if( m_timesToLoop > 0 )
        {
            m_loopCtr--;
            if( m_loopCtr > 0 )
                StartMoveCircle();
        }
        else
            StartMoveCircle();
    }

    private void SetStartingPositions()
    {
        m_startPos = transform.position;
        m_center = m_startPos + m_radius * ( Quaternion.AngleAxis( m_angleToCenter, Vector3.up ) * Vector3.forward );
    }
}
