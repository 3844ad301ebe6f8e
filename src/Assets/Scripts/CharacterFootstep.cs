/*
 * Fires a footstep trigger at spaced intervals while the character moves and picks which audio cue
 * those steps use. Update advances a counter, slowed while the character is hurt by light, and
 * fires once it passes the base gap plus a random variance. Footstep zones are counted by cue
 * name: the first entry into a zone switches the cue, and leaving the last one restores a
 * remaining zone's cue or the default set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[RequireComponent(typeof(BhvrAudio))]
[RequireComponent(typeof(CharacterMove))]
[RequireComponent(typeof(CharacterLightHandler))]
public class CharacterFootstep : MonoBehaviour
{
	public AudioCue m_defaultSoundSet;
	public TriggerElement m_triggerFootstep;
	/// <summary>
	/// Each gap is this plus a fresh variance: 0.25 ± 0.1 gives gaps from 0.15 to 0.35 s.
	/// </summary>
	public float m_durationBetweenSteps = 0.25f;
	public float m_durationVariance = 0.1f;
	
	private float m_curVariance;
	private CharacterMove m_charMove;
	private CharacterLightHandler m_charLH;
	private BhvrAudio m_bhvrAudio;
	private TriggerBase m_triggerBase;
        
	private float m_ctr;

	/// <summary>
	/// Entry count per cue name, so overlapping colliders of one zone need as many exits as
	/// entries; m_dictZoneCues maps the same names to their cues.
	/// </summary>
	Dictionary<string,int> m_dictCurrZones = new Dictionary<string, int>();
	Dictionary<string,AudioCue> m_dictZoneCues = new Dictionary<string, AudioCue>();

	// Use this for initialization
	private void Start ()
	{
		m_charMove = GetComponent<CharacterMove>();
		m_charLH = GetComponent<CharacterLightHandler>();
		m_bhvrAudio = GetComponent<BhvrAudio>();
		m_triggerBase = GetComponent<TriggerBase>();
		
		m_bhvrAudio.m_cue = m_defaultSoundSet;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (m_charMove.movable)
		{
			if (m_charMove.IsMoving &&
			    m_ctr > m_durationBetweenSteps + m_curVariance)
			{
				// The counter also runs while standing still, so the first step after starting to
				// move fires at once if a full gap has already passed.
				m_triggerBase.Fire(m_triggerFootstep);
				m_ctr = 0;
				m_curVariance = Random.Range(-m_durationVariance, m_durationVariance);
			}
		}
                
		float deltaTime = Time.deltaTime;
		// Light slows the counter by the same penalty applied to movement, spacing steps further
		// apart.
		if (m_charLH.IsHurtByLight)
		{
			deltaTime *= Settings.MOVE_SCALE_DOWN_PENALTY;
		}
		m_ctr += deltaTime;
	}
	
	public void EnterZone(AudioCue newZoneCue)
	{
		// Only the first entry into a name switches the cue; later entries just count.
		if(m_dictCurrZones.ContainsKey(newZoneCue.name))
		{
			m_dictCurrZones[newZoneCue.name]++;
		}else
		{
			m_dictCurrZones.Add(newZoneCue.name,1);
			m_dictZoneCues[newZoneCue.name] = newZoneCue;
			m_bhvrAudio.m_cue = newZoneCue;
		}
	}
	
	public void LeaveZone(AudioCue exitZoneCue)
	{
		if(m_dictCurrZones.ContainsKey(exitZoneCue.name))
		{
			// Exits short of the last leave the cue alone and return early.
			int remainingCount = m_dictCurrZones[exitZoneCue.name]-1;
			if(remainingCount <= 0)
			{
				m_dictCurrZones.Remove(exitZoneCue.name);
				m_dictZoneCues.Remove(exitZoneCue.name);
			}else
			{
				m_dictCurrZones[exitZoneCue.name] = remainingCount;
				return;
			}
		}
		// If the zone left was the one playing, the cue falls back to the last value in the
		// dictionary's enumeration among zones still entered; with none left it returns to the
		// default set below.
		if(m_dictCurrZones.Count > 0 && m_bhvrAudio.m_cue == exitZoneCue)
		{
			// back to a zone the character is still in
			m_bhvrAudio.m_cue = m_dictZoneCues.Values.Last();
		}
		if(m_dictCurrZones.Count == 0)
		{
			m_bhvrAudio.m_cue = m_defaultSoundSet;
		}else if(m_dictCurrZones.Count > 1)
		{
			Debug.LogWarning("[CharacterFootstep] Too many overlapping footstep zones, I am confused.");
		}
	}
}
