using UnityEngine;

// The component of the "Screen Loading" scene: loads the level that MgrLevel stored.
// hasFinished is false from the loading screen's start until it is unloaded by the level load;
// it starts true so that a level started directly (without the loading screen) runs at once.
public class ScreenLoading : MonoBehaviour {
	public static bool hasFinished = true;

	void Awake() {
		hasFinished = false;
	}

	void Start() {
		string levelName = MgrLevel.Instance.GetLevelToLoadNameAndReset();
		if (levelName != string.Empty) {
			Application.LoadLevel(levelName);
		} else {
			Application.LoadLevel(MgrLevel.Instance.GetLevelToLoadIndexAndReset());
		}
	}

	void OnDestroy() {
		hasFinished = true;
	}
}
