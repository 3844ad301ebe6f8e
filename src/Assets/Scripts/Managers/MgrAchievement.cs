public sealed class MgrAchievement {
	// Singleton
	static readonly MgrAchievement instance;
	// One bit per Achievement earned
	private int m_achievedBits;

	#region Singleton Constructor
	// Prevent compiler from creating default constructor and mark it for lazy instantiation.
	private MgrAchievement() {
	}

	// Static constructor provides thread safety guarantees.
	static MgrAchievement() {
		instance = new MgrAchievement();
	}

	public static MgrAchievement Instance {
		get {
			return instance;
		}
	}
	#endregion

	/// <summary>
	/// Earns the achievement once: marks it and awards the PS4 trophy of the same index
	/// (Steam's is awarded by the caller's SteamAchievement).
	/// </summary>
	public void Achieve(Achievement achievement) {
		if ((m_achievedBits & (1 << (int)achievement)) != 0) {
			return;
		}

		BitAchieve(achievement);
		PS4Trophies.AwardTrophy((int)achievement);
	}

	/// <summary>
	/// Marks the achievement as earned (from the platform's data).
	/// </summary>
	public void BitAchieve(Achievement achievement) {
		m_achievedBits |= 1 << (int)achievement;
	}
}
