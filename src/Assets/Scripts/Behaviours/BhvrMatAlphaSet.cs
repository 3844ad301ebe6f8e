using UnityEngine;

// Sets the alpha in material to a particular value
[RequireComponent (typeof(TriggerBase))]
public class BhvrMatAlphaSet : MonoBehaviour
{
	#region Serialized Public
	// Id to listen to
	public string			m_id = "matAlphaSet";
	// Value to use
	public float 			m_alpha = 1.0f;
	#endregion
	
	#region Private
	// Trigger component
	private TriggerBase m_triggerBase;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, SetMatAlpha);
	}
	
	// Caches the value stored in material and sets it with a new alpha value
	private void SetMatAlpha()
	{
		// set alpha
		BhvrMatAlphaCurve[] bhvrs = GetComponents<BhvrMatAlphaCurve>();
		// Stops every alpha curve on the object first; otherwise a running curve would overwrite
		// this alpha next frame.
		foreach(BhvrMatAlphaCurve bhvr in bhvrs)
		{
			bhvr.StopAllCoroutines();
		}
		// Only alpha changes; the material's RGB is kept.
		Color tmpColor = renderer.material.color;
		tmpColor.a = m_alpha;
		renderer.material.color = tmpColor;
	}
	#endregion
}
