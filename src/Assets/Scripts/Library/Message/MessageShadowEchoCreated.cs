/*
 * Reports a new shadow echo with three references: the light-hit source, the object blocking it
 * and the created echo object. All three are stored before the message publishes itself.
 */
using UnityEngine;

public class MessageShadowEchoCreated : Message {

	LightHitBase m_lightHitSrc;
	GameObject m_blockingObject;
	GameObject m_echoObject;
	
	public MessageShadowEchoCreated(LightHitBase lightHitSrc, GameObject blockingObject, GameObject echoObject) {
		m_lightHitSrc = lightHitSrc;
		m_blockingObject = blockingObject;
		m_echoObject = echoObject;
		Publish();
	}
	
	public LightHitBase LightHitSource {
		get {
			return m_lightHitSrc;
		}
	}
	
	public GameObject BlockingObject {
		get {
			return m_blockingObject;
		}
	}
	
	public GameObject EchoObject {
		get {
			return m_echoObject;
		}
	}
}
