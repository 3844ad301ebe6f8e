/*
 * Unfreeze signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageGameUnfreeze : Message {

	public MessageGameUnfreeze() {
		Publish();
	}
	
}
