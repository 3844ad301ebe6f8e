/*
 * Runs a moving object around a loop of iTween paths and swings a rotating object between two
 * angles when trigger callbacks ask it to extend or retract. The go path starts after a delay. At
 * the mid point, the rotation state decides whether the mover takes the extension out and back or
 * returns straight away. Each finished leg fires the stop sound, waits the set time and starts the
 * next leg, which sets the loop pitch and fires the loop sound. A retract waits until the mover
 * has left the extension. A level restore stops everything and restarts the loop from the first go
 * node.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
public class PathExtensionMechanism : MonoBehaviour {
  /// <summary>
  /// Extend sets Extending at once, but Extended only arrives when the rotation tween finishes, and
  /// only Extended sends the mover onto the extension.
  /// </summary>
  private enum ExtendState {
    Retracted,
    Extending,
    Extended,
    Retracting
  }

  public GameObject m_movingObject;
  public Transform m_lightObject;

	public iTweenPath m_pathGo;
	public iTweenPath m_pathReturn;
	public iTweenPath m_pathExtensionGo;
	public iTweenPath m_pathExtensionReturn;
  public bool m_orientToPath = true;

	public float m_startDelay = 1f;
	public float m_speedGo = 3f;
	public float m_speedReturn = 3f;
	public float m_speedExtensionGo = 3f;
	public float m_speedExtensionReturn = 3f;

  public float m_durationWaitAtStart = 0.0f;
  public float m_durationWaitAtMid = 0.0f;
  public float m_durationWaitAtEnd = 0.0f;

	public iTween.EaseType m_easingGo = iTween.EaseType.linear;
	public iTween.EaseType m_easingReturn = iTween.EaseType.linear;
  public iTween.EaseType m_easingExtensionGo = iTween.EaseType.linear;
	public iTween.EaseType m_easingExtensionReturn = iTween.EaseType.linear;

	public string m_idExtendOn = "extendOn";
	public string m_idExtendOff = "extendOff";
  public string m_idSenderAudio = "senderAudio";

  public GameObject m_rotatingObject;
  public float m_rotateSpeed = 150.0f;
  public float m_extendedAngle = 270.0f;
  public float m_retractedAngle = 0.0f;
  public iTween.EaseType m_easingRotation = iTween.EaseType.linear;

  public BhvrAudio m_bhvrAudioLoop;
  public BhvrAudio m_bhvrAudioStop;
  public float m_loopPitchGo = 1.0f;
  public float m_loopPitchReturn = 1.0f;
  public float m_loopPitchExtensionGo = 1.0f;
  public float m_loopPitchExtensionReturn = 1.0f;

	private TriggerBase m_triggerBase;
  private TriggerBase m_triggerBaseAudio;
  private ExtendState m_state = ExtendState.Retracted;
  /// <summary>
  /// True from the start of the extension go leg until the normal return leg begins; WaitToRetract
  /// polls it.
  /// </summary>
  private bool m_bIsAtExtension = false;
  /// <summary>
  /// Set while a retract is pending or rotating, so repeated Retract calls do nothing; Extend
  /// clears it and cancels the wait.
  /// </summary>
  private bool m_bIsWaitingToRetract = false;
  private bool m_bIsWaitingForDelay = false;

  private TriggerElement m_triggerElementAudio;
  private TriggerElement m_triggerElementAudioLoop;
  private TriggerElement m_triggerElementAudioStop;

  void OnEnable () {
    Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
  }

  void OnDisable () {
    Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
  }

	IEnumerator Start () {
		m_triggerBase = GetComponent<TriggerBase>();
    m_triggerBase.AddFireCallBack(m_idExtendOn, Extend);
    m_triggerBase.AddFireCallBack(m_idExtendOff, Retract);

    m_triggerElementAudio = new TriggerElement(m_idSenderAudio);
    if (m_bhvrAudioStop != null)
    {
      m_triggerBaseAudio = m_bhvrAudioStop.GetComponent<TriggerBase>();
      m_triggerElementAudioStop = new TriggerElement(m_bhvrAudioStop.m_id);
    }
    // When both audio behaviours are set, this assignment replaces the stop behaviour's
    // TriggerBase, so loop and stop elements are both fired through the loop behaviour's
    // TriggerBase.
    if (m_bhvrAudioLoop != null)
    {
      m_triggerBaseAudio = m_bhvrAudioLoop.GetComponent<TriggerBase>();
      m_triggerElementAudioLoop = new TriggerElement(m_bhvrAudioLoop.m_id);
    }

    if (m_startDelay > 0)
    {
      yield return new WaitForSeconds(m_startDelay);
    }

    StartTweenGo();
	}

  void StartTweenGo () {
    // iTween calls the update and complete methods by name on this gameObject; the update keeps
    // the light facing the mover's right while it travels this leg.
    iTween.MoveTo (m_movingObject, iTween.Hash ("name", m_pathGo.pathName, "path", m_pathGo.nodes.ToArray(), "speed", m_speedGo, "orienttopath", m_orientToPath, "looktime", 0, "easetype", m_easingGo, "onupdate", "UpdateLightLookRight", "onupdatetarget", gameObject, "oncompletetarget", gameObject, "oncomplete", "OnPathGoComplete"));
    if (m_bhvrAudioLoop != null)
    {
      // Setting min and max to the same value fixes the loop pitch for this leg before the sound
      // fires.
      m_bhvrAudioLoop.m_pitchRange.min = m_bhvrAudioLoop.m_pitchRange.max = m_loopPitchGo;
      m_triggerBaseAudio.Fire(m_triggerElementAudioLoop);
    }
  }

  void StartTweenReturn () {
    // Clearing this here lets a pending WaitToRetract go ahead once the mover is back on the
    // normal return path.
    m_bIsAtExtension = false;
    iTween.MoveTo (m_movingObject, iTween.Hash ("name", m_pathReturn.pathName, "path", m_pathReturn.nodes.ToArray(), "speed", m_speedReturn, "orienttopath", m_orientToPath, "looktime", 0, "easetype", m_easingReturn, "onupdate", "UpdateLightLookLeft", "onupdatetarget", gameObject, "oncompletetarget", gameObject, "oncomplete", "OnPathReturnComplete"));
    if (m_bhvrAudioLoop != null)
    {
      m_bhvrAudioLoop.m_pitchRange.min = m_bhvrAudioLoop.m_pitchRange.max = m_loopPitchReturn;
      m_triggerBaseAudio.Fire(m_triggerElementAudioLoop);
    }
  }

  void StartTweenExtendedGo () {
    // Set before the leg starts so a retract asked for during the extension trip waits until the
    // mover returns.
    m_bIsAtExtension = true;
    iTween.MoveTo (m_movingObject, iTween.Hash ("name", m_pathExtensionGo.pathName, "path", m_pathExtensionGo.nodes.ToArray(), "speed", m_speedExtensionGo, "orienttopath", m_orientToPath, "looktime", 0, "easetype", m_easingExtensionGo, "onupdate", "UpdateLightLookRight", "onupdatetarget", gameObject, "oncompletetarget", gameObject, "oncomplete", "OnPathGoExtComplete"));
    if (m_bhvrAudioLoop != null)
    {
      m_bhvrAudioLoop.m_pitchRange.min = m_bhvrAudioLoop.m_pitchRange.max = m_loopPitchExtensionGo;
      m_triggerBaseAudio.Fire(m_triggerElementAudioLoop);
    }
  }

  void StartTweenExtendedReturn () {
    iTween.MoveTo (m_movingObject, iTween.Hash ("name", m_pathExtensionReturn.pathName, "path", m_pathExtensionReturn.nodes.ToArray(), "speed", m_speedExtensionReturn, "orienttopath", m_orientToPath, "looktime", 0, "easetype", m_easingExtensionReturn, "onupdate", "UpdateLightLookLeft", "onupdatetarget", gameObject, "oncompletetarget", gameObject, "oncomplete", "OnPathReturnExtComplete"));
    if (m_bhvrAudioLoop != null)
    {
      m_bhvrAudioLoop.m_pitchRange.min = m_bhvrAudioLoop.m_pitchRange.max = m_loopPitchExtensionReturn;
      m_triggerBaseAudio.Fire(m_triggerElementAudioLoop);
    }
  }

  void OnPathGoComplete () {
    if (m_bhvrAudioStop != null)
    {
      m_triggerBaseAudio.Fire(m_triggerElementAudioStop);
    }
    StartCoroutine(GoCompleteWait());
  }

  IEnumerator GoCompleteWait () {
    if (m_durationWaitAtMid > 0)
    {
      m_bIsWaitingForDelay = true;
      yield return new WaitForSeconds(m_durationWaitAtMid);
      m_bIsWaitingForDelay = false;
    }
    
    // A rotation still in flight (Extending) counts as not extended, so the mover goes straight
    // back on the return path.
    if (m_state == ExtendState.Extended)
    {
      StartTweenExtendedGo();
    }
    else
    {
      StartTweenReturn();
    }
  }

	void OnPathReturnComplete () {
    if (m_bhvrAudioStop != null)
    {
      m_triggerBaseAudio.Fire(m_triggerElementAudioStop);
    }
    StartCoroutine(ReturnCompleteWait());
	}

  IEnumerator ReturnCompleteWait () {
    if (m_durationWaitAtStart > 0)
    {
      m_bIsWaitingForDelay = true;
      yield return new WaitForSeconds(m_durationWaitAtStart);
      m_bIsWaitingForDelay = false;
    }
    
    StartTweenGo();
  }

  void OnPathGoExtComplete () {
    if (m_bhvrAudioStop != null)
    {
      m_triggerBaseAudio.Fire(m_triggerElementAudioStop);
    }
    StartCoroutine(GoExtCompleteWait());
  }

  IEnumerator GoExtCompleteWait () {
    if (m_durationWaitAtEnd > 0)
    {
      m_bIsWaitingForDelay = true;
      yield return new WaitForSeconds(m_durationWaitAtEnd);
      m_bIsWaitingForDelay = false;
    }
    
    StartTweenExtendedReturn();
  }

  void OnPathReturnExtComplete () {
    if (m_bhvrAudioStop != null)
    {
      m_triggerBaseAudio.Fire(m_triggerElementAudioStop);
    }
    StartCoroutine(ReturnExtCompleteWait());
  }

  /// <summary>
  /// After the extension trip the mover waits the mid duration again, then takes the normal return
  /// path.
  /// </summary>
  IEnumerator ReturnExtCompleteWait () {
    if (m_durationWaitAtMid > 0)
    {
      m_bIsWaitingForDelay = true;
      yield return new WaitForSeconds(m_durationWaitAtMid);
      m_bIsWaitingForDelay = false;
    }
    
    StartTweenReturn();
  }

	void UpdateLightLookRight () {
    m_lightObject.transform.forward = m_movingObject.transform.right;
	}

  void UpdateLightLookLeft () {
    // Return legs aim the light opposite to the mover's right, the reverse of the go legs.
    m_lightObject.transform.forward = -m_movingObject.transform.right;
  }

  void Extend () {
    if (m_bIsWaitingToRetract)
    {
      // Stopping by name works because Retract starts this coroutine by name.
      StopCoroutine("WaitToRetract");
      m_bIsWaitingToRetract = false;
    }
    
    m_state = ExtendState.Extending;

    Vector3 rotationEuler = m_rotatingObject.transform.localRotation.eulerAngles;
    // Only the y angle changes, so with the defaults the object turns to y = 270 and keeps its x
    // and z.
    rotationEuler.y = m_extendedAngle;

    // Stopping first keeps a running retract rotation from competing with this one.
    iTween.Stop(m_rotatingObject);
    iTween.RotateTo(m_rotatingObject, iTween.Hash ("rotation", rotationEuler, "speed", m_rotateSpeed, "easetype", m_easingRotation, "islocal", true, "oncomplete", "OnExtendComplete", "oncompletetarget", gameObject));

    m_triggerBase.Fire(m_triggerElementAudio);
  }

  void OnExtendComplete () {
    m_state = ExtendState.Extended;
  }

  void Retract () {
    if (m_bIsWaitingToRetract)
    {
      return;
    }

    m_bIsWaitingToRetract = true;
    // Started by string so Extend can cancel it with StopCoroutine.
    StartCoroutine("WaitToRetract");
  }

  IEnumerator WaitToRetract () {
    // Checks once per fixed update until the mover has started the normal return leg.
    while (m_bIsAtExtension)
    {
      yield return new WaitForFixedUpdate();
    }
    
    m_state = ExtendState.Retracting;

    Vector3 rotationEuler = m_rotatingObject.transform.localRotation.eulerAngles;
    rotationEuler.y = m_retractedAngle;

    iTween.Stop(m_rotatingObject);
    iTween.RotateTo(m_rotatingObject, iTween.Hash ("rotation", rotationEuler, "speed", m_rotateSpeed, "easetype", m_easingRotation, "islocal", true, "oncomplete", "OnRetractComplete", "oncompletetarget", gameObject));

    m_triggerBase.Fire(m_triggerElementAudio);
  }

  void OnRetractComplete () {
    m_state = ExtendState.Retracted;
    // The flag is cleared only here, so Retract calls during the retract rotation are still
    // ignored.
    m_bIsWaitingToRetract = false;
  }

  void OnLevelRestore (Message m) {
    iTween.Stop(m_movingObject);
    iTween.Stop(m_rotatingObject);

    // This also ends any pending WaitToRetract and leg waits, which is why the two flags are reset
    // by hand.
    StopAllCoroutines();
    m_bIsAtExtension = false;
    m_bIsWaitingToRetract = false;

    // The element exists only if a stop audio behaviour was found in Start.
    if (m_triggerElementAudioStop != null)
    {
      m_triggerBaseAudio.Fire(m_triggerElementAudioStop);
    }

    StartCoroutine(WaitAndRestart(m_startDelay));
  }

  IEnumerator WaitAndRestart (float timeToWait) {
    yield return new WaitForSeconds(timeToWait);
    // Snapping to the first go node means the restarted go leg begins from the start of the loop,
    // not from where the mover was stopped.
    m_movingObject.transform.position = m_pathGo.nodes[0];
    StartTweenGo();
  }
}
