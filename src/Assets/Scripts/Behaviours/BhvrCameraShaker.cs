/*
 * On each fire of m_id, shakes the camera vertically along a sine wave whose amplitude follows
 * m_shakeAmplitude over time, then returns the camera to its local origin.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(TriggerBase))]
public class BhvrCameraShaker : MonoBehaviour
{
    public string m_id = "cameraShaker";
    public float m_shakeFrequency = 100;
    public AnimationCurve m_shakeAmplitude;
    public Transform m_mainCamTransform;

    TriggerBase m_trigger;

    void Start()
    {
        m_trigger = GetComponent<TriggerBase>();
        m_trigger.AddFireCallBack(m_id, StartShake);
        if (m_mainCamTransform == null)
        {
            m_mainCamTransform = Camera.main.transform;
        }
    }

    void StartShake()
    {
        StartCoroutine(Shake());
    }

    IEnumerator Shake()
    {
        float time = 0f;
        // The shake lasts until the curve's last key, so the curve needs at least one key.
        float maxTime = m_shakeAmplitude.keys[m_shakeAmplitude.length - 1].time;
        while (time < maxTime)
        {
            Vector3 pos = m_mainCamTransform.localPosition;
            // The frequency counts full cycles over the whole shake, not per second: 100 gives 100
            // cycles whether the shake lasts 0.5 s or 2 s. Only y is replaced; x and z are kept.
            pos.y = m_shakeAmplitude.Evaluate(time) * Mathf.Sin(m_shakeFrequency * (time/maxTime) * 2 * Mathf.PI);
            m_mainCamTransform.localPosition = pos;
            yield return 0;
            time += Time.deltaTime;
        }
        // The camera is reset to local zero, not to where it was before the shake.
        m_mainCamTransform.localPosition = Vector3.zero;
    }
}
