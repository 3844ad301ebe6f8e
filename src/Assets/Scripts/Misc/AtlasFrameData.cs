using UnityEngine;

// One frame of a sprite atlas (TexturePacker JSON), as SpriteAtlas / PlaneAnimTex / PlaneMoveTex read it
public class AtlasFrameData
{
	/// <summary>
	/// When rotated, the readers swap w and h so frame and spriteSize describe the block as it lies
	/// in the atlas.
	/// </summary>
	public bool rotated;
	public bool trimmed;
	public Rect frame;			// in the atlas, pixels
	public Rect spriteSize;		// trimmed sprite inside the source frame, pixels
	public Vector2 frameSize;	// untrimmed source size
	public Vector2 atlasSize;
	public Vector2 uvOffset;
	public Vector2 texScale;
	/// <summary>
	/// Defaults to one so y stays 1; SpriteAtlas sets only x and z.
	/// </summary>
	public Vector3 planeScale = Vector3.one;
	public Vector3 planeOffset;
}
