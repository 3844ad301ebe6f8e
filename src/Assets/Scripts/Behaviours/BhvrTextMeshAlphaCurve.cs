/*
 * Animates a TextMesh's alpha along m_curve when its trigger fires, once or looping, in scaled or
 * real time. Starting a curve stops the other curve components on the same object.
 * BhvrTextMeshAlphaSet also stops these coroutines.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( TextMesh ) )]
[RequireComponent(typeof(TriggerBase))]
public class BhvrTextMeshAlphaCurve : MonoBehaviour
{
    public string m_id = "textMeshAlphaCurve";

    public AnimationCurve m_curve;
    public bool m_loop = true;
    public bool m_ignoreTimeScale = false;

    private TriggerBase m_triggerBase;

	// Use this for initialization
	void Start ()
    {
        m_triggerBase = GetComponent< TriggerBase >();
        m_triggerBase.AddFireCallBack( m_id, StartCurve );

	}

    private void StartCurve()
    {
        StopAllCoroutines();
        StartCoroutine( DoCurve() );
    }

    private IEnumerator DoCurve()
    {
        BhvrTextMeshAlphaCurve [] bhvrs = GetComponents< BhvrTextMeshAlphaCurve >();
        foreach( BhvrTextMeshAlphaCurve bhvr in bhvrs )
        {
            if( bhvr != this )
                bhvr.StopAllCoroutines();
        }

        float ctr = 0;
        float prevTime = 0;

        TextMesh textMesh = GetComponent< TextMesh >();
        Color tmpColor = textMesh.color;

        // The last key's time is the curve's length. With m_loop, the counter wraps to 0 there, so
        // this loop does not exit.
        while( ctr < m_curve[ m_curve.length - 1 ].time )
        {
            tmpColor.a = m_curve.Evaluate( ctr );
            textMesh.color = tmpColor;
            prevTime = Time.realtimeSinceStartup;

            yield return 0;

            // Real-time mode measures the wall-clock gap across the yield, so the fade keeps
            // running even when Time.timeScale is 0.
            if( m_ignoreTimeScale )
                ctr += Time.realtimeSinceStartup - prevTime;
            else
                ctr += Time.deltaTime;

            if( m_loop )
            {
                if( ctr >= m_curve[ m_curve.length - 1 ].time )
                    ctr = 0;
            }
        }

        // After a non-looping run, alpha is set to the last key's value, since the last evaluated
        // time fell before the end.
        tmpColor.a = m_curve[ m_curve.length - 1 ].value;
        textMesh.color = tmpColor;
    }
}
