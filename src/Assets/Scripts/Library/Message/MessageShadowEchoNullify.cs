/*
 * Shadow echo nullify signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageShadowEchoNullify : Message {

	public MessageShadowEchoNullify() {
		Publish();
	}
}
