using UnityEngine;

// How a speaker's lines look in the DialoguePanel: where a line starts (fraction of the panel width,
// at most DialoguePanel.MAX_RIGHT_MARGIN / PANEL_WIDTH), font, colour, character size and line spacing.
public class SpeakerScheme
{
	public const string FONT_PATH = "Fonts/Dialogue";

	public float startOffset;
	public Font font;
	public Color color;
	public float charSize = 15f;
	public float lineSpacing = 1f;

	SpeakerScheme(float startOffset, Color color)
	{
		this.startOffset = startOffset;
		this.color = color;
		// Each GetScheme call builds a new scheme, so the font is loaded from Resources on every
		// call.
		font = Resources.Load<Font>(FONT_PATH);
	}

	public static SpeakerScheme GetScheme(DialogueSettings.Speaker speaker)
	{
		switch (speaker)
		{
		case DialogueSettings.Speaker.Scientist:
			return new SpeakerScheme(0f, Color.white);
		case DialogueSettings.Speaker.SuperEgo:
			return new SpeakerScheme(0.1f, Color.yellow);
		case DialogueSettings.Speaker.Id:
			return new SpeakerScheme(0.2f, Color.red);
		case DialogueSettings.Speaker.Ego:
			return new SpeakerScheme(0.3f, Color.cyan);
		case DialogueSettings.Speaker.OtherNpc:
			return new SpeakerScheme(0f, Color.green);
		// Covers Message and any speaker not listed above: offset 0.15, grey.
		default:
			return new SpeakerScheme(0.15f, new Color(0.7f, 0.7f, 0.7f, 1f));
		}
	}
}
