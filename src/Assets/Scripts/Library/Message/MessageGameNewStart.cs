/*
 * New-game-start signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageGameNewStart : Message {

	public MessageGameNewStart() {
		
		Publish();
	}
}
