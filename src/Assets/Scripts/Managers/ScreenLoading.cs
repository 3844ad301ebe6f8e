using UnityEngine;
using System.Collections;

// The component of the "Screen Loading" scene: loads the level that MgrLevel stored.
// hasFinished is false from the loading screen's start until the level it loaded has run its first frame
// (its Starts have run); it starts true so that a level started directly (without the loading screen) runs at once.
public class ScreenLoading : MonoBehaviour {
	public static bool hasFinished = true;

	void Awake() {
		hasFinished = false;
	}

	IEnumerator Start() {
		// Kept across the load so this coroutine can set hasFinished once the new level has
		// started.
		DontDestroyOnLoad(gameObject);
		string levelName = MgrLevel.Instance.GetLevelToLoadNameAndReset();
		// An empty name means MgrLevel stored an index instead.
		if (levelName != string.Empty) {
			Application.LoadLevel(levelName);
		} else {
			Application.LoadLevel(MgrLevel.Instance.GetLevelToLoadIndexAndReset());
		}
		// the level loads at the end of this frame and starts on the next
		yield return null;
		hasFinished = true;
		Destroy(gameObject);
	}
}
