using UnityEngine;

public class SteamInit : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The scene name must match a scene included in the build.
		Application.LoadLevel("Screen PS4 Init");
	}
}
