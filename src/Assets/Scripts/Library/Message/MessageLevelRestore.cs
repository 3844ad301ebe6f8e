/*
 * Level-restore signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageLevelRestore : Message {

	public MessageLevelRestore () {
		Publish();
	}
}
