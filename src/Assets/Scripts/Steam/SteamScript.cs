/*
 * Pauses the game while the Steam overlay is open by setting Time.timeScale to 0, and sets it back
 * to 1 when the overlay closes. The callback is registered only if Steam was initialized at Start.
 */
using UnityEngine;
using Steamworks;

public class SteamScript : MonoBehaviour {
	
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;
	void Start () {
		if (!SteamManager.Initialized)
			return;
		
		m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
	}
	
	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		        if (pCallback.m_bActive != 0) {
            //Pause game here;
			Time.timeScale = 0;
			Debug.Log("Steam Overlay has been activated");
        } else {
            //Resume game here
			Time.timeScale = 1;
			Debug.Log("Steam Overlay has been closed");
        }
    }
}
