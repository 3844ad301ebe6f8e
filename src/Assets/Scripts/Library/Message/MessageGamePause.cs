/*
 * Pause signal that first publishes a MessageGameFreeze, then publishes itself.
 */
using UnityEngine;

public class MessageGamePause : Message {

	public MessageGamePause() {
        new MessageGameFreeze();
		Publish();
	}

}
