/// <summary>
/// Two values, STOP and UP; STOP is the default, 0.
/// </summary>
public enum CharacterFacing
{
	STOP,
	UP
}
