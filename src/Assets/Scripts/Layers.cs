// Layer indices (CharacterMove shifts 1 << (int)value). Environment is the level's
// floors and walls, which sit on the layer named "World" (Settings.LAYERMASK_WORLD_ONLY).
public enum Layers
{
	Environment = 8,
	Pushable = 12,
	Character = 9
}
