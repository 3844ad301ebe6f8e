/*
 * Camera move request carrying a target position; constructing it publishes it at once.
 */
using UnityEngine;

public class MessageCameraMoveTo : Message {

	Vector3 m_targetPosition;
	
	public MessageCameraMoveTo(Vector3 pos) {
		m_targetPosition = pos;
		Publish();
	}

	public Vector3 targetPosition {
		get {
			return m_targetPosition;
		}
	}
	
}
