/// <summary>
/// How trigger data fires; MementoTriggerAreaEnter saves it as an int from 0 to 4.
/// </summary>
public enum FireMode
{
	OnePerFire,
	AllSequentially,
	AllAtOnce,
	Disabled,
	On
}
