/*
 * Builds a path-extension mechanism by hand: a carriage carrying a light moves on go and return
 * paths between a and m, and the trigger elements extendOn and extendOff switch an extension from
 * m to e in and out while a switch rail turns. Carriage positions are sampled with
 * CrossroadTests.Track and checked for the points reached.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PathExtensionTests
{
	/// <summary>
	/// Makes an object carrying an iTweenPath with the given nodes; the name also serves as its
	/// pathName.
	/// </summary>
	static iTweenPath Path(string name, params Vector3[] nodes)
	{
		iTweenPath path = ExampleLevel.Make(name).AddComponent<iTweenPath>();
		path.pathName = name;
		path.nodes = new List<Vector3>(nodes);
		return path;
	}

	[Fact]
	public void TheLightTakesTheExtensionAfterExtendOnAndLeavesItAfterExtendOff()
	{
		using (LevelRun level = new LevelRun()) {
			// a and m lie at z -3 and e at z -7, so any sample off z -3 shows the extension was
			// taken.
			Vector3 a = new Vector3(2f, 0f, -3f), m = new Vector3(6f, 0f, -3f), e = new Vector3(6f, 0f, -7f);
			PathExtensionMechanism mechanism = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Path Extension");
				mechanism = gob.AddComponent<PathExtensionMechanism>();
				mechanism.m_startDelay = 0f;
				// All four speeds are equal and there is no start delay, so the sampling windows
				// hold for every leg.
				mechanism.m_speedGo = mechanism.m_speedReturn = mechanism.m_speedExtensionGo = mechanism.m_speedExtensionReturn = 4f;
				mechanism.m_movingObject = ExampleLevel.Make("Carriage", null, a);
				mechanism.m_lightObject = ExampleLevel.Make("Light", mechanism.m_movingObject.transform).transform;
				mechanism.m_rotatingObject = ExampleLevel.Make("Switch Rail", gob.transform, m);
				mechanism.m_pathGo = Path("go", a, m);
				mechanism.m_pathReturn = Path("return", m, a);
				mechanism.m_pathExtensionGo = Path("extGo", m, e);
				mechanism.m_pathExtensionReturn = Path("extReturn", e, m);
			});
			Transform carriage = mechanism.m_movingObject.transform;
			List<Vector3> before = CrossroadTests.Track(carriage, 150);
			Assert.True(before.Exists(p => Vector3.Distance(p, m) < 1e-3f));
			Assert.True(before.TrueForAll(p => p.z == -3f));
			// The light faces along the carriage's right or left, within 1e-3.
			Assert.True(Vector3.Distance(carriage.right, mechanism.m_lightObject.forward) < 1e-3f || Vector3.Distance(-carriage.right, mechanism.m_lightObject.forward) < 1e-3f);

			mechanism.GetComponent<TriggerBase>().Fire(new TriggerElement("extendOn"));
			List<Vector3> extended = CrossroadTests.Track(carriage, 300);
			Assert.True(extended.Exists(p => Vector3.Distance(p, e) < 1e-3f));
			// With the extension on, the rail turns to 270 degrees about y.
			Assert.Equal(270f, mechanism.m_rotatingObject.transform.localRotation.eulerAngles.y, 2);

			mechanism.GetComponent<TriggerBase>().Fire(new TriggerElement("extendOff"));
			// 180 frames let the carriage come off the extension before sampling; the rail is back
			// at 0 by then.
			level.Run(180);
			Assert.Equal(0f, mechanism.m_rotatingObject.transform.localRotation.eulerAngles.y, 2);
			List<Vector3> after = CrossroadTests.Track(carriage, 300);
			Assert.True(after.Exists(p => Vector3.Distance(p, a) < 1e-3f));
			Assert.True(after.TrueForAll(p => p.z == -3f));
			Assert.Empty(Host.Exceptions);
		}
	}
}
