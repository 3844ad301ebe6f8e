/// <summary>
/// Left is 0 and Right is 1, the ints MementoSwitchLR saves.
/// </summary>
public enum SwitchLRState
{
	Left,
	Right
}
