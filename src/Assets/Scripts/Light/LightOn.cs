/// <summary>
/// Three values, NONE, WORLD and CHARACTER; NONE is the default, 0.
/// </summary>
public enum LightOn {
	NONE,
	WORLD,
	CHARACTER
}
