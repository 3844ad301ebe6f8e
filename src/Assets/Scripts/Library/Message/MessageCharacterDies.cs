/*
 * Announces a character's death with its GameObject; the constructor stores the object, then
 * publishes.
 */
using UnityEngine;

public class MessageCharacterDies : Message {

	GameObject m_characterObject;
	
	public MessageCharacterDies(GameObject characterObject) {
		m_characterObject = characterObject;
		Publish();
	}

	public GameObject characterObject {
		get {
			return m_characterObject;
		}
	}
	
}
