/*
 * Tracks whether the active character is lit by this light source and sends
 * MessageCharacterInLight or MessageCharacterInDark only when that state changes. Subclasses run
 * their own hit tests and report the result through CharacterInLight and CharacterInDark.
 * m_lightOn keeps the last reported state between calls. m_bIgnoreEffect is set by level end and
 * by immunity messages. Start caches the active character's SphereCollider, so a character must
 * already be assigned in MgrCharacter by then.
 */
using UnityEngine;

public class LightHitBase : MonoBehaviour {
	
	protected int m_hitMask;
	protected SphereCollider m_charSphereCollider;
	protected bool m_bIgnoreEffect;
	protected LightOn m_lightOn = LightOn.WORLD;

	public LightOn GetLightOn {
		get { return m_lightOn; }
	}

	// Use this for initialization
	protected virtual void Start () {
		m_hitMask = Settings.LAYERMASK_WORLD_ONLY;
		m_charSphereCollider = MgrCharacter.Instance.activeCharacter.GetComponent<SphereCollider>();
		if (!m_charSphereCollider) {
			Debug.LogError ("[LightOnCharacter] Character's SphereCollider not detected!");
		}
	}

	void OnEnable() {
		Messenger.Listen(typeof(MessageLevelEnd), OnLevelEnd);
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Listen(typeof(MessageLightImmunity), OnLightImmunity);
	}

	void OnDisable() {
		Messenger.Remove(typeof(MessageLevelEnd), OnLevelEnd);
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
		Messenger.Remove(typeof(MessageLightImmunity), OnLightImmunity);
		// Disabling the light while the character is lit sends a dark message, so the character
		// never stays marked lit by a dead source.
		CharacterInDark(LightOn.NONE);
	}

	void OnLevelEnd(Message msg) {
		m_bIgnoreEffect = true;
	}

	void OnLevelRestore(Message msg) {
		m_bIgnoreEffect = false;
		// A restore resets the state to NONE without sending any message.
		m_lightOn = LightOn.NONE;
	}

	protected virtual void OnLightImmunity(Message msg) {
		MessageLightImmunity msgLightImmunity = (MessageLightImmunity)msg;
		m_bIgnoreEffect = msgLightImmunity.Enabled;
	}

	protected void CharacterInLight() {
		if (m_lightOn != LightOn.CHARACTER) {
			new MessageCharacterInLight (MgrCharacter.Instance.activeCharacter);
			m_lightOn = LightOn.CHARACTER;
		}
	}

	protected void CharacterInDark(LightOn lightOnType) {
		// This only acts when the last state was CHARACTER. From WORLD or NONE the given type is
		// ignored and no message is sent.
		if (m_lightOn == LightOn.CHARACTER) {
			new MessageCharacterInDark(MgrCharacter.Instance.activeCharacter);
			m_lightOn = lightOnType;
		}
	}
}
