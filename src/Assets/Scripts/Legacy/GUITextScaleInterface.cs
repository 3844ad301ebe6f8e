/*
 * Destroys itself on Awake, so m_x and m_y have no effect at runtime.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class GUITextScaleInterface : MonoBehaviour {
	
	public float m_x = 1;
	public float m_y = 1;
	
	private void Awake () {
		Destroy(this);
	}
}
