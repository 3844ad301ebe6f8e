/*
 * Checks that the crossroad mechanism shuttles its platform between the two ends of one axis and,
 * once triggered, carries it through the centre onto the other axis. Track steps the host frame by
 * frame and samples positions, and Reaches searches those samples for a given end.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class CrossroadTests
{
	// The positions that the object takes over these frames.
	public static List<Vector3> Track(Transform t, int frames)
	{
		List<Vector3> positions = new List<Vector3>();
		// Each sample is taken after its step, so the list holds exactly one position per frame
		// stepped.
		for (int i = 0; i < frames; i++) {
			Host.Step();
			positions.Add(t.position);
		}
		return positions;
	}

	static bool Reaches(List<Vector3> positions, Vector3 point)
	{
		// An end counts as reached only within a thousandth of a unit of a sample, so an end
		// passed between two samples is not seen.
		return positions.Exists(p => Vector3.Distance(p, point) < 1e-3f);
	}

	[Fact]
	public void TheObjectShuttlesOnItsAxisAndChangesAxisAtTheCentre()
	{
		using (LevelRun level = new LevelRun()) {
			CrossroadMechanism crossroad = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Crossroad");
				crossroad = gob.AddComponent<CrossroadMechanism>();
				crossroad.m_pointA = new Vector3(2f, 0f, -3f);
				crossroad.m_pointB = new Vector3(6f, 0f, -3f);
				crossroad.m_pointC = new Vector3(4f, 0f, -5f);
				crossroad.m_pointD = new Vector3(4f, 0f, -1f);
				crossroad.m_speedAB = crossroad.m_speedBA = crossroad.m_speedCD = crossroad.m_speedDC = 2f;
				crossroad.m_movingObject = ExampleLevel.Make("Platform", gob.transform, new Vector3(4f, 0f, -3f)).transform;
			});
			List<Vector3> ab = Track(crossroad.m_movingObject, 300);
			Assert.True(Reaches(ab, crossroad.m_pointA) && Reaches(ab, crossroad.m_pointB));
			// Exact equality: on the A–B axis, which runs through its start at the centre (4, 0,
			// -3), the platform must never drift off z = -3.
			Assert.True(ab.TrueForAll(p => p.z == -3f));

			crossroad.GetComponent<TriggerBase>().Fire(new TriggerElement("crossroad_to_CD"));
			List<Vector3> cd = Track(crossroad.m_movingObject, 420);
			Assert.True(Reaches(cd, crossroad.m_pointC) && Reaches(cd, crossroad.m_pointD));
			Assert.True(cd.TrueForAll(p => p.z == -3f || p.x == 4f));
			// Samples 300 to 419 of the second run must all lie on x = 4, so by then the platform
			// has fully crossed onto the C–D axis.
			Assert.True(cd.GetRange(300, 120).TrueForAll(p => p.x == 4f));
			Assert.Empty(Host.Exceptions);
		}
	}
}
