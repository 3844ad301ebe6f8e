using UnityEngine;


/// <summary>
/// Message that is a parent class of all messages.
/// </summary>
public abstract class Message
{
	private bool m_bExpired = false;

	protected Message() { }

	/// <summary>
	/// Publish this message to the Message system.
	/// </summary>
	protected void Publish() 
	{
		Messenger.Publish(this);
	}

	/// <summary>
	/// Publish this message to the Message system at the end of the update timer.
	/// </summary>
	protected void PendPublish()
	{
		// Queues instead of dispatching. Messenger.Update then calls Update on the message every
		// tick until it expires.
		Messenger.Add(this);
	}

	/// <summary>
	/// Mark the messaage as expired, ready for clean-up.
	/// </summary>
	protected void Expire() 
	{
		// Messenger.Update removes the message on the tick it sees this. Until then it stays
		// queued.
		m_bExpired = true;
	}

	/// <summary>
	/// Update message timer.
	/// </summary>
	/// <param name="deltaTime">Time passed since previous update.</param>
	public virtual void Update(float deltaTime) { }

	/// <summary>
	/// Check whether message is expired.
	/// </summary>
	public bool isExpired() { return m_bExpired; }
}
