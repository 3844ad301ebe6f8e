using UnityEngine;
using System.Collections;

// Allows for animated flickering of light
[RequireComponent (typeof(Light))]
[RequireComponent (typeof(TriggerBase))]
public class BhvrLightFlicker : MonoBehaviour
{
	#region Enums
	// Flicker types
	public enum Mode
	{
        OnlyOnceWhenTriggered,// Animation will only play once when triggered
		Loop// Animation will keep looping while alive
	}
	#endregion

	#region Public
	// Curve storing brightness
	public AnimationCurve		m_lightState;
	// Audioplayer to play noise
	public BhvrAudio			m_audioPlayer;
	#endregion
	
	#region Serialized Public
	// Id to listen to
	public string 			m_id = "light_flicker";
	// Mode of flickering to use
	public Mode				m_mode = Mode.Loop;
	#endregion
	
	#region Private
	// Trigger
	private TriggerBase 		m_trigger = null;
	// Audio player internally
	private BhvrAudio			m_audio = null;
	#endregion
	
	#region Private Functions
	// Stop coroutine when disabled
	void OnDisable()
	{
		StopAllCoroutines();
	}

	// Use this for initialization
	void Start () 
	{
		m_trigger = GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, StartFlicker);
	}
	
	// Start animation flicker
	public void StartFlicker()
	{
		// Stops a running flicker first so repeated fires restart the curve instead of running two
		// at once.
		StopAllCoroutines();
		StartCoroutine(Flicker());
	}

	// Stops any coroutine
		public void StopFlicker()
	{
		StopAllCoroutines();
	}
	
	// Coroutine for flicker
	private IEnumerator Flicker()
	{
		float timer = 0;
		int i = 0;
		while(true)
		{
			// Keys are applied in order as their times pass, at most one per frame, so closely
			// spaced keys lag.
			if(timer >= m_lightState[i].time)
			{
				// Any positive curve value turns the light on; the value is not used as
				// brightness.
				light.enabled = m_lightState[i].value > 0;
				if(light.enabled)
				{
					m_audioPlayer.Play();
				}
				i ++;
			}
			yield return 0;
			timer += Time.deltaTime;
			// Loop restarts from the first key; OnlyOnceWhenTriggered ends the coroutine and
			// leaves the light as the last key set it.
			if(i == m_lightState.length)
			{
				if(m_mode == Mode.Loop)
				{
					i = 0;
					timer = 0;
				}
				else
				{
					break;
				}
			}
		}
	}
	#endregion
}
