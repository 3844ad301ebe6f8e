/*
 * Announces that a character is in light; the constructor stores the object, then publishes.
 */
using UnityEngine;

public class MessageCharacterInLight : Message {

	GameObject m_characterObject;
	
	public MessageCharacterInLight(GameObject characterObject) {
		m_characterObject = characterObject;
		Publish();
	}

	public GameObject characterObject {
		get {
			return m_characterObject;
		}
	}
	
}
