/*
 * Turns light immunity on or off through Enabled; published on construction.
 */
using UnityEngine;

public class MessageLightImmunity : Message {
	bool m_bEnabled;

	public MessageLightImmunity(bool setEnable) {
		m_bEnabled = setEnable;
		Publish();
	}

	public bool Enabled {
		get {
			return m_bEnabled;
		}
	}
}
