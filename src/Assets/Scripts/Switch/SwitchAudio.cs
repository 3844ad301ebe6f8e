/*
 * Plays a switch's sound cues by firing trigger ids on the sibling TriggerBase. Each entry of
 * m_audioSets has a success list and a failure list. The list is chosen by the use result and a
 * set index, and its ids are fired one after another with per-entry delays.
 */
using UnityEngine;
using System.Collections;

[RequireComponent( typeof( TriggerBase ) )]
[RequireComponent( typeof( AudioSource ) )]
public class SwitchAudio : MonoBehaviour
{
	[System.Serializable]
	public class BhvrIdWithDelay
	{
		public float delay;
		public string id;
	}
	[System.Serializable]
	public class Set
	{
		public BhvrIdWithDelay[] success;
		public BhvrIdWithDelay[] failure;
	}

	#region Editor Properties
	public Set[] m_audioSets;
	#endregion
	#region General Functions
	/// <summary>
	/// setIndex must be a valid index into m_audioSets. The plain inputs pass 0, and the two-state
	/// input passes its state.
	/// </summary>
	public void Play( bool bSuccess, int setIndex )
	{
		if ( bSuccess )
		{
			StartCoroutine( Play( m_audioSets[setIndex].success ) );
		}
		else
		{
			StartCoroutine( Play( m_audioSets[setIndex].failure ) );
		}
	}
	#endregion

	#region Utility Functions
	public IEnumerator Play( BhvrIdWithDelay[] audioSet )
	{
		TriggerBase triggerBase = gameObject.GetComponent<TriggerBase>();

		// Delays are relative to the previous id, not to the start. Delays of 0.5 then 0.2 fire
		// the second id about 0.7 s after Play.
		for ( int i = 0; i < audioSet.Length; ++i )
		{
			float ctr = 0.0f;
			// A delay of 0 or less skips the wait, so the id fires without waiting a frame.
			while ( ctr < audioSet[i].delay )
			{
				yield return 0;
				ctr += Time.deltaTime;
			}
			
			triggerBase.Fire( new TriggerElement( audioSet[i].id ) );
		}
	}
	#endregion
}
