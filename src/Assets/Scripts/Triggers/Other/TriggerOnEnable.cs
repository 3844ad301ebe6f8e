using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof (TriggerBase))]
public class TriggerOnEnable : MonoBehaviour
{
    public TriggerData m_triggerData;

    void OnEnable()
    {
        // Runs on every enable, not just the first. The object itself is passed as the triggerer.
        StartCoroutine(Fire());
    }

    IEnumerator Fire()
    {
        yield return 0; // To prevent OnEnable callbacks happening too soon; so Awake can take place first
        GetComponent<TriggerBase>().Fire(m_triggerData);
    }
}
