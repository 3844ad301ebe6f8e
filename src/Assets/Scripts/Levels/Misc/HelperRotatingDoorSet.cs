/*
 * Puts a rotating door back in its starting state when a MessageLevelRestore arrives. Awake
 * records the world rotation of m_rotateTo, and the listener is only registered while the
 * component is enabled. The handler first stops child audio, coroutines on the switch's BhvrSender
 * children and iTween on this object and its children, and only then restores the rotation and
 * resets the target list, so no running tween or sender can overwrite the restored pose.
 */
using UnityEngine;

public class HelperRotatingDoorSet : MonoBehaviour
{
    [HideInInspector]
    public BhvrTransfRotateTo m_rotateTo;

    [HideInInspector]
    public SwitchMainBase m_switchMain;

	[HideInInspector]
	public TriggerReceiver m_triggerReceiverAudio;

    public float m_doorRotationDuration = 12.0f;
    private Quaternion m_startRotation = Quaternion.identity;

    void Awake()
    {
        if (m_rotateTo != null)
        {
            m_startRotation = m_rotateTo.transform.rotation;
        }
    }

    void OnEnable()
    {
        Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
    }

    void OnDisable()
    {
        Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
    }

    void OnLevelRestore(Message m)
    {
        foreach (BhvrAudio audio in GetComponentsInChildren<BhvrAudio>())
        {
            audio.Stop();
        }

        if (m_switchMain != null)
        {
            foreach (BhvrSender bhvrSender in m_switchMain.GetComponentsInChildren<BhvrSender>())
            {
                bhvrSender.StopAllCoroutines();
            }
        }

        iTween.Stop(this.gameObject, true);

        if (m_rotateTo != null)
        {
            m_rotateTo.transform.rotation = m_startRotation;
            m_rotateTo.m_targetList.Reset();
        }
    }
}
