/*
 * Announces that a character is in the dark; the constructor stores the object, then publishes.
 */
using UnityEngine;

public class MessageCharacterInDark : Message {

	GameObject m_characterObject;
	
	public MessageCharacterInDark(GameObject characterObject) {
		m_characterObject = characterObject;
		Publish();
	}

	public GameObject characterObject {
		get {
			return m_characterObject;
		}
	}
	
}
