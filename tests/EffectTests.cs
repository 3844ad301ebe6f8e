/*
 * Checks the visual effect components by building each on a bare MeshRenderer or ParticleSystem
 * object and reading back material values, line points or playing state after counted frames. The
 * tests cover texture stepping and scrolling, a path drawn as a line, a waterfall cross-fade,
 * character dust and footprints, and a light overlay, glow, sparks and rotating door. The last
 * test drives the character into the level's Spot Light until it dies, then lets the restore run.
 * It checks that the overlay, sparks and door are put back as the test expects.
 */
using UnityEngine;
using Xunit;

public class EffectTests
{
	static Renderer Plane(string name, Transform parent = null)
	{
		return ExampleLevel.Make(name, parent).AddComponent<MeshRenderer>();
	}

	[Fact]
	public void TextureEffectsStepScrollAndDrawTheirPath()
	{
		using (LevelRun level = new LevelRun()) {
			Renderer splash = null, scroll = null;
			LineRenderer line = null;
			CameraDummyEffect dummy = null;
			Host.Build(() => {
				splash = Plane("Splash");
				splash.gameObject.AddComponent<AnimTextureSplash>();
				scroll = Plane("Flash");
				scroll.gameObject.AddComponent<ComponentAnimatingTexture>().speed = new Vector2(0.5f, 0f);
				GameObject path = ExampleLevel.Make("Path");
				path.AddComponent<iTweenPath>().nodes = new System.Collections.Generic.List<Vector3> { Vector3.zero, new Vector3(2f, 1f, 0f), new Vector3(4f, 0f, 2f) };
				path.AddComponent<PathRenderer>().m_pathMaterial = new Material();
				dummy = GameObject.Find("Main Camera").AddComponent<CameraDummyEffect>();
			});
			level.Run(1);
			// After one frame the splash is on frame 8. It counts down to between 5 and 7 six
			// frames later and reads -1 once finished.
			Assert.Equal(8f, splash.material.GetFloat("_Frame"));
			level.Run(6);
			float frame = splash.material.GetFloat("_Frame");
			Assert.InRange(frame, 5f, 7f);
			level.Run(60);
			Assert.Equal(-1f, splash.material.GetFloat("_Frame"));

			float scrolled = scroll.material.GetTextureOffset("_MainTex").x;
			level.Run(59);
			// 59 more frames are expected to advance the offset by the speed's 0.5 in x, wrapping
			// into 0 to 1; for example 0.7 becomes 0.2.
			Assert.Equal((scrolled + 0.5f) % 1f, scroll.material.GetTextureOffset("_MainTex").x, 3);
			scroll.GetComponent<ComponentAnimatingTexture>().enabled = false;
			Vector2 stopped = scroll.material.GetTextureOffset("_MainTex");
			level.Run(30);
			// While disabled, the component must leave the offset exactly as it was.
			Assert.Equal(stopped, scroll.material.GetTextureOffset("_MainTex"));

			line = GameObject.Find("Path").GetComponent<LineRenderer>();
			// The three path nodes are drawn as 16 line points, lifted 0.05 above the path, with
			// the first and last points at the path's ends.
			Assert.Equal(16, line.positionCount);
			Assert.Equal(new Vector3(0f, 0.05f, 0f), line.GetPosition(0));
			Assert.Equal(new Vector3(4f, 0.05f, 2f), line.GetPosition(15));
			Assert.True(dummy.enabled);
		}
	}

	[Fact]
	public void AWaterfallCrossFadesFromOneChildToTheNext()
	{
		using (LevelRun level = new LevelRun()) {
			Renderer first = null, second = null;
			Host.Build(() => {
				GameObject waterfall = ExampleLevel.Make("Waterfall");
				first = Plane("Fall 1", waterfall.transform);
				second = Plane("Fall 2", waterfall.transform);
				WaterfallController controller = waterfall.AddComponent<WaterfallController>();
				controller.m_random = false;
				// Random timing is off and both durations are fixed at one second, so the fade
				// progress is predictable from frame counts.
				controller.m_minDuration = controller.m_maxDuration = 1f;
			});
			level.Run(15);
			// Fifteen frames in, the first child is partway through its fade while the second has
			// not started.
			Assert.InRange(first.material.color.a, 0.4f, 0.6f);
			Assert.Equal(0f, second.material.color.a);
			level.Run(30);
			Assert.InRange(first.material.color.a, 0.3f, 0.7f);
			// During the cross-fade the two alphas sum to about 1.
			Assert.Equal(1f, first.material.color.a + second.material.color.a, 1);
			level.Run(20);
			Assert.InRange(first.material.color.r, 0.1f, 0.4f);
			Assert.Equal(1f, first.material.color.a + second.material.color.a, 1);
		}
	}

	[Fact]
	public void DustAndATrailFollowTheWalkingCharacter()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject footprint = new GameObject("Footprint");
			footprint.tag = "Footprint";
			// The footprint prefab carries the "Footprint" tag so spawned prints can be counted.
			Host.RegisterResource("Footprint", footprint);
			ParticleSystem dust = null;
			Host.Build(() => {
				GameObject dustGob = ExampleLevel.Make("Dust", level.Character.transform);
				dust = dustGob.AddComponent<ParticleSystem>();
				dustGob.AddComponent<ParticleMove>();
				ParticleTrailEmitter trail = ExampleLevel.Make("Trail", level.Character.transform).AddComponent<ParticleTrailEmitter>();
				trail.m_particlePrefab = footprint;
				// Prints live 1.2 seconds, so all are expected gone after the character stops and
				// 80 frames pass.
				trail.m_timeToLive = 1.2f;
			});
			level.StartLevel();
			Assert.False(dust.isPlaying);
			Host.SetKeys(KeyCode.RightArrow);
			Host.Step(60);
			Assert.True(dust.isPlaying);
			GameObject[] prints = GameObject.FindGameObjectsWithTag("Footprint");
			Assert.Equal(2, prints.Length);
			// Every print lies between the start at x 0 and where the character has walked to.
			Assert.All(prints, p => Assert.InRange(p.transform.position.x, 0f, level.Character.transform.position.x));
			level.Run(80);
			Assert.False(dust.isPlaying);
			Assert.Empty(GameObject.FindGameObjectsWithTag("Footprint"));
		}
	}

	[Fact]
	public void WhileLitTheOverlayShowsTheGlowPulsesAndARestorePutsSparksAndDoorBack()
	{
		using (LevelRun level = new LevelRun()) {
			Renderer overlay = null, glow = null, glowBack = null;
			EffectSparks sparks = null;
			Transform door = null;
			Light spot = GameObject.Find("Spot Light").light;
			Host.Build(() => {
				overlay = Plane("Light Overlay");
				overlay.enabled = false;
				// The opacity curve rises from 0 at time 0 to 1 at time 2, so the overlay's alpha
				// grows the longer the character stays lit.
				overlay.gameObject.AddComponent<LightHitOverlay>().m_opacityCurve.keys = new Keyframe[] { new Keyframe { time = 0f, value = 0f }, new Keyframe { time = 2f, value = 1f, inTangent = 0.5f } };
				glow = Plane("Glow");
				glowBack = Plane("Glow Back", glow.transform);
				LightGlow lightGlow = glow.gameObject.AddComponent<LightGlow>();
				lightGlow.m_light = spot;
				lightGlow.m_backrenderer = glowBack;
				GameObject sparksGob = ExampleLevel.Make("Sparks");
				sparks = sparksGob.AddComponent<EffectSparks>();
				ExampleLevel.Make("Spark 1", sparksGob.transform).AddComponent<ParticleSystem>();
				ExampleLevel.Make("Spark 2", sparksGob.transform).AddComponent<ParticleSystem>();
				// Registered as an EffectSparks memento, so a checkpoint restore puts the sparks
				// back to playing.
				sparksGob.AddComponent<SaveableFromCheckpoint>().m_type = MementoBase.Identifier.EffectSparks;
				GameObject doorSet = ExampleLevel.Make("Door Set");
				door = ExampleLevel.Make("Door", doorSet.transform).transform;
				doorSet.AddComponent<HelperRotatingDoorSet>().m_rotateTo = door.gameObject.AddComponent<BhvrTransfRotateTo>();
			});
			level.StartLevel();
			Assert.False(sparks.IsPlaying());
			sparks.Run();
			Assert.True(sparks.IsPlaying());
			float alpha = glow.material.color.a;
			Assert.InRange(alpha, 0.5f, 1f);
			level.Run(30);
			Assert.NotEqual(alpha, glow.material.color.a);
			Assert.True(glowBack.enabled);

			level.Record(typeof(MessageCharacterDies));
			Host.SetKeys(KeyCode.RightArrow);
			// The character walks right into the Spot Light until the overlay switches on; the
			// loop has no frame limit.
			while (!overlay.enabled) {
				Host.Step();
			}
			float shown = overlay.material.color.a;
			Host.Step(10);
			Assert.True(overlay.material.color.a > shown);
			Host.SetKeys(KeyCode.LeftArrow);
			// Walking back left for 20 frames leaves the light and hides the overlay.
			Host.Step(20);
			Assert.False(overlay.enabled);
			Host.SetKeys(KeyCode.RightArrow);
			// Keeps walking right until the recorded death message arrives; the loop has no frame
			// limit.
			while (level.Count<MessageCharacterDies>() == 0) {
				Host.Step();
			}
			Host.SetKeys();
			Assert.True(overlay.enabled);
			sparks.Stop();
			Assert.False(sparks.IsPlaying());
			// The door is turned, the sparks stopped and the spot disabled before the restore, so
			// the checks after it show what the restore puts back.
			door.rotation = Quaternion.Euler(0f, 90f, 0f);
			spot.enabled = false;
			level.Run(1);
			// With its light off, the glow drops to zero alpha and hides its back renderer.
			Assert.Equal(0f, glow.material.color.a);
			Assert.False(glowBack.enabled);

			// After 300 frames the restore has run: overlay hidden, sparks playing again, door
			// back to identity.
			level.Run(300);
			Assert.False(overlay.enabled);
			Assert.True(sparks.IsPlaying());
			Assert.Equal(Quaternion.identity, door.rotation);
		}
	}
}
