/*
 * Level-end signal whose DidWin tells a win from a loss; published on construction.
 */
using UnityEngine;

public class MessageLevelEnd : Message {

	bool m_bWin;

	public MessageLevelEnd(bool didWin) {
		m_bWin = didWin;
		Publish();
	}

	public bool DidWin {
		get {
			return m_bWin;
		}
	}
}
