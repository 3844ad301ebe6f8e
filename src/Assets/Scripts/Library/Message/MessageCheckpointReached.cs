/*
 * Announces a reached checkpoint by its index; the constructor stores the index, then publishes.
 */
using UnityEngine;

public class MessageCheckpointReached : Message {

	int m_chkPtIndex;

	public MessageCheckpointReached(int index) {
		m_chkPtIndex = index;
		Publish();
	}

	public int Index {
		get {
			return m_chkPtIndex;
		}
	}                                                           

}
