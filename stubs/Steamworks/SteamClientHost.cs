// Host controls of the Steam stand-in (not Steamworks API): what the Steam client would do on its own.
namespace Steamworks
{
	public static class SteamClientHost
	{
		// The user opens (true) or closes (false) the Steam overlay: raises GameOverlayActivated_t.
		public static void SetOverlayActive(bool active)
		{
			Callback<GameOverlayActivated_t>.Raise(new GameOverlayActivated_t { m_bActive = (byte)(active ? 1 : 0) });
		}

		// Tests: forget the achievements and every registered Callback<T>. Remote files stay on disk.
		public static void Reset()
		{
			SteamUserStats.Reset();
			CallbackDispatcher.Reset();
		}
	}
}
