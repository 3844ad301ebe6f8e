/*
 * Drops rocks from a pool onto a catcher. A two-rock pool hangs kinematic at (-3, 30, -4), a
 * dropper with BhvrFallFromPool aims at a target, and a box catcher with a dust particle system
 * sits at the target. Each "fall" fired on the dropper releases the next rock still in the pool.
 * MessageLevelRestore must then return every rock to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FallingRockTests
{
	[Fact]
	public void FallDropsTheNextPooledRockOnItsTargetTheCatcherPlaysAndRestorePutsThemBack()
	{
		using (LevelRun level = new LevelRun()) {
			// Two rocks, so the second "fall" can be seen taking rocks[1] while rocks[0] is
			// already out.
			FallingPhysicsObject[] rocks = new FallingPhysicsObject[2];
			TriggerBase fall = null, catcher = null;
			ParticleSystem dust = null;
			Host.Build(() => {
				GameObject pool = ExampleLevel.Make("Rock Pool", null, new Vector3(-3f, 30f, -4f));
				for (int i = 0; i < rocks.Length; i++) {
					GameObject rock = ExampleLevel.Make("Rock", pool.transform);
					rock.AddComponent<BoxCollider>();
					// Kinematic marks a rock as still resting in the pool: a falling rock's flag
					// is checked false, a pooled one's true.
					rock.AddComponent<Rigidbody>().isKinematic = true;
					rocks[i] = rock.AddComponent<FallingPhysicsObject>();
				}
				pool.AddComponent<FallingPhysicsPool>().m_object = rocks;
				GameObject dropper = ExampleLevel.Make("Dropper");
				fall = dropper.AddComponent<TriggerBase>();
				dropper.AddComponent<BhvrFallFromPool>().m_fallTargetTransform = ExampleLevel.Make("Target", null, new Vector3(2f, 0f, -3f)).transform;
				GameObject ground = ExampleLevel.Make("Catcher", null, new Vector3(2f, 0.5f, -3f));
				// Centred at y 0.5 with height 1, the box spans y 0 to 1 right under the target,
				// so the rock passes through it on its way below 0.
				ground.AddComponent<BoxCollider>().size = new Vector3(2f, 1f, 2f);
				catcher = ground.AddComponent<TriggerBase>();
				ground.AddComponent<FallingPhysicsCatcher>().m_particleSystem = dust = ExampleLevel.Make("Dust", ground.transform).AddComponent<ParticleSystem>();
			});
			List<string> impacts = ConveyorTests.Listen(catcher, "audio");
			// The components get their start-up frames before anything is fired.
			level.Run(2);
			fall.Fire(new TriggerElement("fall"));
			level.Run(1);
			Assert.False(rocks[0].rigidbody.isKinematic);
			// Run(1) steps only two frames, one of them with keys released, so the rock has barely
			// fallen: it is still high and already at the target's x.
			Assert.True(rocks[0].transform.position.y > 18f);
			Assert.Equal(2f, rocks[0].transform.position.x);
			Assert.True(rocks[1].rigidbody.isKinematic);
			Assert.Empty(impacts);
			// In 151 frames the rock falls through the catcher to below y 0, and the impact has
			// started the dust, turned the rock and fired "audio" once.
			level.Run(150);
			Assert.True(rocks[0].transform.position.y < 0f);
			Assert.True(dust.isPlaying);
			Assert.NotEqual(Quaternion.identity, rocks[0].transform.rotation);
			Assert.Equal(new[] { "audio" }, impacts);

			// rocks[0] is out, so this fall takes rocks[1].
			fall.Fire(new TriggerElement("fall"));
			level.Run(1);
			Assert.False(rocks[1].rigidbody.isKinematic);
			Assert.True(rocks[1].transform.position.y > 18f);

			// The test sends the message by only constructing it.
			new MessageLevelRestore();
			level.Run(5);
			foreach (FallingPhysicsObject rock in rocks) {
				Assert.True(rock.rigidbody.isKinematic);
				// The rocks were made at the pool's own origin, so back in the pool means exactly
				// the pool's position.
				Assert.Equal(new Vector3(-3f, 30f, -4f), rock.transform.position);
			}
			Assert.Empty(Host.Exceptions);
		}
	}
}
