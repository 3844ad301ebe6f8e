/*
 * Keeps this object alive across scene loads as a root object until the scene named "Level 01"
 * loads.
 */
using UnityEngine;

public class LoadingTitleAfter00 : MonoBehaviour
{
	void Start()
	{
		DontDestroyOnLoad(gameObject);
		transform.parent = null;
	}
	
	void OnLevelWasLoaded(int level)
	{
		if(Application.loadedLevelName == "Level 01")
			Destroy(this.gameObject);
	}
}
