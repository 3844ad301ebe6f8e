// One panel line of a speech (DialogueData); the last one is the end of the speech's line.
public class DialogueElement
{
	public DialogueSettings.Speaker speaker;
	public string text;
	public float delayBeforeNext;
	/// <summary>
	/// Only an end-of-line element carries a delay; DialogueQueue gives every other one 0.
	/// </summary>
	private bool m_bIsEndOfLine;

	public DialogueElement(DialogueSettings.Speaker speaker, string text, float delayBeforeNext, bool bIsEndOfLine)
	{
		this.speaker = speaker;
		this.text = text;
		this.delayBeforeNext = delayBeforeNext;
		m_bIsEndOfLine = bIsEndOfLine;
	}

	public bool IsEndOfLine
	{
		get { return m_bIsEndOfLine; }
	}
}
