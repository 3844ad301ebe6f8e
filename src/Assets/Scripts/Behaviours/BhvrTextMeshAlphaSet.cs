/*
 * Sets the TextMesh's alpha to m_alpha when its trigger fires. It first stops every coroutine of
 * the object's BhvrTextMeshAlphaCurve components, so a running fade cannot overwrite the value on
 * its next frame.
 */
using UnityEngine;

[RequireComponent( typeof( TextMesh ) )]
[RequireComponent(typeof(TriggerBase))]
public class BhvrTextMeshAlphaSet : MonoBehaviour
{
    public string m_id = "textMeshAlphaSet";
    public float m_alpha = 1;

    private TriggerBase m_triggerBase;

	// Use this for initialization
	void Start ()
    {
        m_triggerBase = GetComponent< TriggerBase >();
        m_triggerBase.AddFireCallBack( m_id, SetMatAlpha );

	}

    private void SetMatAlpha()
    {
        BhvrTextMeshAlphaCurve [] bhvrs = GetComponents< BhvrTextMeshAlphaCurve >();
        foreach( BhvrTextMeshAlphaCurve bhvr in bhvrs )
        {
            bhvr.StopAllCoroutines();
        }

        TextMesh textMesh = GetComponent< TextMesh >();
        Color tmpColor = textMesh.color;
        tmpColor.a = m_alpha;
        textMesh.color = tmpColor;
    }
}
