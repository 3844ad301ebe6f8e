/*
 * Quality-change signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageQualityChange : Message {

	public MessageQualityChange() {
		Publish();
	}
	

}
