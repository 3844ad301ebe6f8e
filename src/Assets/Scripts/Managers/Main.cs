/*
 * Runs a level's session flow as a singleton. It keeps the character still until loading, menus
 * and the intro camera pan finish, then turns on movement and pausing. Each frame it routes input
 * to starting or stopping the shadow echo, or to pausing, and then pumps the Messenger, shadow
 * echo and input managers. Death leads to a fade out, then RestoreLevel, then a muted and delayed
 * fade in. On destroy it saves a start checkpoint for the next level if this one was just
 * completed.
 */
using UnityEngine;
using System.Collections;

public sealed class Main : MonoBehaviour
{
	private bool m_bPauseEnabled = true;
	private bool m_bIsCharAlive = true;
	public bool m_echoModeEnabled;
	public bool m_echoToggleEnabled = true;
	private bool m_isPaused;
	private bool m_bDeathSkipped;

	private bool m_bIsPanning;
	/// <summary>
	/// Freezes nest: each freeze increments this count, and time resumes only when it returns to
	/// zero.
	/// </summary>
	private int m_frozenCount;
	private CameraMain m_camMain;
	private CharacterMove m_charMove;
	private CharacterLightHandler m_charLightHandler;

	private static Main m_instance;
	public static Main Instance {
		get { return m_instance; }
	}
	void Awake() {
		m_instance = this;
		// In loop mode, echo mode is forced on for every level except the one named Level Limbo.
		if (MgrSave.IsInLoopMode() && Application.loadedLevelName != "Level Limbo") {
			m_echoModeEnabled = true;
		}
	}
	
	IEnumerator Start() {
		// Pause stays off until the intro sequence at the end of Start has completed.
		m_bPauseEnabled = false;
		if (m_echoModeEnabled) {
			MgrInput.Instance.EnableInput (InputKey.Shadow_Echo_Mode);
		} else {
			MgrInput.Instance.DisableInput( InputKey.Shadow_Echo_Mode );
		}
	
		if (m_echoToggleEnabled) {
			MgrInput.Instance.EnableInput (InputKey.Shadow_Echo_Toggle);
		} else {
			MgrInput.Instance.DisableInput (InputKey.Shadow_Echo_Toggle);
		}

		MgrShadowEcho.Instance.CleanUpEchoes ();
		
		MgrShadowEcho.Instance.TimeScale = 0.2f;
		
		m_charMove = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove> ();
		m_charLightHandler = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterLightHandler> ();
		
		m_camMain = Camera.main.transform.parent.GetComponent<CameraMain>();
		
		m_charMove.movable = false;
		while (!ScreenLoading.hasFinished) {
			yield return 0;
		}

		// A first load without a save sends new-start, and a later load without a save sends
		// retry. Continuing from a save sends neither.
		if (MgrLevel.Instance.IsFirstLoad && !MgrCheckpoint.ContinueFromSave) {
			new MessageGameNewStart();
		} else if (!MgrLevel.Instance.IsFirstLoad && !MgrCheckpoint.ContinueFromSave) {
			new MessageGameRetry ();
		}
		MgrInput.Instance.DisableInput(InputKey.Interact);

		yield return new WaitForSeconds(1f);
		while (m_camMain.IsInMenu) {
			yield return 0;
		}
		while (m_camMain.IsPanning) {
			// Any input during the intro pan cancels it, and the loop exits once panning stops.
			if (MgrInput.Instance.GetAnyInputDown ())
				m_camMain.CancelPan ();
			yield return 0;
		}
		MgrInput.Instance.EnableInput (InputKey.Interact);
		MgrCheckpoint.ContinueFromSave = false;
		m_charMove.movable = true;
		m_bPauseEnabled = true;
	}
	
	void OnEnable() {
		Messenger.Listen(typeof(MessageCharacterDies), OnCharacterDeath);
		Messenger.Listen(typeof(MessageGameFreeze), OnGameFreeze);
		Messenger.Listen(typeof(MessageGameUnfreeze), OnGameUnfreeze);
		Messenger.Listen(typeof(MessageLevelEnd), OnLevelEnd);
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}

	void OnDisable() {
		Messenger.Remove(typeof(MessageCharacterDies), OnCharacterDeath);
		Messenger.Remove(typeof(MessageGameFreeze), OnGameFreeze);
		Messenger.Remove(typeof(MessageGameUnfreeze), OnGameUnfreeze);
		Messenger.Remove(typeof(MessageLevelEnd), OnLevelEnd);
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	void Update() {
		// The else-if chain gives echo start priority, then echo stop, then pause, so at most one
		// of them happens per frame.
		if(	m_bIsCharAlive && m_charMove.movable && !m_charLightHandler.IsHurtByLight && m_frozenCount == 0 
		   && MgrInput.Instance.GetInputDown(InputKey.Shadow_Echo_Mode) ) {
			MgrShadowEcho.Instance.Start();
		}
		else if(	m_bIsCharAlive && m_frozenCount == 0 && MgrShadowEcho.Instance.IsInActiveMode 
		        && (m_charLightHandler.IsHurtByLight || MgrInput.Instance.GetInputUp(InputKey.Shadow_Echo_Mode)) ) {
			MgrShadowEcho.Instance.Stop();
		}
		// toggle pause
		else if( m_bPauseEnabled && (MgrInput.Instance.GetInputDown(InputKey.Pause) 
		                            || ( m_isPaused && MgrInput.Instance.IsUsingController && MgrInput.Instance.GetInputDown(InputKey.GUI_Cancel) )) ) {
			TogglePause();
		}

		// After death, any input skips the rest of the wait. The flag stops a second press from
		// reloading again.
		if( !m_bIsCharAlive && !m_bDeathSkipped && MgrInput.Instance.GetAnyInputDown() ) {
			m_bDeathSkipped = true;
			FadeOutAndReload();
		}

		// These updates run after the input checks above, so this frame's input reads happen
		// before MgrInput.DoUpdate.
		Messenger.Update(Time.deltaTime);
		MgrShadowEcho.Instance.DoUpdate();
		MgrInput.Instance.DoUpdate();
	}
	
	void OnDestroy() {
		Messenger.CleanUp();

		if( MgrLevel.Instance.HasJustCompletedLevel() ) {
			MgrSave.ClearLastCheckpoint();
			
			int currLevelIdx = -1;
			// Saves checkpoint 0 at the next level's index, but only when the loaded level is in
			// LEVELS and is not the last one.
			if( MgrLevel.LEVELS.TryGetValue( Application.loadedLevelName, out currLevelIdx) && currLevelIdx + 1 < MgrLevel.LEVELS.Count ) {
				MgrSave.SaveCheckPoint( currLevelIdx + 1, 0, string.Empty );
			}
		}
		m_instance = null;
	}

	void OnCharacterDeath(Message msg) {
		m_bIsCharAlive = false;
		m_bPauseEnabled = false;
		Time.timeScale = 1f;
		m_charMove.movable = false;
		MgrLevel.Instance.IsFirstLoad = false;
		StartCoroutine( WaitForDeathSequence() );
	}

	void OnGameFreeze(Message msg) {
		++m_frozenCount;
		if (MgrShadowEcho.Instance.IsInActiveMode) {
			MgrShadowEcho.Instance.Stop ();
		}
		Time.timeScale = 0f;

	}

	void OnGameUnfreeze(Message msg) {
		--m_frozenCount;
		if (m_frozenCount == 0) {
			Time.timeScale = 1f;
		}
	}

	void OnLevelEnd(Message msg) {
		m_bPauseEnabled = false;
	}

	void OnLevelRestore(Message msg) {
		MgrShadowEcho.Instance.CleanUpEchoes (true);
	}

	IEnumerator WaitForDeathSequence() {
		yield return new WaitForSeconds(4f);
		FadeOutAndReload();
	}

	public void FadeOutAndReload() {
		// Stopping coroutines cancels the pending death wait, so a skipped death cannot reload
		// twice. RestoreLevel is handed to the fade-out message.
		StopAllCoroutines();

		AudioManager.Instance.FadeOutAllLayers(1f);
		new MessageStartFadeout( RestoreLevel );
	}

	public void TogglePause() {
		m_isPaused = m_isPaused ? false : true;
		if( m_isPaused ) {
			new MessageGamePause();
			MgrGUI.Instance.LoadScreen(MgrGUI.Instance.m_pauseScreen);
		}
		else {
			new MessageGameUnpause();
		}
	}

	public void SetEnablePause(bool bIsEnabled) {
		m_bPauseEnabled = bIsEnabled;
	}

	void RestoreLevel() {
		m_bIsCharAlive = true;
		m_bPauseEnabled = true;
		m_bDeathSkipped = false;
		new MessageLevelRestore();

		StartCoroutine( WaitAndFadeIn() );
	}

	IEnumerator WaitAndFadeIn() {
		// Input stays off and audio stays muted for 1.5 seconds. Then the fade in starts, and
		// input returns one second later.
		float prevVolume = AudioListener.volume;
		MgrInput.Instance.DisableAllInput();
		AudioListener.volume = 0;
		yield return new WaitForSeconds(1.5f);
		AudioListener.volume = prevVolume;
		new MessageStartFadein(null);
		yield return new WaitForSeconds(1f);
		MgrInput.Instance.EnableAllInput();
	}
}
