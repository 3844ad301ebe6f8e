/// <summary>
/// The audio layers by name: SFX, GUI and BGM, valued 0 to 2.
/// </summary>
public enum AudioLayerName
{
	SFX,
	GUI,
	BGM
}
