/*
 * Unpause signal that publishes itself first, then a MessageGameUnfreeze, the reverse of
 * MessageGamePause.
 */
using UnityEngine;

public class MessageGameUnpause : Message {

	public MessageGameUnpause() {
		Publish();
        new MessageGameUnfreeze();
	}
	
}
