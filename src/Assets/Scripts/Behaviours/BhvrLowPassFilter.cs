using UnityEngine;
using System.Collections;

// Allows for animating the filter
[RequireComponent (typeof(AudioLowPassFilter))]
[RequireComponent (typeof(TriggerBase))]
public class BhvrLowPassFilter : MonoBehaviour
{
	#region Public
	// Curve when enabling
	public AnimationCurve 	enable_cutoffFrequency;
	// Curve when disabling
	public AnimationCurve 	disable_cutoffFrequency;
	#endregion
	
	#region Serialized Public
	// Id to begin the enabling
	public string 			m_idEnable = "filter_enable";
	// Id to begin the disabling
	public string 			m_idDisable = "filter_disable";
	#endregion
	
	#region Private
	// reference to AudioLowPassFilter
	private AudioLowPassFilter m_filter;
	// reference to TriggerBase
	private TriggerBase m_triggerBase;
	#endregion
	
	#region Private Functions
	// Use this for initialization
	void Start () 
	{
		m_filter = GetComponent<AudioLowPassFilter>();
		
		m_triggerBase = GetComponent<TriggerBase>();
		m_triggerBase.AddFireCallBack(m_idEnable, RunEnable);
		m_triggerBase.AddFireCallBack(m_idDisable, RunDisable);
	}
	
	// Begin enabling process
	private void RunEnable()
	{
		// Stopping first keeps an enable and a disable curve from fighting over the cutoff.
		StopAllCoroutines();
		StartCoroutine(SetFrequencyEnable());
	}
	
	// Begin disabling process
	private void RunDisable()
	{
		StopAllCoroutines();
		StartCoroutine(SetFrequencyDisable());
	}
	
	private IEnumerator SetFrequencyEnable()
	{
		float time = 0;
		// Runs up to and including the last key's time; the curve needs at least one key.
		while(time <= enable_cutoffFrequency[enable_cutoffFrequency.length - 1].time)
		{
			// The last value written is from the last frame inside the curve's end. With the last
			// key at 1.0 and frames at 0.98 then 1.01, the cutoff stays at the 0.98 value.
			m_filter.cutoffFrequency = enable_cutoffFrequency.Evaluate(time);
			yield return null;
			time += Time.deltaTime;
		}
	}
	
	/// <summary>
	/// Same as the enable coroutine but driven by the disable curve.
	/// </summary>
	private IEnumerator SetFrequencyDisable()
	{
		float time = 0;
		while(time <= disable_cutoffFrequency[disable_cutoffFrequency.length - 1].time)
		{
			m_filter.cutoffFrequency = disable_cutoffFrequency.Evaluate(time);
			yield return null;
			time += Time.deltaTime;
		}
	}
	#endregion
}
