/*
 * Plays the attached particle system while the object moves between frames, and stops it once a
 * frame passes without movement.
 */
using UnityEngine;

public class ParticleMove : MonoBehaviour {
	private Transform m_transform;
	/// <summary>
	/// Starts at zero, so an object away from the origin starts playing on its first Update.
	/// </summary>
	private Vector3 m_oldPos;
	private bool is_playing;
	private ParticleSystem m_emitter;

	// Use this for initialization
	void Start () {
		m_transform = gameObject.transform;
	}
	
	// Update is called once per frame
	void Update () {
		if (m_transform.position != m_oldPos)
		{
			if (!is_playing)
			{
				particleSystem.Play();
				is_playing = true;
			}
		}
		else if(is_playing)
		{
			particleSystem.Stop();
			is_playing = false;
		}

		m_oldPos = m_transform.position;
	}
}
