/// <summary>
/// The operations an audio request can name, from Play to TogglePause.
/// </summary>
public enum AudioAction
{
	Play,
	PlayLoop,
	PlayOneShot,
	Stop,
	Pause,
	TogglePlay,
	TogglePause
}
