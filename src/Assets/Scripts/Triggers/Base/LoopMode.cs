/// <summary>
/// Three loop behaviours, numbered 0 to 2 in declared order.
/// </summary>
public enum LoopMode
{
	Replayable,
	AutoLoop,
	DisableWhenDone
}
