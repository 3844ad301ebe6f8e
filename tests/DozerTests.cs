/*
 * Builds a dozer with three panels and drives them with trigger ids, following the top and middle
 * panels' x through CrossroadTests.Track. Meanwhile the character walks right to a checkpoint and
 * then to its death. The restore must bring back the motion that was running at the checkpoint and
 * leave the rest at rest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class DozerTests
{
	static Dozer Dozer()
	{
		Dozer dozer = null;
		Host.Build(() => {
			GameObject gob = ExampleLevel.Make("Dozer", null, new Vector3(10.5f, 0f, -3f));
			gob.AddComponent<TriggerBase>();
			BoxCollider end = gob.AddComponent<BoxCollider>();
			end.isTrigger = true;
			end.size = new Vector3(1f, 2f, 4f);
			dozer = gob.AddComponent<Dozer>();
			for (int i = 0; i < 3; i++) {
				// Panels start at the dozer's own m_startX values, read straight after
				// AddComponent, on rows z -2, -3 and -4 inside the end box's z range of -5 to -1.
				GameObject panel = ExampleLevel.Make("Panel", null, new Vector3(dozer.m_startX[i], 0f, -2f - i));
				panel.layer = LayerMask.NameToLayer("World");
				panel.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 0.9f);
				panel.AddComponent<Rigidbody>().isKinematic = true;
				ExampleLevel.Make("Cylinder C 0", panel.transform);
				dozer.m_movingPanels.Add(panel);
			}
		});
		return dozer;
	}

	[Fact]
	public void PanelsPushOutAndBackUntilResetAndTheActiveSetIsPutBackAsAtTheCheckpoint()
	{
		using (LevelRun level = new LevelRun()) {
			Dozer dozer = Dozer();
			Transform top = dozer.m_movingPanels[0].transform, mid = dozer.m_movingPanels[1].transform;
			TriggerBase tb = dozer.GetComponent<TriggerBase>();
			level.StartLevel();
			level.Record(typeof(MessageCheckpointReached), typeof(MessageCharacterDies), typeof(MessageLevelRestore));
			tb.Fire(new TriggerElement("startTop"));
			List<float> xs = CrossroadTests.Track(top, 330).ConvertAll(p => p.x);
			// Pushed out, the top panel reaches x 10, the end box's near face (10.5 - 0.5), and
			// then comes back to 6.5.
			Assert.Equal(10f, xs.Max(), 3);
			Assert.Equal(6.5f, xs.GetRange(xs.IndexOf(xs.Max()), xs.Count - xs.IndexOf(xs.Max())).Min(), 3);
			// The top panel's cylinder is stretched, while the middle one is untouched.
			Assert.True(top.Find("Cylinder C 0").localScale.z > 1f);
			Assert.Equal(1f, mid.Find("Cylinder C 0").localScale.z);

			Host.SetKeys(KeyCode.RightArrow);
			while (level.Count<MessageCheckpointReached>() == 0) {
				Host.Step();
			}
			tb.Fire(new TriggerElement("startMid"));
			Host.Step(30);
			Assert.True(mid.position.x > 7.5f);
			while (level.Count<MessageCharacterDies>() == 0) {
				Host.Step();
			}
			Host.SetKeys();
			while (level.Count<MessageLevelRestore>() == 0) {
				Host.Step();
			}
			// The middle panel was started after the checkpoint, so it is put back at x 7 and
			// stays there. The top panel was running at the checkpoint and passes x 8 again.
			Assert.Equal(7f, mid.position.x);
			List<Vector3> tops = CrossroadTests.Track(top, 120), mids = CrossroadTests.Track(mid, 120);
			Assert.True(tops.Exists(p => p.x > 8f));
			Assert.True(mids.TrueForAll(p => p.x == 7f));

			tb.Fire(new TriggerElement("resetTop"));
			level.Run(240);
			// resetTop brings the top panel back to 6.5 and holds it there.
			Assert.Equal(6.5f, top.position.x, 3);
			Assert.True(CrossroadTests.Track(top, 180).TrueForAll(p => p.x == top.position.x));
			Assert.Empty(Host.Exceptions);
		}
	}
}
