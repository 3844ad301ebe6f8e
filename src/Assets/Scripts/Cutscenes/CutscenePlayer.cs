/*
 * Plays a cutscene when the attached TriggerBase fires with m_id. StartSequence hands Prepare to a
 * fade-out message, and Prepare swaps the main camera and the active character for the cutscene
 * camera and animations. The Play coroutine then waits on the camera clips and the optional custom
 * part, and a second fade-out hands off to Cleanup. Cleanup restores the scene, then fades in
 * after m_lastFadeInDuration seconds with Finish as the callback. Pause input stays disabled from
 * StartSequence until Finish.
 */
using UnityEngine;
using System.Collections;

//
//	This is a class for cutscene serivce.
//
[RequireComponent (typeof (TriggerBase))]
public class CutscenePlayer : MonoBehaviour 
{
	public	string				m_id					= "startScene";
	public	Animation[]			m_animations;
	public	Animation			m_cameraAnimation;
	public	float				m_lastFadeInDuration	= 0.5f;
	public	bool				m_audioFadeIn			= true;
	public	bool				m_audioFadeOut			= true;
	public	CutsceneCustomBase	m_custom;

	private	Camera				m_camMain;
	private	AudioListener		m_listenerMain;
	private TriggerBase			m_triggerBase;
	private int					m_currClipIndex			= 0;

	private	void	Start  ()
	{
		m_triggerBase = GetComponent <TriggerBase> ();
		// Registers StartSequence under m_id, so the cutscene starts only when the trigger fires
		// with that id.
		m_triggerBase.AddFireCallBack (m_id, StartSequence);
	}
	public	int			CurrClipIndex
	{
		get {	return m_currClipIndex;	}
	}
	private	bool		CustomFinished
	{
		// With no custom part set, this counts as finished.
		get {	return m_custom == null || m_custom.hasFinished;	}
	}
	private	void	StartSequence  ()
	{
		new MessageStartFadeout (Prepare, m_audioFadeOut);
		MgrInput.Instance.DisableInput (InputKey.Pause);
	}
	private	void	Prepare  ()
	{
		//	Replace main camera.
		CharacterMove characterMove	= MgrCharacter.Instance.activeCharacter.GetComponent <CharacterMove>();
		characterMove.StopDead ();
		characterMove.movable	= false;

		m_camMain					= Camera.main;
		m_camMain.enabled			= false;
		// The main camera must have a parent here, or this line throws.
		m_listenerMain				= m_camMain.transform.parent.GetComponentInChildren<AudioListener>();
		if (m_listenerMain != null)
		{
			m_listenerMain.enabled	= false;
		}
		m_cameraAnimation.gameObject.SetActive (true);
		m_cameraAnimation.GetComponentInChildren <Camera>().enabled	= true;
		m_cameraAnimation.Play ();

		MgrCharacter.Instance.activeCharacter.gameObject.SetActive (false);

		//	Prepare animation.
		foreach (Animation animation in m_animations)
		{
			animation.gameObject.SetActive (true);
			animation.Play ();
		}
		if (m_custom != null)
		{
			m_custom.Play ();
		}

		StartCoroutine (Play ());
	}
	private	IEnumerator	Play  ()
	{
		yield return 0;
		new MessageStartFadein (null, m_audioFadeIn);

		// Clip names are collected first so the loop below can switch clips by index.
		string []	animNames	= new string[m_cameraAnimation.GetClipCount ()];
		int			i			= 0;
		foreach (AnimationState anim in m_cameraAnimation)
		{
			animNames[i]		= anim.clip.name;
			i++;
		}
		float		ctr			= 0.0f;
		float		fadeDuration	= MgrGUI.Instance.GetComponentInChildren <ScreenFadeTransition>().m_fadeDuration;
		while (ctr < fadeDuration)
		{
			yield return 0;
			ctr					+= Time.deltaTime;
		}
		// While the custom part is still running, the current clip plays to its full length. Once
		// the custom part is done, the loop stops fadeDuration early so the closing fade overlaps
		// the end of the clip. For example, a 6 s clip with a 1 s fade ends the loop at ctr 5 s.
		// Note that ctr still holds the time spent in the fade-in wait.
		while ((!CustomFinished && ctr < m_cameraAnimation.clip.length) || 
				(CustomFinished && ctr < (m_cameraAnimation.clip.length - fadeDuration)))
		{
			if (MgrInput.Instance.GetInputDown (InputKey.GUI_Cancel))
			{
				break;
			}
			yield return 0;
			ctr					+= Time.deltaTime;
			// After the last clip, ctr is not reset, so the loop condition ends the loop.
			if (ctr >= m_cameraAnimation.clip.length)
			{
				m_currClipIndex++;
				if (m_currClipIndex < m_cameraAnimation.GetClipCount ())
				{
					ctr							= 0;
					m_cameraAnimation.clip 		= m_cameraAnimation [animNames[m_currClipIndex]].clip;
					m_cameraAnimation.Play ();
				}
			}
		}
		// Holds the cutscene until the custom part finishes or cancel is pressed.
		while (!CustomFinished)
		{
			if (MgrInput.Instance.GetInputDown (InputKey.GUI_Cancel))
			{
				break;
			}
			yield return true;
		}

		new MessageStartFadeout (Cleanup);
	}
	private	void	Cleanup  ()
	{
		foreach (Animation animation in m_animations)
		{
			Destroy (animation.gameObject);
		}
		Destroy (m_cameraAnimation.gameObject);

		m_camMain.enabled			= true;
		if (m_listenerMain != null)
		{
			m_listenerMain.enabled	= true;
		}
		MgrCharacter.Instance.activeCharacter.gameObject.SetActive (true);
		if (m_custom != null)
		{
			m_custom.Cleanup ();
		}
		// The character was reactivated above, so its components can be reset here.
		MgrCharacter.Instance.activeCharacter.GetComponent <CharacterAnimation>().SetToIdleAnim ();
		MgrCharacter.Instance.activeCharacter.GetComponent <CharacterMove>().movable= true;

		StartCoroutine (LastFadeIn ());
	}
	private	IEnumerator	LastFadeIn  ()
	{
		yield return new WaitForSeconds (m_lastFadeInDuration);

		new MessageStartFadein (Finish);
	}
	private	void	Finish  ()
	{
		MgrInput.Instance.EnableInput (InputKey.Pause);
		if (m_custom != null)
		{
			m_custom.Finish ();
		}
	}
}
