/*
 * GUI refresh signal with no data, published as soon as it is constructed.
 */
using UnityEngine;

public class MessageRefreshGUI : Message {

	public MessageRefreshGUI() {
        Publish();
    }
}
