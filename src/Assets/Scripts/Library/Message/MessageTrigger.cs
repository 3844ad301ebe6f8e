/*
 * Trigger signal for an id that publishes at once, or after a positive delay counted down in
 * Update.
 */
using UnityEngine;

public class MessageTrigger : Message {

	int m_id;
	float m_delay;

	public MessageTrigger(int id) {
		m_id = id;
		m_delay = 0f;
		Init();
	}

	public MessageTrigger(int id, float delay) {
		m_id = id;
		m_delay = delay;
		Init();
	}

	public int ID {
		get {
			return m_id;
		}
	}
	
	void Init() {
		if (m_delay > 0f) {
			PendPublish();
		} else {
			Publish();
		}
	}
	
	
	public override void Update(float deltaTime) {
		base.Update(deltaTime);
		
		m_delay -= deltaTime;
		Debug.Log("message delay " + m_delay);
		// For example, a delay of 0.5 with 0.2 s frames goes 0.3, 0.1, -0.1, so the message
		// publishes and expires on the third update.
		if (m_delay <= 0f) {
			Publish();
			Expire();
		}
	}
}
