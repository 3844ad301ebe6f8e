/*
 * Drives the main camera at a fixed height: it may start at a scenic pose, pan to the level exit
 * and back, then follow the character. A new start pans to the exit, and a resumed game first
 * tweens from the scenic pose. Retry, death and level restore re-enable tracking. The pans chain
 * through iTween completion callbacks on this object, while the panning, menu and tracking flags
 * record the active stage.
 */
using UnityEngine;
using System.Collections;

public class CameraMain : MonoBehaviour
{	
	public Vector3				m_scenicCamPos;
	public Quaternion			m_scenicCamRotn;
	public float				m_enforceHeight = 20.0f;
	public float				m_panSpeed = 10.0f;
	public float				m_panPauseTime = 1.0f;
	public float				m_panFromScenicCamTime = 2.0f;
	public float				m_trackDelay = 1.0f;
	public bool					m_enableTrackingOnDeath = true;
	
	public TriggerElement		m_trigPlayJournalSound = new TriggerElement("journal"); 
	public TriggerElement		m_trigPlayPanTo = new TriggerElement("pan_to"); 
	public TriggerElement		m_trigPlayPanBack = new TriggerElement("pan_back"); 
	
	/// <summary>
	/// This is the point above the character's start at the fixed height; pans return here and
	/// tracking starts from it.
	/// </summary>
	private Vector3				m_camStartPos;
	private float				m_cameraFixedHeight;
	private bool				m_bIsInMenu;
	private bool				m_bIsPanning;
	private bool				m_bIsTrackingEnabled;
	
	private TriggerBase			m_triggerBase;
	private GameObject			m_gobCharacter;
	
	private void OnEnable()
	{
		Messenger.Listen(typeof(MessageCharacterDies),	OnCharacterDeath);
		Messenger.Listen(typeof(MessageGameNewStart),	OnNewStart);
		Messenger.Listen(typeof(MessageGameRetry),		OnRetry);
		Messenger.Listen(typeof(MessageGameResumeLast),	TweenFromScenicCam);
		Messenger.Listen(typeof(MessageLevelRestore),	OnLevelRestore);
	}

	private void OnDisable()
	{
		Messenger.Remove(typeof(MessageCharacterDies),	OnCharacterDeath);
		Messenger.Remove(typeof(MessageGameNewStart),	OnNewStart);
		Messenger.Remove(typeof(MessageGameRetry),		OnRetry);
		Messenger.Remove(typeof(MessageGameResumeLast),	TweenFromScenicCam);
		Messenger.Remove(typeof(MessageLevelRestore),	OnLevelRestore);
	}
	
	void Awake()
	{
		m_triggerBase = this.GetComponent<TriggerBase>();
		
		// A positive m_enforceHeight fixes the height; zero or less keeps the height the camera
		// had in the scene.
		if( m_enforceHeight > 0 )
		{
			m_cameraFixedHeight = m_enforceHeight;
		}
		else
		{
			m_cameraFixedHeight = this.transform.position.y;
		}
	}
	
	void Start()
	{
		m_bIsTrackingEnabled = false;
		
		m_gobCharacter = MgrCharacter.Instance.activeCharacter;
		
		// The character's rigidbody position is read once, so later pans return to where the
		// character stood when the camera started.
		m_camStartPos.x = m_gobCharacter.rigidbody.position.x;
		m_camStartPos.y = m_cameraFixedHeight;
		m_camStartPos.z = m_gobCharacter.rigidbody.position.z;
		
		// The scenic pose is used only on first load when continuing from a save, and the camera
		// then waits in menu state.
		if( MgrLevel.Instance.IsFirstLoad && MgrCheckpoint.ContinueFromSave )
		{
			this.transform.position = m_scenicCamPos;
			this.transform.rotation = m_scenicCamRotn;
			
			m_bIsInMenu = true;
		}
		else
		{
			this.transform.position = m_camStartPos;
		}
		
		// Set all the cameras event mask to none
		foreach( Camera subCamera in this.GetComponentsInChildren<Camera>() )
		{
			// An event mask of zero stops these cameras from sending mouse events to any layer.
			subCamera.eventMask = 0;
		}
	}
	
	public bool IsPanning
	{ 
		get { return m_bIsPanning; }
	}

	public bool IsInMenu
	{ 
		get { return m_bIsInMenu; }
	}
	
	public bool TrackingEnabled
	{
		get
		{
			return m_bIsTrackingEnabled;
		}
		set
		{
			m_bIsTrackingEnabled = value;
			if( m_bIsTrackingEnabled )
			{
				// one tracking loop at a time, when enabled again while already tracking
				StopCoroutine("TrackingUpdate");
				StartCoroutine("TrackingUpdate");
			}
		}
	}
	
	public void CancelPan()
	{
		// This stops all tweens and coroutines, jumps to the pan's end state, then fades the
		// camera's audio over half a second.
		iTween.Stop( this.gameObject );
		StopAllCoroutines();
		
		OnTweenComplete();
		
		StartCoroutine( FadeOutAudio( 0.5f ) );
	}
	
	void OnNewStart(Message m)
	{
		TweenToExit();
	}
	
	void OnRetry(Message m)
	{
		m_bIsInMenu = false;
		m_bIsPanning = false;
		
		TrackingEnabled = true;
	}
	
	void OnCharacterDeath(Message msg)
	{
		// Any running pan or tracking loop ends before tracking restarts, if it is allowed.
		StopAllCoroutines();
		
		if(m_enableTrackingOnDeath)
		{
			TrackingEnabled = true;
		}
	}
	
	void OnLevelRestore(Message m)
	{
		StartCoroutine( WaitAndMoveToCharacter() );
	}
	
	IEnumerator WaitAndMoveToCharacter()
	{
		// Tracking stops for 0.75 s before the camera jumps above the character, so the loop does
		// not pull it meanwhile.
		TrackingEnabled = false;
		yield return new WaitForSeconds( 0.750f );
		Vector3 camPos = this.transform.position;
		
		camPos.x = m_gobCharacter.transform.position.x;
		camPos.y = m_cameraFixedHeight;
		camPos.z = m_gobCharacter.transform.position.z;
		
		this.transform.position = camPos;
		TrackingEnabled = true;
	}
	
	void TweenToExit()
	{
		m_bIsInMenu = false;
		m_bIsPanning = true;
		
		// Find the game's exit
		GameObject[] levelExit = GameObject.FindGameObjectsWithTag("Finish");
		GameObject cameraWorldExitNode = null;
            foreach( GameObject exitNode in levelExit )
            {
				// The first Finish-tagged object that carries a BhvrEndLevel component becomes the
				// pan target.
				if( exitNode != null && exitNode.GetComponent<BhvrEndLevel>() != null )
				{
					cameraWorldExitNode = exitNode;
					break;
				}
            }
		
		// If there's no exit point, don't continue with the panning
		if( cameraWorldExitNode == null )
		{
			// Returning here leaves m_bIsPanning set and tracking off, because the completion
			// chain that clears them never starts.
			return;
		}
		
		Vector3 camExitPos = cameraWorldExitNode.transform.position;
		camExitPos.y = m_cameraFixedHeight;
		
		// Using speed rather than time makes the pan's duration grow with its distance.
		iTween.MoveTo(this.gameObject, iTween.Hash(
			    					"name",     		"introTweenExit", 
			    					"position", 		camExitPos, 
				 					"speed",    		m_panSpeed,
			    					"easetype", 		iTween.EaseType.easeInOutSine,
			    					"oncompletetarget",	this.gameObject,
			    					"oncomplete",		"TweenToChar"
									) );
		
		m_triggerBase.Fire(m_trigPlayPanTo);
	}
	
	IEnumerator TweenToChar()
	{
		if(MgrSave.IsInLoopMode() == false)
		{
			m_triggerBase.Fire( m_trigPlayJournalSound );
		}
		
		yield return new WaitForSeconds(m_panPauseTime);
		
		iTween.MoveTo(this.gameObject, iTween.Hash(
						    		"name",     		"introTweenChar", 
						    		"position", 		m_camStartPos, 
			    					"speed",    		m_panSpeed,
						    		"easetype", 		iTween.EaseType.easeInOutSine,
				    				"oncompletetarget",	this.gameObject,
				    				"oncomplete",		"OnTweenComplete"
			    					) );
		
		m_triggerBase.Fire(m_trigPlayPanBack);
	}
	
	void TweenFromScenicCam(Message m)
	{
		// The move and a rotation to a straight-down view run together over the same time; only
		// the move's completion continues to TweenToExit.
		iTween.MoveTo(this.gameObject, iTween.Hash(
						    		"name",     		"introTweenFromScenicCam", 
									"position", 		m_camStartPos,
									"time",				m_panFromScenicCamTime,
									"easetype", 		iTween.EaseType.linear,
				    				"oncompletetarget",	this.gameObject,
				    				"oncomplete",		"TweenToExit"
			    					) );
						    				
		iTween.RotateTo( gameObject,iTween.Hash(
						    		"name",     		"introTweenRotateFromScenicCam",
								    "rotation",			Quaternion.LookRotation( -Vector3.up, Vector3.forward ).eulerAngles,
									"time",				m_panFromScenicCamTime,
									"easetype", 		iTween.EaseType.linear
				   					) );
	}
	
	void OnTweenComplete()
	{
		m_bIsPanning = false;
		
		// Snapping to m_camStartPos makes a cancelled pan end where a finished one would.
		this.transform.position = m_camStartPos;
		
		TrackingEnabled = true;
	}
	
	IEnumerator FadeOutAudio( float fadeDuration )
	{
		float currVolume = audio.volume;
		float ctr = fadeDuration;
		while( ctr > 0 && audio != null)
		{
			// Volume falls linearly with the time left; for example, over 0.5 s at 0.8 volume,
			// 0.25 s left gives 0.4.
			audio.volume = ctr/fadeDuration * currVolume;
			yield return 0;
			ctr -= Time.deltaTime;
		}
		
		audio.clip = null;
	}
	
	IEnumerator TrackingUpdate()
	{
		// The loop ends on the first frame after TrackingEnabled is set to false.
		while( m_bIsTrackingEnabled )
		{
			Vector3 targetPos = m_gobCharacter.transform.position;
			targetPos.y = m_cameraFixedHeight;
			Vector3 currPos = this.transform.position;
			// Each frame closes deltaTime / m_trackDelay of the gap. With a one-second delay at 50
			// fps, a 10-unit gap shrinks by 0.2.
			currPos.x += ( targetPos.x - currPos.x ) / m_trackDelay * Time.deltaTime;
			currPos.y += ( targetPos.y - currPos.y ) / m_trackDelay * Time.deltaTime;
			currPos.z += ( targetPos.z - currPos.z ) / m_trackDelay * Time.deltaTime;
			
			this.transform.position = currPos;
			
			yield return 0;
		}
	}
}
