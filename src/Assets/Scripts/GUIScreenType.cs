/// <summary>
/// Kinds of GUI screen; ExampleScenes starts only Frame screens active.
/// </summary>
public enum GUIScreenType {
	Screen,
	PopUp,
	Frame
}
