/*
 * Destroys its own GameObject as soon as it wakes.
 */
using UnityEngine;

public sealed class MgrDebug : MonoBehaviour {

	void Awake() {
		Destroy (gameObject);
	}
}
