/// <summary>
/// MgrAchievement keeps each as bit 1 &lt;&lt; value and awards the PS4 trophy of that index.
/// </summary>
public enum Achievement {
	LowLightAssembly,
	NotTheSun,
	ArtificialNocturne,
	GlitteringBlackness,
	EverythingInItsRightPlace,
	ThisIsNotAnExit,
	Sciamachy
}
