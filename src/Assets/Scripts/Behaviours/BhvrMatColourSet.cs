using UnityEngine;

// Sets material colour
[RequireComponent (typeof(TriggerBase))]
public class BhvrMatColourSet : MonoBehaviour
{
	#region Serialized 
	// Id to listen to
	public string			m_id = "matColourSet";
	/// <summary>
	/// Target colour, and blend time in seconds.
	/// </summary>
	public Color			m_colour = Color.white;
	public float			m_duration = 0.5f;
	#endregion
	
	#region Private
	// Trigger
	private TriggerBase m_triggerBase;
	private bool			m_bSettingColour = false;
	private float			m_elapsedTime = 0.0f;
	private Color			m_tempColour;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_id, SetMatColour);
	}
	
	// Caches the colour stored in material and starts blending towards the new colour
	private void SetMatColour()
	{
		m_bSettingColour = true;
		m_elapsedTime = 0.0f;
		// Firing again restarts the blend from the current colour.
		m_tempColour = renderer.material.GetColor("_Color");
	}
	
	private void Update()
	{
		if( m_bSettingColour )
		{
			m_elapsedTime += Time.deltaTime;
			// Past the duration the exact target is written and the blend ends.
			if( m_elapsedTime > m_duration )
			{
				renderer.material.SetColor("_Color", m_colour);
				m_bSettingColour = false;
			}
			else
			{
				// Lerps from the previous frame's result, so the blend runs ahead of linear: at t
				// 0.5 one step closes half the remaining gap.
				m_tempColour = Color.Lerp(m_tempColour, m_colour, m_elapsedTime/m_duration);
				renderer.material.SetColor("_Color", m_tempColour);
			}
		}
	}
	#endregion
}
