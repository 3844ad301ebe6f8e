/*
 * Cycles a set of lights through a list of on/off patterns, each a string with one character per
 * light where '1' means enabled. Each trigger fire finds the pattern that matches the current
 * lights and applies the next one, wrapping to the first.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class MultiLightToggle : MonoBehaviour 
{
	public string m_id = "multi_light_toggle";
	public GameObject[] m_lightObjects;
	public string[] m_lightPatterns;

	private TriggerBase m_trigger;
	private Light[] m_lights;	// cached list of the lights to manipulate

	void OnEnable()
	{
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}

	void OnDisable()
	{
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	void Start () 
	{
		m_lights = new Light[m_lightObjects.Length];
		
		for (int i=0; i<m_lightObjects.Length; i++)
		{
			m_lights[i] = m_lightObjects[i].GetComponentInChildren<Light>();
		}

		m_trigger = GetComponent<TriggerBase>();
		m_trigger.AddFireCallBack(m_id, ToggleLights);
	}

	void ToggleLights()
	{
		int currPatternIndex = DecideCurrentPatternIndex();
		int nextPatternIndex = currPatternIndex+1;
		
		if (nextPatternIndex >= m_lightPatterns.Length)
		{
			nextPatternIndex = 0;
		}
		
		SetLightsToPattern(m_lightPatterns[nextPatternIndex]);
	}
	
	/// <summary>
	/// Builds the current state string: lights on, off, on give "101". With patterns
	/// {"100","101","011"} that is index 1, so ToggleLights applies "011". No match counts as index
	/// 0, so the next pattern is index 1.
	/// </summary>
	int DecideCurrentPatternIndex()
	{
		string currLightPatternStr = string.Empty;
		for (int i=0; i<m_lights.Length; i++)
		{
			currLightPatternStr += m_lights[i].enabled ? "1" : "0";
		}
		
		int idx = -1;			// illegal value
		for (int i=0; i<m_lightPatterns.Length; i++)
		{
			if (currLightPatternStr == m_lightPatterns[i])
			{
				idx = i;
				break;
			}
		}
		
		if (idx < 0)		// if illegal, default to 0
		{
			Debug.LogWarning("[MultiLightToggle] Cannot find a pattern match! Defaulting to first pattern.");
			idx = 0;
		}
		
		return idx;
	}
	
	void SetLightsToPattern(string pattern)
	{
		for (int i=0; i<m_lights.Length; i++)
		{
			// Any character other than '1' turns its light off; the pattern needs at least one
			// character per light.
			m_lights[i].enabled = (pattern[i] == '1') ? true : false;
		}
	}

	void OnLevelRestore(Message m)
	{
		// A level restore always returns the lights to the first pattern.
		SetLightsToPattern(m_lightPatterns[0]);
	}
}
