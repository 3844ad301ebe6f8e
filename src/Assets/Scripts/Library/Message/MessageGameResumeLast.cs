/*
 * Resume-last signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageGameResumeLast : Message {
	public MessageGameResumeLast () {
		
		Publish();
	}
}
