/*
 * Carries the shadow echo mode flag; MgrShadowEcho publishes it from Start and Stop.
 */
using UnityEngine;

public class MessageShadowEchoMode : Message {

	bool m_shadowEchoMode;

	public MessageShadowEchoMode(bool echoMode) {
		m_shadowEchoMode = echoMode;
		Publish();
	}

	public bool shadowEchoMode {
		get {
			return m_shadowEchoMode;
		}
	}
}
