/*
 * Keeps moving this object to random points inside the box between m_minPosition and
 * m_maxPosition. After each move it fires the m_id trigger, so an attached sound plays from the
 * new spot. Start is an endless coroutine that waits a random m_minWaitDuration to
 * m_maxWaitDuration seconds before each jump.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BhvrAudio))]
public class AudioAmbienceRandom : MonoBehaviour 
{
    public string m_id = "random_ambient";
    public Vector3 m_minPosition = new Vector3(-20f, 0f, -10f);
    public Vector3 m_maxPosition = new Vector3(20f, 0f, 10f);
    public float m_minWaitDuration = 5f;
    public float m_maxWaitDuration = 10f;

	IEnumerator Start () 
    {
        // The required BhvrAudio itself requires a TriggerBase, so one is always present here.
        TriggerBase triggerBase = GetComponent<TriggerBase>();
        TriggerElement triggerElement = new TriggerElement(m_id);
        while(true)
        {
            yield return new WaitForSeconds(Random.Range(m_minWaitDuration, m_maxWaitDuration));
            Vector3 curPos = transform.position;
            curPos.x = Random.Range(m_minPosition.x, m_maxPosition.x);
            curPos.y = Random.Range(m_minPosition.y, m_maxPosition.y);
            curPos.z = Random.Range(m_minPosition.z, m_maxPosition.z);

            transform.position = curPos;
            
            triggerBase.Fire(triggerElement);
        }
	}
}
