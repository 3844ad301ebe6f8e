using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Listeners are keyed by a message's exact runtime type. A listener registered for a base class
/// does not receive messages of its subclasses.
/// </summary>
public static class Messenger
{
	// The dictionary that stores message listeners. The key is the Message class. The value is a list of callback methods that may be called when
	// the associated message is published.
	private static Dictionary<System.Type, List<ReceiveMessageDelegate>> 	m_messagesAndListeners = new Dictionary<System.Type,List<ReceiveMessageDelegate>>();

	// Mesages that are yet to expire.
	private static List<Message> 								m_activeMessages = new List<Message>();

	public delegate void ReceiveMessageDelegate(Message message);

	/// <summary>
	/// Register a listener and specific message class.
	/// </summary>
	/// <param name="messageType">Message class.</param>
	/// <param name="messageListener">Method that recieves the message.</param>
	public static void Listen(System.Type messageType, ReceiveMessageDelegate messageListener)
	{
		// Each listener is attributed to a specific message class (diagram below).
		// When a listener is being registered, it is put in the list associated with the message class under the messagesAndListeners dictionary.
		// Messages and listeners exist in these relationships. One message can have multiple listeners.
		// 
		// [instance1 : Message] <-- [m_messageAndListeners["instance1"] : ReceiveMessageDelegate]
		// [instance2 : Message] <-->[m_messageAndListeners["instance2"] : ReceiveMessageDelegate] <-->[m_listeners[2] : ListMessenger]
		// [instance3 : Message] <--  m_messageAndListeners["instance3"] : ReceiveMessageDelegate]
		
		if(!messageType.IsSubclassOf(typeof(Message)))
			throw new System.Exception(messageType + " is not a subclass of Message.");
		
		if(!m_messagesAndListeners.ContainsKey(messageType))
			m_messagesAndListeners.Add(messageType, new List<ReceiveMessageDelegate>());
		
		List<ReceiveMessageDelegate> listeners = m_messagesAndListeners[messageType];
		// Registering the same delegate twice is ignored. Delegates compare equal when they wrap
		// the same method on the same target.
		if(!listeners.Contains(messageListener))
			listeners.Add(messageListener);
	}

	/// <summary>
	/// Remove a registered listener and specific message class.
	/// </summary>
	/// <param name="messageType">Message class.</param>
	/// <param name="messageListener">Method that recieves the message.</param>
	public static void Remove(System.Type messageType, ReceiveMessageDelegate messageListener)
	{
		// Each listener is attributed to a specific message class (diagram below).
		// When a listener is being registered, it is put in the list associated with the message class under the messagesAndListeners dictionary.
		// Messages and listeners exist in these relationships. One message can have multiple listeners.
		// 
		// [instance1 : Message] <-- [m_messageAndListeners["instance1"] : ReceiveMessageDelegate]
		// [instance2 : Message] <-->[m_messageAndListeners["instance2"] : ReceiveMessageDelegate] <-->[m_listeners[2] : ListMessenger]
		// [instance3 : Message] <--  m_messageAndListeners["instance3"] : ReceiveMessageDelegate]

		if(!messageType.IsSubclassOf(typeof(Message)))
			throw new System.Exception(messageType + " is not a subclass of Message.");

		// Removing a listener that was never registered does nothing.
		if(m_messagesAndListeners.ContainsKey(messageType))
		{
			List<ReceiveMessageDelegate> listeners = m_messagesAndListeners[messageType];
			if(listeners.Contains(messageListener))
				listeners.Remove(messageListener);
		}
	}

	/// <summary>
	/// Update the message system for clean-ups AND identify expired messages for clean-up.
	/// </summary>
	/// <param name="deltaTime">Time passed since last methods call.</param>
	public static void Update(float deltaTime)
	{
		// i advances only when the message stays, because RemoveAt shifts the next message into
		// slot i.
		for(int i = 0; i < m_activeMessages.Count; i = i + 0)
		{
			m_activeMessages[i].Update(deltaTime);

			if(m_activeMessages[i].isExpired())
				m_activeMessages.RemoveAt(i);
			else
				i++;
		}
	}

	/// <summary>
	/// Distribute the message to whom it may concern or ignore if no one is listening.
	/// </summary>
	/// <param name="message">Message to be published.</param>
	public static void Publish(Message message)
	{
		// A message whose type has no listeners is dropped without notice.
		System.Type type = message.GetType();
		if(m_messagesAndListeners.ContainsKey(type))
		{
			// The count is re-read on each pass, so a listener added for this type during dispatch
			// is called in the same publish.
			for(int i = 0; i < m_messagesAndListeners[type].Count; i++)
			{
				m_messagesAndListeners[type][i](message);
			}
		}
	}
	
	/// <summary>
	/// Clean up the active message list.
	/// </summary>
	public static void CleanUp()
	{
		// Listeners are cleared too, so each one must register again after this.
		m_activeMessages.Clear();
		m_messagesAndListeners.Clear();
	}

	/// <summary>
	/// Add a new message to the message system.
	/// </summary>
	/// <param name="message">Message to be added.</param>
	public static void Add(Message message)
	{
		// Adding the same message twice makes it update twice per tick.
		m_activeMessages.Add(message);
	}
}
