using UnityEngine;
using System.Collections;

// Animates the material alpha found on renderer component
[RequireComponent (typeof(TriggerBase))]
public class BhvrMatAlphaCurve : MonoBehaviour
{
	#region Public
	// Curve use for animation
	public AnimationCurve 	m_curve;
	/// <summary>
	/// When true, the counter advances by real time, so the fade still runs while time is scaled or
	/// paused.
	/// </summary>
	public bool				m_ignoreTimeScale = false;
	#endregion

	#region Serialized Public
	// Id to listen to
	public string 			m_id = "matAlphaCurve";
	// Dictates whether animation loops or not
	public bool				m_loop = true;
	#endregion
	
	#region Private
	// TriggerBase reference
	private TriggerBase m_triggerBase;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, StartCurve);
	}
	
	// Starts the coroutine for animation
	private void StartCurve()
	{
		StartCoroutine(DoCurve());
	}

	// Runs the animation
	private IEnumerator DoCurve()
	{
		// Stops other alpha curves on this object so they don't overwrite the alpha set here.
		BhvrMatAlphaCurve[] bhvrs = GetComponents<BhvrMatAlphaCurve>();
		
		foreach(BhvrMatAlphaCurve bhvr in bhvrs)
		{
			if(bhvr != this)
			{
				bhvr.StopAllCoroutines();
			}
		}
		
		float ctr = 0.0f;
		float prevTime = 0.0f;
		Color tmpColor = renderer.material.color;
		while( ctr < m_curve[m_curve.length-1].time )
		{
			tmpColor.a = m_curve.Evaluate(ctr);
			renderer.material.color = tmpColor;
			
			// Sampled before the yield so the difference after it is one frame's unscaled
			// duration.
			prevTime = Time.realtimeSinceStartup;
			yield return 0;
			
			if( m_ignoreTimeScale )
			{
				ctr += Time.realtimeSinceStartup - prevTime;
			}
			else
			{
				ctr += Time.deltaTime;
			}
			
			// With looping on, the counter wraps before the while check, so the animation never
			// ends by itself.
			if( m_loop )
			{
				if( ctr >= m_curve[m_curve.length-1].time )
				{
					ctr = 0.0f;
				}
			}
		}
		
		// Reached only without looping; snaps to the last key's value.
		tmpColor.a = m_curve[m_curve.length-1].value;
		renderer.material.color = tmpColor;
	}
	#endregion
}
