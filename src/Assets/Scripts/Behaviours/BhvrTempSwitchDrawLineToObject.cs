/*
 * Draws a temporary animated line from this object to m_targetObject on one trigger id and removes
 * it on another. DrawLine replaces any existing line with a new instance of m_outlineObj. It feeds
 * that instance's BhvrTransfMoveTo a five-point route set to ping-pong, then plays the instance's
 * particle system so the moving particles trace the route.
 */
using UnityEngine;


[RequireComponent(typeof(TriggerBase))]
public class BhvrTempSwitchDrawLineToObject : MonoBehaviour
{
    public string m_drawId = "drawLine";
    public string m_removeId = "removeLine";

    public GameObject m_targetObject;

    public Object m_outlineObj;
    private GameObject m_lineObj;

    private TriggerBase m_trigger;

    void Start ()
    {
        m_trigger = GetComponent< TriggerBase >();
        m_trigger.AddFireCallBack( m_drawId, DrawLine );
        m_trigger.AddFireCallBack( m_removeId, RemoveLine );
    }

    private void DrawLine()
    {
        if( m_targetObject == null )
            return;

        float aniDur = 0.2f;

        float lineHeight = 4;

        // Removing first means a repeated draw does not leave the earlier instance behind.
        RemoveLine();
        m_lineObj = Instantiate( m_outlineObj ) as GameObject;
        m_lineObj.transform.position = gameObject.transform.position + Vector3.down * 5;

        TransformTargetList targetList = m_lineObj.GetComponent< BhvrTransfMoveTo >().m_targetList;
        // The route rises from this object to lineHeight, runs along x at that height, then along
        // z, and drops to the target. This gives a right-angled path; each leg takes aniDur
        // seconds.
        targetList.targets = new TransformTarget[5];

        targetList.targets[ 0 ] = new TransformTarget();
        targetList.targets[ 0 ].target = gameObject.transform.position;
        targetList.targets[ 0 ].duration = aniDur;

        targetList.targets[ 1 ] = new TransformTarget();
        targetList.targets[ 1 ].target = new Vector3( gameObject.transform.position.x, lineHeight,
                                                      gameObject.transform.position.z );
        targetList.targets[ 1 ].duration = aniDur;

        targetList.targets[ 2 ] = new TransformTarget();
        targetList.targets[ 2 ].target = new Vector3( m_targetObject.transform.position.x, lineHeight,
                                                      gameObject.transform.position.z );
        targetList.targets[ 2 ].duration = aniDur;

        targetList.targets[ 3 ] = new TransformTarget();
        targetList.targets[ 3 ].target = new Vector3( m_targetObject.transform.position.x, lineHeight,
                                                      m_targetObject.transform.position.z );
        targetList.targets[ 3 ].duration = aniDur;

        targetList.targets[ 4 ] = new TransformTarget();
        targetList.targets[ 4 ].target = m_targetObject.transform.position;
        targetList.targets[ 4 ].duration = aniDur;

        // Ping-pong makes the mover turn back along the route at each end instead of stopping.
        m_lineObj.GetComponent< BhvrTransfMoveTo >().m_loopType = iTween.LoopType.pingPong;

        m_lineObj.particleSystem.Play();
    }

    private void RemoveLine()
    {
        if( m_lineObj == null )
            return;

        Destroy( m_lineObj );
    }




}
