/*
 * While the character stays inside this floor panel's trigger, decides each physics step whether
 * the panel lights it. The panel must be on and effects must not be ignored. A world-layer line
 * cast runs from a point one unit above the character toward the panel, and it must hit the
 * panel's own collider first.
 */
using UnityEngine;

[RequireComponent(typeof(FloorLightPanel))]
[RequireComponent(typeof(Collider))]
public class LightHitFromFloor : LightHitBase {

	private FloorLightPanel m_floorLight;
	
	// Use this for initialization
	protected override void Start () {
		m_floorLight = GetComponent<FloorLightPanel> ();
		base.Start ();
	}

	void OnTriggerStay(Collider other) {

		if (Utility.isObjectInLayer (other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY)) {
			if (!m_bIgnoreEffect && m_floorLight.IsOn()) {

				RaycastHit Hit;
				Vector3 charCenter = other.transform.position + Vector3.up; // +Vector3.up for last known position issue

				if (Physics.Linecast (charCenter, transform.position, out Hit, Settings.LAYERMASK_WORLD_ONLY)) {
					// Any other collider hit first means world geometry blocks the light, which is
					// recorded as WORLD.
					if (Hit.collider == collider) {
						CharacterInLight ();
						Debug.DrawLine (charCenter, Hit.point, Color.red);
					} else {
						CharacterInDark (LightOn.WORLD);
					}

				} else {
					// A cast that hits nothing at all counts as unlit, with NONE.
					CharacterInDark (LightOn.NONE);
					Debug.DrawLine (charCenter, transform.position, Color.green);
				}
			} else {
				CharacterInDark (LightOn.NONE);
			}
		}
	}
	void OnTriggerExit(Collider other) {
		if (Utility.isObjectInLayer (other.gameObject, Settings.LAYERMASK_CHARACTER_ONLY)
		    && m_floorLight.IsOn()) {
			CharacterInDark (LightOn.NONE);
		}
	}

	protected override void OnLightImmunity(Message msg) {
		base.OnLightImmunity (msg);

		MessageLightImmunity msgLightImmunity = (MessageLightImmunity)msg;
		// Enabling immunity clears the lit state at once instead of waiting for the next
		// trigger-stay check.
		if (msgLightImmunity.Enabled) {
			CharacterInDark (LightOn.NONE);
		}
	}
}
