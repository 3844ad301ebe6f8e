// Stand-in for Steamworks.NET's SteamManager component (the Steam client is not on this machine):
// the Steam API is always initialised here.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized
	{
		// Steamworks.NET's SteamManager gives false when SteamAPI.Init has failed.
		get { return true; }
	}
}
