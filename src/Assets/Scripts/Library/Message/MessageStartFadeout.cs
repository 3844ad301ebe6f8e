/*
 * Fade-out request holding a callback and a FadeAudio flag, which is true unless the two-argument
 * constructor says otherwise; publishes on construction.
 */
using UnityEngine;

public class MessageStartFadeout : Message {

	SystemConstants.CbNoParam m_cb;
	bool m_bFadeAudio;

	public MessageStartFadeout(SystemConstants.CbNoParam cb) {
		m_cb = cb;
		m_bFadeAudio = true;
		Publish();
	}

	public MessageStartFadeout(SystemConstants.CbNoParam cb, bool fadeAudio) {
		m_cb = cb;
		m_bFadeAudio = fadeAudio;
		Publish();
	}
	
	public SystemConstants.CbNoParam CbAfterFadeout {
		get {
			return m_cb;
		}
	}

	public bool FadeAudio {
		get {
			return m_bFadeAudio;
		}
	}
}
