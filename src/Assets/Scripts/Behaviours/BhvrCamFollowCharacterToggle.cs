/*
 * Each fire of m_id flips CameraMain tracking; when tracking turns back on, any iTween animation
 * on this camera object is stopped.
 */
using UnityEngine;

[RequireComponent(typeof(TriggerBase))]
[RequireComponent(typeof(CameraMain))]
public class BhvrCamFollowCharacterToggle : MonoBehaviour
{
    public string m_id = "cameraFollowToggle";
    TriggerBase m_triggerBase;
    CameraMain m_camMain;

    void Start()
    {
        m_triggerBase = GetComponent<TriggerBase>();
        m_triggerBase.AddFireCallBack(m_id, ToggleCameraFollow);
        m_camMain = GetComponent<CameraMain>();
    }

    void ToggleCameraFollow()
    {
        m_camMain.TrackingEnabled = !m_camMain.TrackingEnabled;
        if (m_camMain.TrackingEnabled)
        {
            iTween.Stop(this.gameObject);
        }
    }
}
