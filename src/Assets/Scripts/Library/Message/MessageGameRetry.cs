/*
 * Retry signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageGameRetry : Message {
	public MessageGameRetry () {
		
		Publish();
	}
}
