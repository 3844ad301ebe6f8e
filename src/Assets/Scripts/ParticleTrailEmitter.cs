/*
 * Keeps a fixed pool of deactivated prefab instances. While the object moves, it activates the
 * next instance in turn at the current position plus a random offset, and deactivates it after
 * m_timeToLive.
 */
using UnityEngine;
using System.Collections;

public class ParticleTrailEmitter : MonoBehaviour {
	
	public int m_poolSize = 5;
	public GameObject m_particlePrefab;
	public float m_delayBeforeSpawn;
	public float m_durationBetweenSpawn = 0.5f;
	public float m_timeToLive = 1.0f;
	/// <summary>
	/// Full width of the spawn box; an x of 2 gives offsets between -1 and 1.
	/// </summary>
	public Vector3 m_spawnPosRandomRange = Vector3.zero;
	
	GameObject[] m_particleInstances;
	int m_currParticleIndex = 0;
	float m_spawnCtr = 0.0f;
	Vector3 m_prevPosition;
	
	void Awake ()
	{
		// initialize instances of particles
		m_particleInstances = new GameObject[m_poolSize];
		for(int i = 0; i < m_poolSize; i++)
		{
			m_particleInstances[i] = Instantiate(m_particlePrefab) as GameObject;
			m_particleInstances[i].SetActive(false);
			m_particleInstances[i].name = m_particlePrefab.name + " (" + i + ")";
		}
	}
	
	void Update ()
	{
		// Spawning waits for a full interval and then for the first frame with movement, so a
		// still emitter holds its timer at the limit.
		if(m_spawnCtr < m_durationBetweenSpawn)
			m_spawnCtr += Time.deltaTime;
		else // spawn only while moving
		{
			if(m_prevPosition != transform.position)
			{
				m_spawnCtr = 0.0f;
				StartCoroutine(Spawn(m_currParticleIndex, transform.position));
				// Round-robin index; with the defaults, five spawns at least 0.5 s apart give each
				// 1 s instance time to expire before it is reused.
				m_currParticleIndex ++;
				if(m_currParticleIndex >= m_poolSize)
					m_currParticleIndex = 0;
			}
		}
		
		m_prevPosition = transform.position;
	}
	
	IEnumerator Spawn (int index, Vector3 pos)
	{
		// small initial delay before spawning
		if(m_delayBeforeSpawn > 0.0f)
		{
			yield return new WaitForSeconds(m_delayBeforeSpawn);
		}
		
		Vector3 randomOffset = Vector3.zero;
		randomOffset.x = Random.Range(-(m_spawnPosRandomRange.x * 0.5f), m_spawnPosRandomRange.x * 0.5f);
		randomOffset.y = Random.Range(-(m_spawnPosRandomRange.y * 0.5f), m_spawnPosRandomRange.y * 0.5f);
		randomOffset.z = Random.Range(-(m_spawnPosRandomRange.z * 0.5f), m_spawnPosRandomRange.z * 0.5f);
		m_particleInstances[index].transform.position = pos + randomOffset;
		// rotate randomly
		m_particleInstances[index].transform.rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up);
		m_particleInstances[index].SetActive(true);
		
		yield return new WaitForSeconds(m_timeToLive);
		// return to pool
		m_particleInstances[index].SetActive(false);
	}
}
