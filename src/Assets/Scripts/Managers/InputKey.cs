/// <summary>
/// Ten input keys: four directions, Interact, two shadow echo keys, Pause, GUI accept and cancel.
/// </summary>
public enum InputKey {
	Up,
	Down,
	Left,
	Right,
	Interact,
	Shadow_Echo_Mode,
	Shadow_Echo_Toggle,
	Pause,
	GUI_Accept,
	GUI_Cancel
}
