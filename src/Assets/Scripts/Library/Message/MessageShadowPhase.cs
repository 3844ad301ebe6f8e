/*
 * Reports that phasing turned on or off for a given PropertyPhaseable; both values are stored
 * before the message publishes itself.
 */
using UnityEngine;

public class MessageShadowPhase : Message {

	bool m_bIsActive;
	PropertyPhaseable m_phaseable;

	public MessageShadowPhase (bool bIsActive, PropertyPhaseable phaseable) {
		m_bIsActive = bIsActive;
		m_phaseable = phaseable;
		Publish();
	}

	public bool IsPhasingActive {
		get {
			return m_bIsActive;
		}
	}

	public PropertyPhaseable PhaseableComponent {
		get {
			return m_phaseable;
		}
	}

}
