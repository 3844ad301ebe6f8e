/*
 * Freeze signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageGameFreeze : Message {

	public MessageGameFreeze() {
		Publish();
	}
}
