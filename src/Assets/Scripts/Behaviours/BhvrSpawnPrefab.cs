/*
 * Spawns pooled copies of a prefab when its trigger fires. The spawn point is this object's
 * position or, with m_runOnTriggerer, the triggering object's position. Start pre-instantiates
 * m_poolSize inactive children. Each spawn activates the next one in round-robin order, can
 * override chosen axes with m_fixedPosition, and deactivates the copy after m_timeToLiveAfterSpawn
 * seconds when that is positive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(TriggerBase))]
public class BhvrSpawnPrefab : MonoBehaviour
{
    public string m_id = "spawnPrefab";
    public GameObject m_prefab;
    public int m_poolSize = 3;

    public bool m_fixPositionX = false;
    public bool m_fixPositionY = false;
    public bool m_fixPositionZ = false;
    public Vector3 m_fixedPosition;
    public float m_timeToLiveAfterSpawn = 0;

    //for triggers
    public bool m_runOnTriggerer = false;

    private TriggerBase m_trigger;

    private List< GameObject > m_pool = new List< GameObject >();
    private int m_currPoolIndex = 0;

    private void Start()
    {
        m_trigger = GetComponent< TriggerBase >();
        if (m_runOnTriggerer)
            m_trigger.AddFireWithTriggererCallBack(m_id, SpawnOnTriggerer);
        else
            m_trigger.AddFireCallBack(m_id, Spawn);

        // The pool is filled once. Copies are parented under this object and left inactive, so
        // activeSelf marks whether a slot is in use.
        for (int i = 0; i < m_poolSize; ++i)
        {
            GameObject gob = Instantiate(m_prefab) as GameObject;
            gob.transform.parent = transform;
            gob.SetActive(false);

            m_pool.Add(gob);
        }
    }

    private void Spawn()
    {
        DoSpawn(transform.position);
    }

    private void SpawnOnTriggerer(GameObject triggerer)
    {
        DoSpawn(triggerer.transform.position);
    }

    private void DoSpawn( Vector3 spawnPos )
    {
        // Only the slot at the current index is checked. If it is still active, the spawn is
        // dropped rather than recycling that copy, and the index does not advance.
        if (m_pool[m_currPoolIndex].activeSelf)
        {
            Debug.LogWarning("[BhvrSpawnPrefab] Pool size too small for " + name + ", please increase!");
            return;
        }
        else
        {
            // Each flag replaces one axis independently, e.g. with only m_fixPositionY set, a
            // spawn at (3, 7, 2) with m_fixedPosition.y 0 lands at (3, 0, 2).
            if (m_fixPositionX)
                spawnPos.x = m_fixedPosition.x;
            if (m_fixPositionY)
                spawnPos.y = m_fixedPosition.y;
            if (m_fixPositionZ)
                spawnPos.z = m_fixedPosition.z;
            m_pool[m_currPoolIndex].transform.position = spawnPos;
            m_pool[m_currPoolIndex].SetActive(true);

            if (m_timeToLiveAfterSpawn > 0)
                StartCoroutine(DelayedDeactivate(m_pool[m_currPoolIndex]));

            m_currPoolIndex++;

            // Example: with m_poolSize 3 the index runs 0, 1, 2, 0, 1.
            if (m_currPoolIndex >= m_poolSize)
                m_currPoolIndex = 0;
        }
    }

    private IEnumerator DelayedDeactivate(GameObject gob)
    {
        yield return new WaitForSeconds(m_timeToLiveAfterSpawn);

        gob.SetActive(false);
    }
}
