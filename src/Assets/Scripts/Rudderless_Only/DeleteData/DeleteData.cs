using UnityEngine;
using Steamworks;

public class DeleteData : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		// Clears local prefs, then deletes the cloud save file once Steam is up.
		PlayerPrefs.DeleteAll();

		// Blocks the main thread until SteamManager reports it is initialized.
		while (!SteamManager.Initialized)
		{

		}	

		bool b = SteamRemoteStorage.FileDelete("OUL.dat");
	
		Debug.Log("Deleted all " + b + " " + SteamRemoteStorage.FileExists("OUL.dat"));
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
