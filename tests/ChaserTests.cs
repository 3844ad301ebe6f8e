/*
 * Builds a chaser with a light blocker, overlay and NPC, plus a slow zone at x 8, then checks its
 * run along x, its speed change in the zone, and its return on a level restore.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ChaserTests
{
	[Fact]
	public void TheChasingLightRunsAlongXEasesToTheZoneSpeedAndRestoreTakesItBack()
	{
		using (LevelRun level = new LevelRun()) {
			Vector3 start = new Vector3(12f, 0f, -3f);
			Chaser chaser = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Chaser", null, start);
				gob.AddComponent<BoxCollider>();
				gob.AddComponent<Rigidbody>().isKinematic = true;
				gob.AddComponent<TriggerBase>();
				chaser = gob.AddComponent<Chaser>();
				GameObject blocker = ExampleLevel.Make("Blocker", gob.transform, new Vector3(0f, 2f, 0f));
				chaser.m_startingLightBlocker = blocker.AddComponent<Rigidbody>();
				chaser.m_startingLightBlocker.isKinematic = true;
				chaser.m_lightOverlay = ExampleLevel.Make("Overlay", gob.transform).AddComponent<MeshRenderer>();
				chaser.m_npc = ExampleLevel.Make("Npc");
				// The NPC starts inactive, and StartLevel is expected to activate it.
				chaser.m_npc.SetActive(false);
				GameObject zone = ExampleLevel.Make("Slow Zone", null, new Vector3(8f, 0f, -3f));
				zone.AddComponent<BoxCollider>().isTrigger = true;
				zone.AddComponent<ChaserSpeedAdjuster>();
			});
			level.StartLevel();
			Assert.True(chaser.m_npc.activeSelf);
			Assert.Equal(start, chaser.transform.position);

			chaser.GetComponent<TriggerBase>().Fire(new TriggerElement("startChase"));
			// About one second after "startChase" the chaser has moved 2 units toward -x, and the
			// blocker has begun to drop.
			level.Run(59);
			Assert.Equal(start.x - 2f, chaser.transform.position.x, 1);
			Assert.True(chaser.m_startingLightBlocker.transform.localPosition.y < 2f);
			level.Run(120);
			float x = chaser.transform.position.x;
			// By now the chaser is inside the zone. It moves -1 per 59 frames, matching the -1
			// target velocity the zone applies.
			level.Run(59);
			Assert.Equal(-1f, chaser.transform.position.x - x, 1);
			Assert.Equal(-1f, chaser.m_targetVelocity);
			Assert.True(chaser.m_lightOverlay.material.color.a > 0.5f);

			// After a MessageLevelRestore is constructed, 30 frames bring the chaser and its
			// blocker back to their starting places.
			new MessageLevelRestore();
			level.Run(30);
			Assert.Equal(start, chaser.transform.position);
			Assert.Equal(new Vector3(0f, 2f, 0f), chaser.m_startingLightBlocker.transform.localPosition);
			Assert.Empty(Host.Exceptions);
		}
	}
}
