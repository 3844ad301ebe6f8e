// What one speaker says: its text shows one panel line per '\n', then waits delayBeforeNext
// seconds (0 or less: until the player presses Interact) before the next speech.
[System.Serializable]
public class DialogueData
{
	/// <summary>
	/// Message has no case in SpeakerScheme.GetScheme, so it gets the grey default.
	/// </summary>
	public DialogueSettings.Speaker speaker = DialogueSettings.Speaker.Message;
	public string text = string.Empty;
	public float delayBeforeNext;
}
