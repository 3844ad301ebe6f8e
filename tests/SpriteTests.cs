/*
 * Tests of the atlas-based sprite parts, all reading the small four-frame atlas below. SpriteAtlas
 * is expected to list frame names and give frame data. GUIAtlasSprite is expected to set texture
 * offset and scale from a named frame. PlaneAnimTex is expected to play frame sets with delays,
 * random scaling and loops under a toggle, and PlaneMoveTex is expected to cut one frame,
 * including rotated or trimmed ones, into its own texture and scroll it. Frames are told apart by
 * comparing the material's _MainTex offset with the known offsets of each frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpriteTests
{
	// A TexturePacker JSON (hash form) of an 8x8 atlas with four 4x4 frames; "d" is trimmed to 2x4 at x 2 of its source.
	const string ATLAS = @"{""frames"": {
		""a"": {""frame"": {""x"":0,""y"":0,""w"":4,""h"":4}, ""rotated"": false, ""trimmed"": false, ""spriteSourceSize"": {""x"":0,""y"":0,""w"":4,""h"":4}, ""sourceSize"": {""w"":4,""h"":4}},
		""b"": {""frame"": {""x"":4,""y"":0,""w"":4,""h"":4}, ""rotated"": false, ""trimmed"": false, ""spriteSourceSize"": {""x"":0,""y"":0,""w"":4,""h"":4}, ""sourceSize"": {""w"":4,""h"":4}},
		""c"": {""frame"": {""x"":0,""y"":4,""w"":4,""h"":4}, ""rotated"": false, ""trimmed"": false, ""spriteSourceSize"": {""x"":0,""y"":0,""w"":4,""h"":4}, ""sourceSize"": {""w"":4,""h"":4}},
		""d"": {""frame"": {""x"":4,""y"":4,""w"":2,""h"":4}, ""rotated"": false, ""trimmed"": true, ""spriteSourceSize"": {""x"":2,""y"":0,""w"":2,""h"":4}, ""sourceSize"": {""w"":4,""h"":4}}},
		""meta"": {""size"": {""w"":8,""h"":8}}}";

	/// <summary>
	/// Texture offsets of frames a to d in UV space, where y counts up from the bottom while the
	/// JSON counts down from the top. For b, x is 4/8 = 0.5 and y is 1 - (0+4)/8 = 0.5; for d, y is
	/// 1 - (4+4)/8 = 0.
	/// </summary>
	static readonly Vector2 A = new Vector2(0f, 0.5f), B = new Vector2(0.5f, 0.5f), C = new Vector2(0f, 0f), D = new Vector2(0.5f, 0f);

	static TextAsset Json()
	{
		TextAsset json = new TextAsset();
		json.text = ATLAS;
		return json;
	}

	/// <summary>
	/// Each sprite gets a renderer and a fresh material, and the same m_scale of (0.5, 0.25).
	/// </summary>
	static GUIAtlasSprite Sprite(SpriteAtlas atlas, string spriteName)
	{
		GameObject gob = ExampleLevel.Make("Sprite " + spriteName);
		gob.AddComponent<MeshRenderer>();
		GUIAtlasSprite sprite = gob.AddComponent<GUIAtlasSprite>();
		sprite.m_atlas = atlas;
		sprite.m_material = new Material();
		sprite.m_spriteName = spriteName;
		sprite.m_scale = new Vector2(0.5f, 0.25f);
		return sprite;
	}

	[Fact]
	public void AnAtlasSpriteShowsItsFrameAndAMissingNameGivesAnEmptyFrame()
	{
		using (LevelRun level = new LevelRun()) {
			SpriteAtlas atlas = null;
			Host.Build(() => { atlas = ExampleLevel.Make("Atlas").AddComponent<SpriteAtlas>(); atlas.m_textureData = Json(); });
			level.Run(1);
			Assert.Equal(new string[] { "a", "b", "c", "d" }, atlas.GetSpriteNames());
			GUIAtlasSprite shown = null, missing = null;
			Host.Build(() => { shown = Sprite(atlas, "d"); missing = Sprite(atlas, "e"); });
			Material material = shown.renderer.material;
			// Frame d's UV scale is its frame size over the atlas size: 2/8 = 0.25 across and 4/8
			// = 0.5 up.
			Assert.Equal(D, material.GetTextureOffset("_MainTex"));
			Assert.Equal(new Vector2(0.25f, 0.5f), material.GetTextureScale("_MainTex"));
			Assert.Equal(new Vector3(1f, 1f, 1f), shown.transform.localScale);
			AtlasFrameData trimmed = atlas.GetFrameData("d");
			// Trimmed d fills 2 of its 4-wide source, hence 0.5 in x; the 0.25 offset matches its
			// centre at x 3 of the source, a quarter of the source width right of the middle.
			Assert.Equal(new Vector3(0.5f, 1f, 1f), trimmed.planeScale);
			Assert.Equal(0.25f, trimmed.planeOffset.x);
			// A name with no frame is expected to give a zero UV scale and a local scale of (0, 1,
			// 0), so nothing shows.
			Assert.Equal(Vector2.zero, missing.renderer.material.GetTextureScale("_MainTex"));
			Assert.Equal(new Vector3(0f, 1f, 0f), missing.transform.localScale);
		}
	}

	[Fact]
	public void APlaneAnimationPlaysItsSetsWithDelaysAndScalesForItsLoopsWhenToggled()
	{
		using (LevelRun level = new LevelRun()) {
			PlaneAnimTex anim = null;
			Host.Build(() => {
				GameObject plane = ExampleLevel.Make("Flame", ExampleLevel.Make("Torch").transform);
				plane.AddComponent<MeshRenderer>();
				anim = plane.AddComponent<PlaneAnimTex>();
				anim.m_textureData = Json();
				// Two loops over two sets: frames 0 to 2 at 0.1 s each, then a 0.2 s delay. After
				// that come frames 3 to 9, each scaling the plane's parent by a random factor
				// between 2 and 3.
				anim.m_loopTimes = 2;
				AnimTexSet first = new AnimTexSet();
				first.endFrame = 2;
				first.SPF = 0.1f;
				first.delay = 0.2f;
				AnimTexSet second = new AnimTexSet();
				second.startFrame = 3;
				second.endFrame = 9;
				second.SPF = 0.1f;
				second.randScale = true;
				second.minScale = 2f;
				second.maxScale = 3f;
				anim.m_animationSets = new List<AnimTexSet> { first, second };
				plane.AddComponent<BhvrPlaneAnimToggle>();
			});
			// Before any toggle the plane is expected to rest on frame a.
			level.Run(30);
			Renderer renderer = anim.renderer;
			Assert.Equal(A, renderer.material.GetTextureOffset("_MainTex"));

			TriggerBase trigger = anim.GetComponent<TriggerBase>();
			trigger.Fire(new TriggerElement("animToggle"));
			List<string> shown = new List<string>();
			for (int i = 0; i < 180; ++i) {
				Host.Step();
				Vector2 offset = renderer.material.GetTextureOffset("_MainTex");
				float scale = anim.transform.parent.localScale.x;
				// An offset other than A, B or C is labelled d, and a disabled renderer prefixes
				// "hidden ", so the list records what shows and when it is hidden.
				string state = (renderer.enabled ? "" : "hidden ") + (offset == A ? "a" : offset == B ? "b" : offset == C ? "c" : "d");
				// While c or d show, the Torch parent must be scaled 2 to 3; on every other state
				// it must be back at 1.
				if (state == "c" || state == "d") {
					Assert.InRange(scale, 2f, 3f);
				} else {
					Assert.Equal(1f, scale);
				}
				// A state is recorded only when it differs from the last one, so shown holds the
				// order of changes, not frame counts.
				if (shown.Count == 0 || shown[shown.Count - 1] != state) {
					shown.Add(state);
				}
				// A toggle-off mid-run must hold frame b for 30 frames that go unrecorded, and
				// toggling on again continues from there.
				if (i == 10) {
					trigger.Fire(new TriggerElement("animToggle"));
					level.Run(30);
					Assert.Equal("b", shown[shown.Count - 1]);
					Assert.Equal(B, renderer.material.GetTextureOffset("_MainTex"));
					trigger.Fire(new TriggerElement("animToggle"));
				}
			}
			// Each loop shows a and b, hides during the delay, then shows c and d. After two loops
			// the plane ends hidden on a, and m_enabled reads false.
			Assert.Equal(new string[] { "a", "b", "hidden b", "c", "d", "a", "b", "hidden b", "c", "d", "hidden a" }, shown);
			Assert.False(anim.m_enabled);
		}
	}

	[Fact]
	public void APlaneMoveTextureCutsItsFrameOutOfTheAtlasAndScrollsItUntilToggled()
	{
		using (LevelRun level = new LevelRun()) {
			Texture2D atlasTexture = new Texture2D(8, 8);
			Color[] pixels = new Color[64];
			for (int i = 0; i < 64; ++i) {
				// Red marks columns 4 and 5 of rows 0 to 3, since SetPixels fills rows from the
				// bottom. That is where frame d lies, rows 4 to 8 from the top in the JSON.
				pixels[i] = (i % 8 == 4 || i % 8 == 5) && i < 32 ? Color.red : Color.white;
			}
			atlasTexture.SetPixels(0, 0, 8, 8, pixels);
			PlaneMoveTex move = null;
			Host.Build(() => {
				GameObject water = ExampleLevel.Make("Water");
				water.AddComponent<MeshRenderer>().material.mainTexture = atlasTexture;
				move = water.AddComponent<PlaneMoveTex>();
				move.m_textureData = Json();
				// m_frame 4 picks d, the fourth frame, as the red columns of the cut show.
				move.m_frame = 4;
				move.m_movement = new Vector2(1f, 0f);
				water.AddComponent<BhvrPlaneMoveToggle>();
			});
			level.Run(30);
			Material material = move.renderer.material;
			Texture2D cut = (Texture2D)material.mainTexture;
			Assert.Equal(4, cut.width);
			// The cut is d's full 4-wide source: the two trimmed-in columns sit at x 2 and 3 and
			// are red. The trimmed-away columns 0 and 1 are expected clear.
			Assert.All(cut.GetPixels(2, 0, 2, 4), c => Assert.Equal(Color.red, c));
			Assert.All(cut.GetPixels(0, 0, 2, 4), c => Assert.Equal(Color.clear, c));
			// With movement (1, 0) the x offset is expected to equal Time.time wrapped to [0, 1),
			// to four places.
			Assert.Equal(Time.time % 1f, material.GetTextureOffset("_MainTex").x, 4);

			move.GetComponent<TriggerBase>().Fire(new TriggerElement("moveToggle"));
			// After the toggle the offset must not change over 20 frames.
			Vector2 stopped = material.GetTextureOffset("_MainTex");
			level.Run(20);
			Assert.Equal(stopped, material.GetTextureOffset("_MainTex"));
		}
	}

	[Fact]
	public void APlaneMoveTextureCutsARotatedFrameOfAnotherHeightThanWidth()
	{
		using (LevelRun level = new LevelRun()) {
			Texture2D atlasTexture = new Texture2D(8, 8);
			Color[] pixels = new Color[64];
			for (int i = 0; i < 64; ++i) {
				// Red fills the top two rows, 6 and 7, in columns 0 to 3, the top-left 4-by-2 area
				// where the rotated 2-by-4 frame is stored.
				pixels[i] = i >= 48 && i % 8 < 4 ? Color.red : Color.white;
			}
			atlasTexture.SetPixels(0, 0, 8, 8, pixels);
			PlaneMoveTex move = null;
			Host.Build(() => {
				GameObject water = ExampleLevel.Make("Water");
				water.AddComponent<MeshRenderer>().material.mainTexture = atlasTexture;
				water.AddComponent<MeshFilter>().mesh.uv = new Vector2[] { Vector2.zero, Vector2.one };
				move = water.AddComponent<PlaneMoveTex>();
				move.m_textureData = new TextAsset();
				move.m_textureData.text = @"{""frames"": {""r"": {""frame"": {""x"":0,""y"":0,""w"":2,""h"":4}, ""rotated"": true, ""trimmed"": false, ""spriteSourceSize"": {""x"":0,""y"":0,""w"":2,""h"":4}, ""sourceSize"": {""w"":2,""h"":4}}}, ""meta"": {""size"": {""w"":8,""h"":8}}}";
				move.m_frame = 1;
			});
			level.Run(2);
			Texture2D cut = (Texture2D)move.renderer.material.mainTexture;
			// The rotated frame is expected to come out 4 wide and 2 high and all red, so the cut
			// follows the stored area's shape.
			Assert.Equal(new Vector2(4, 2), new Vector2(cut.width, cut.height));
			Assert.All(cut.GetPixels(0, 0, 4, 2), c => Assert.Equal(Color.red, c));
			Assert.Empty(Host.Exceptions);
		}
	}
}
