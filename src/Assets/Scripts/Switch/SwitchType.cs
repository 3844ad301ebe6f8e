/// <summary>
/// Kinds of switch, with Max (3) after the last, equal to their count.
/// </summary>
public enum SwitchType
{
	Button,
	LeftRight,
	UpDown,
	Max
}
