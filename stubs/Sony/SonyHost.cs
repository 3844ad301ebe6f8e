// Host controls of the Sony stand-ins (not Sony API).
namespace Sony
{
	public static class SonyHost
	{
		// Tests: NP signed out and uninitialised, trophies locked, pending results dropped, event handlers removed.
		// Saved-game files stay on disk.
		public static void Reset()
		{
			NP.Main.Reset();
			NP.User.Reset();
			NP.Trophies.Reset();
			PS4.SavedGame.Main.Reset();
			PS4.SavedGame.SaveLoad.Reset();
		}
	}
}
