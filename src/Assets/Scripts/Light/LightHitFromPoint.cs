/*
 * Each physics step, tests whether this spot light reaches the character. The character must lie
 * inside the cone, judged by the dot product of the light's forward direction and the direction to
 * the character against the cosine of half the spot angle. The bottom point of its sphere collider
 * must be within the range plus offset. The line from the light to that point must not be blocked
 * on the hit mask.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightHitFromPoint : LightHitBase {

	public float m_offset = -0.5f;
	private float m_cosAngle;

	// Use this for initialization
	protected override void Start () {
		float halfAngle = light.spotAngle / 2;
		// For example, a 60 degree spot angle gives a half angle of 30 degrees and a cosine of
		// about 0.866.
		m_cosAngle = Mathf.Cos (halfAngle / 180 * Mathf.PI);

		base.Start ();
	}
	
	void FixedUpdate () {
		if( light.enabled == false ) {
			CharacterInDark( LightOn.NONE );
			return;
		}

		Vector3 lightDir = transform.forward;
		Vector3 lightToCharDir = (m_charSphereCollider.transform.position - gameObject.transform.position).normalized;
		if(Vector3.Dot(lightDir, lightToCharDir) < m_cosAngle ) {
			// Unlike CharacterInDark, this sets NONE unconditionally, which also clears a WORLD
			// state.
			if (m_lightOn == LightOn.CHARACTER) {
				new MessageCharacterInDark (MgrCharacter.Instance.activeCharacter);
			}
			m_lightOn = LightOn.NONE;
		}
		else {

			// The collider centre offset, moved down by one radius, is added to the character's
			// position to get the lowest point of the sphere.
			Vector3 centerBtm = (m_charSphereCollider.center + m_charSphereCollider.radius * Vector3.down);
			Vector3 btmEdge = m_charSphereCollider.transform.position + centerBtm;

			float distance = Vector3.Distance( btmEdge, transform.position );
			if( distance < LightRange ) {
				if( IsLightBlocked(btmEdge) ) {
					CharacterInDark( LightOn.WORLD );
				}
				else {
					CharacterInLight();
				}
			}
			else {
				CharacterInDark( LightOn.NONE );
			}


		}
	}

	public float LightRange {
		// With the default offset of -0.5, a light range of 10 counts as 9.5.
		get { return light.range + m_offset; }
	}

	public float LightCosAngle {
		get{ return m_cosAngle; }
	}

	bool IsLightBlocked(Vector3 centerBtm) {
		// Ignoring the effect reports the light as blocked, so the caller marks the character dark
		// with WORLD.
		if (m_bIgnoreEffect) {
			return true;
		}
		RaycastHit Hit;
		bool bLightBlocked = Physics.Linecast (transform.position,  centerBtm, out Hit, m_hitMask);
		if( bLightBlocked ) {
			Debug.DrawLine( transform.position, Hit.point, Color.green );
		}
		else {
			Debug.DrawLine( transform.position, centerBtm, Color.red );
		}		
		return bLightBlocked;
	}
}
