/*
 * Checks the tween-driven movers. Each component is built on its own object, started by firing its
 * animation id on that object's TriggerBase, and then its position, rotation or scale is sampled
 * step by step or checked after a run. The shared points A, B and C form an L, two units along x
 * and then two along -z, used both as move-to targets and as iTweenPath nodes. Visits turns a
 * sampled track into a string of the points passed, so loop modes and paths compare as letter
 * sequences. Several tests send a level restore and check which objects return to their built
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TweenedMotionTests
{
	static readonly Vector3 A = new Vector3(2f, 0f, -3f), B = new Vector3(4f, 0f, -3f), C = new Vector3(4f, 0f, -5f);

	static TransformTarget Target(Vector3 target, float duration)
	{
		TransformTarget t = new TransformTarget();
		t.target = target;
		t.duration = duration;
		return t;
	}

	static T Add<T>(string name, Vector3 position) where T : Component
	{
		T component = null;
		// The component is created inside the build callback and handed out through the captured
		// variable once Host.Build returns.
		Host.Build(() => component = ExampleLevel.Make(name, null, position).AddComponent<T>());
		return component;
	}

	static BhvrTransfMoveTo Mover(iTween.LoopType loop)
	{
		// Each mover starts at (0,0,-4); its first target, A, has duration 0, and the legs on to B
		// and C take 0.5 each.
		BhvrTransfMoveTo mover = Add<BhvrTransfMoveTo>("Mover " + loop, new Vector3(0f, 0f, -4f));
		mover.m_loopType = loop;
		mover.m_targetList.targets = new TransformTarget[] { Target(A, 0f), Target(B, 0.5f), Target(C, 0.5f) };
		return mover;
	}

	static bool Near(Vector3 a, Vector3 b)
	{
		return Vector3.Distance(a, b) < 1e-3f;
	}

	// The points (as letters) that the positions pass by, in order, each visit once.
	static string Visits(List<Vector3> positions, params Vector3[] points)
	{
		string visits = "";
		foreach (Vector3 p in positions) {
			// Takes the first point within 0.1 of the sample; samples near no point are skipped.
			int i = System.Array.FindIndex(points, q => Vector3.Distance(p, q) < 0.1f);
			// A letter is added only when it differs from the last one, so a run of samples at A
			// counts once, while A, B, A gives ABA.
			if (i >= 0 && (visits.Length == 0 || visits[visits.Length - 1] != (char)('A' + i))) {
				visits += (char)('A' + i);
			}
		}
		return visits;
	}

	[Fact]
	public void MoveToGoesThroughItsTargetsOnceInALoopOrBackAndForthAndResetsOnRestore()
	{
		using (LevelRun level = new LevelRun()) {
			BhvrTransfMoveTo once = Mover(iTween.LoopType.none), loop = Mover(iTween.LoopType.loop), pingPong = Mover(iTween.LoopType.pingPong);
			// The remote camera gets its TriggerBase by hand; the proxy is a separate mover that
			// the remote drives from z -4 to -2 over 0.5.
			BhvrTransfRemoteCamera remote = Add<BhvrTransfRemoteCamera>("Remote", Vector3.zero);
			remote.gameObject.AddComponent<TriggerBase>();
			BhvrTransfMoveTo proxy = Add<BhvrTransfMoveTo>("Camera Proxy", new Vector3(0f, 0f, -4f));
			proxy.m_targetList.targets = new TransformTarget[] { Target(A, 0f) };
			remote.m_targetObject = proxy.gameObject;
			remote.m_targetPosition = new Vector3(0f, 0f, -2f);
			remote.m_duration = 0.5f;
			level.Run(2);
			foreach (BhvrTransfMoveTo mover in new[] { once, loop, pingPong }) {
				mover.GetComponent<TriggerBase>().Fire(new TriggerElement("aniMoveTo"));
			}
			List<Vector3> onceTrack = new List<Vector3>(), loopTrack = new List<Vector3>(), pingPongTrack = new List<Vector3>();
			for (int i = 0; i < 150; i++) {
				Host.Step();
				onceTrack.Add(once.transform.position);
				loopTrack.Add(loop.transform.position);
				pingPongTrack.Add(pingPong.transform.position);
			}
			// Over 150 steps the none mover stops at C, loop starts again at A after C, and
			// pingPong goes back from C through B to A.
			Assert.Equal("ABC", Visits(onceTrack, A, B, C));
			Assert.Equal("ABCABCAB", Visits(loopTrack, A, B, C));
			Assert.Equal("ABCBABC", Visits(pingPongTrack, A, B, C));

			new MessageLevelRestore();
			level.Run(30);
			// The restore puts the non-looping mover back at its built position, while the looping
			// one is away from it after 30 steps.
			Assert.Equal(new Vector3(0f, 0f, -4f), once.transform.position);
			Assert.NotEqual(new Vector3(0f, 0f, -4f), loop.transform.position);

			remote.GetComponent<TriggerBase>().Fire(new TriggerElement("aniRemoteMoveTo"));
			level.Run(14);
			// Compared to one decimal: z is midway between -4 and -2, partway through the
			// half-second move.
			Assert.Equal(-3f, proxy.transform.position.z, 1);
			level.Run(30);
			Assert.Equal(new Vector3(0f, 0f, -2f), proxy.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void MoveToAndRotateToRunOnTheTriggererTakeItThroughAllTheirTargets()
	{
		using (LevelRun level = new LevelRun()) {
			BhvrTransfMoveTo mover = Mover(iTween.LoopType.none);
			BhvrTransfRotateTo turner = mover.gameObject.AddComponent<BhvrTransfRotateTo>();
			turner.m_targetList.targets = new TransformTarget[] { Target(Vector3.zero, 0f), Target(new Vector3(0f, 90f, 0f), 0.5f), Target(new Vector3(0f, 180f, 0f), 0.5f) };
			mover.m_runOnTriggerer = turner.m_runOnTriggerer = true;
			GameObject rider = ExampleLevel.Make("Rider");
			level.Run(2);
			TriggerData data = new TriggerData();
			data.triggers = new TriggerElement[] { new TriggerElement("aniMoveTo"), new TriggerElement("aniRotateTo") };
			// The rider is passed as the triggerer; with m_runOnTriggerer set, both tweens move
			// and turn the rider while the mover's own object stays put.
			mover.GetComponent<TriggerBase>().Fire(data, rider);
			level.Run(80);
			Assert.Equal(C, rider.transform.position);
			Assert.Equal(180f, rider.transform.rotation.eulerAngles.y, 1);
			Assert.Equal(new Vector3(0f, 0f, -4f), mover.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void RotateToRotateByAndScaleToTurnAndScaleOnTheirIdsAndTheDoorSetPutsTheDoorBackOnRestore()
	{
		using (LevelRun level = new LevelRun()) {
			BhvrTransfRotateTo door = null;
			Host.Build(() => {
				GameObject set = ExampleLevel.Make("Rotating Door Set");
				door = ExampleLevel.Make("Door", set.transform, A).AddComponent<BhvrTransfRotateTo>();
				door.m_targetList.targets = new TransformTarget[] { Target(Vector3.zero, 0f), Target(new Vector3(0f, 90f, 0f), 0.5f), Target(new Vector3(0f, 180f, 0f), 0.5f) };
				// The door set is handed the door's rotate-to component, which the restore assert
				// below relies on.
				set.AddComponent<HelperRotatingDoorSet>().m_rotateTo = door;
			});
			BhvrTransfRotateBy turner = Add<BhvrTransfRotateBy>("Turner", B);
			// The amount reads as a fraction of a turn: 0.25 gives 90 degrees, and the second fire
			// adds another 90 to reach 180.
			turner.m_amount = new Vector3(0f, 0.25f, 0f);
			turner.m_duration = 0.5f;
			BhvrTransfScaleTo grower = Add<BhvrTransfScaleTo>("Grower", C);
			grower.m_targetList.targets = new TransformTarget[] { Target(Vector3.one, 0f), Target(new Vector3(2f, 1f, 2f), 0.5f) };
			level.Run(2);
			door.GetComponent<TriggerBase>().Fire(new TriggerElement("aniRotateTo"));
			turner.GetComponent<TriggerBase>().Fire(new TriggerElement("aniRotateBy"));
			grower.GetComponent<TriggerBase>().Fire(new TriggerElement("aniScale"));
			level.Run(40);
			Assert.Equal(90f, turner.transform.rotation.eulerAngles.y, 1);
			Assert.Equal(new Vector3(2f, 1f, 2f), grower.transform.localScale);
			turner.GetComponent<TriggerBase>().Fire(new TriggerElement("aniRotateBy"));
			level.Run(40);
			Assert.Equal(180f, door.transform.rotation.eulerAngles.y, 1);
			Assert.Equal(180f, turner.transform.rotation.eulerAngles.y, 1);

			new MessageLevelRestore();
			// The door's rotation is back at identity straight after the message, before any step.
			Assert.Equal(Quaternion.identity, door.transform.rotation);
			door.GetComponent<TriggerBase>().Fire(new TriggerElement("aniRotateTo"));
			level.Run(80);
			Assert.Equal(180f, door.transform.rotation.eulerAngles.y, 1);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheLevel16HackSetsACrateThatEntersItStraightAfterASecondAndAHalf()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject crate = null, other = null;
			Host.Build(() => {
				crate = ConveyorTests.Block("Crate One", new Vector3(2f, 0f, -3f));
				other = ConveyorTests.Block("Crate Two", new Vector3(6f, 0f, -3f));
				GameObject hack = ExampleLevel.Make("Rotation Hack", null, new Vector3(4f, 0f, -3f));
				hack.AddComponent<BoxCollider>().isTrigger = true;
				Level16RotationHack rotationHack = hack.AddComponent<Level16RotationHack>();
				rotationHack.crateOne = crate;
				rotationHack.crateTwo = other;
			});
			// The crate is tilted 7 degrees on z before it is moved into the hack's trigger box.
			crate.transform.rotation = Quaternion.Euler(0f, 0f, 7f);
			level.Run(2);
			crate.transform.position = new Vector3(4f, 0f, -3f);
			level.Run(80);
			// It is still tilted 80 steps after entering and straightened by 100.
			Assert.Equal(7f, crate.transform.rotation.eulerAngles.z, 1);
			level.Run(20);
			Assert.Equal(Quaternion.identity, crate.transform.localRotation);
		}
	}

	static iTweenPath Path(string name)
	{
		iTweenPath path = null;
		Host.Build(() => path = ExampleLevel.Make(name).AddComponent<iTweenPath>());
		// This name matches the m_pathName that the path movers below set.
		path.pathName = name;
		path.nodes = new List<Vector3> { A, B, C };
		return path;
	}

	[Fact]
	public void PathMovesFromItsStartProgressFacingItsWayPauseHoldsItAndRestorePutsItBack()
	{
		using (LevelRun level = new LevelRun()) {
			Path("Rail");
			BhvrTransfPath mover = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Rail Car");
				gob.AddComponent<TriggerBase>();
				mover = gob.AddComponent<BhvrTransfPath>();
				mover.m_pathName = "Rail";
				mover.m_duration = 2f;
				mover.m_startingProgress = 0.5f;
				mover.m_orientToDirection = true;
				gob.AddComponent<BhvrTransfPause>();
			});
			level.Run(2);
			// Half progress over two equal two-unit legs is B, which holds before any fire.
			Assert.Equal(B, mover.transform.position);
			TriggerBase tb = mover.GetComponent<TriggerBase>();
			tb.Fire(new TriggerElement("aniMovePath"));
			level.Run(20);
			Assert.True(mover.transform.position.z < -3.2f);
			// Facing -z puts it on the B to C leg.
			Assert.True(Vector3.Distance(Vector3.back, mover.transform.forward) < 0.1f);

			// aniPause acts as a toggle: the first fire holds the car in place, and the second
			// lets it finish at C.
			tb.Fire(new TriggerElement("aniPause"));
			Vector3 held = mover.transform.position;
			level.Run(30);
			Assert.Equal(held, mover.transform.position);
			tb.Fire(new TriggerElement("aniPause"));
			level.Run(60);
			Assert.Equal(C, mover.transform.position);

			new MessageLevelRestore();
			// The restore returns the car to B, its starting progress point, with no step run.
			Assert.Equal(B, mover.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void PathRotationCorrectionTurnsToTheLastLegOverTheEndNotAtOnce()
	{
		using (LevelRun level = new LevelRun()) {
			// Moves the last node to (5,0,-5), so the final leg bends away from the first.
			Path("Bend").nodes[2] = new Vector3(5f, 0f, -5f);
			BhvrTransfPath mover = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Bender");
				gob.AddComponent<TriggerBase>();
				mover = gob.AddComponent<BhvrTransfPath>();
				mover.m_pathName = "Bend";
				mover.m_duration = 2f;
				mover.m_orientToDirection = mover.m_doRotationCorrection = true;
			});
			level.Run(2);
			mover.GetComponent<TriggerBase>().Fire(new TriggerElement("aniMovePath"));
			List<Vector3> forwards = new List<Vector3>();
			for (int i = 0; i < 150; i++) {
				Host.Step();
				forwards.Add(mover.transform.forward);
			}
			int end = forwards.FindIndex(f => Vector3.Angle(f, Vector3.back) < 0.01f);
			// The first step facing straight back comes after step 100, and the step before it is
			// already within 1 degree, so the turn is spread over the end rather than made at
			// once.
			Assert.True(end > 100);
			Assert.True(Vector3.Angle(forwards[end - 1], Vector3.back) < 1f);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void PathStraightGoesNodeByNodeItsStopSendsItBackAndTransfStopHaltsANamedTween()
	{
		using (LevelRun level = new LevelRun()) {
			Path("Straight");
			BhvrTransfPathStraightStop stop = null;
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Shuttle");
				stop = gob.AddComponent<BhvrTransfPathStraightStop>();
				stop.m_targetID = "aniMovePathStraight";
				// Only the stop component was added, yet GetComponent is expected to find the
				// straight mover on the same object.
				BhvrTransfPathStraight straight = gob.GetComponent<BhvrTransfPathStraight>();
				straight.m_pathName = "Straight";
				straight.m_speed = 4f;
				straight.m_triggerOnComplete.triggers = new TriggerElement[] { new TriggerElement("arrived") };
			});
			BhvrTransfMoveTo mover = Mover(iTween.LoopType.none);
			mover.gameObject.AddComponent<BhvrTransfStop>().m_targetID = "aniMoveTo";
			level.Run(2);
			TriggerBase tb = stop.GetComponent<TriggerBase>();
			List<string> arrived = ConveyorTests.Listen(tb, "arrived");
			Assert.Equal(A, stop.transform.position);
			tb.Fire(new TriggerElement("aniMovePathStraight"));
			List<Vector3> track = CrossroadTests.Track(stop.transform, 70);
			// At speed 4 it passes A, B and C and ends back at A, firing arrived once; every
			// sample lies on x 4 or z -3, so no sample falls off those two lines.
			Assert.Equal("ABCA", Visits(track, A, B, C));
			Assert.True(track.TrueForAll(p => p.x == 4f || p.z == -3f));
			Assert.Equal(A, stop.transform.position);
			Assert.Equal(new[] { "arrived" }, arrived);

			tb.Fire(new TriggerElement("aniMovePathStraight"));
			level.Run(10);
			// aniMovePathStraightStop, fired ten steps into the second run, leaves the shuttle
			// back at A.
			tb.Fire(new TriggerElement("aniMovePathStraightStop"));
			level.Run(30);
			Assert.Equal(A, stop.transform.position);

			mover.GetComponent<TriggerBase>().Fire(new TriggerElement("aniMoveTo"));
			level.Run(10);
			mover.GetComponent<TriggerBase>().Fire(new TriggerElement("aniStop"));
			Vector3 halted = mover.transform.position;
			level.Run(30);
			Assert.Equal(halted, mover.transform.position);
			// BhvrTransfStop halts the tween named aniMoveTo where it is; an x between 2 and 4
			// shows it stopped on the A to B leg.
			Assert.True(halted.x > 2f && halted.x < 4f);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void MoveCircleGoesRoundItsCentreAndVelocitiesAreSetOnTheirIds()
	{
		using (LevelRun level = new LevelRun()) {
			BhvrTransfMoveCircle circler = Add<BhvrTransfMoveCircle>("Circler", A);
			circler.m_radius = 1f;
			circler.m_duration = 1f;
			circler.m_timesToLoop = 2;
			BhvrSetVelocity pusher = null;
			BhvrTransfMoveOneDirection drifter = null;
			Host.Build(() => {
				pusher = ExampleLevel.Make("Pusher", null, B).AddComponent<BhvrSetVelocity>();
				pusher.rigidbody.useGravity = false;
				pusher.m_velocity = new Vector3(0f, 0f, -1f);
				GameObject gob = ExampleLevel.Make("Drifter", null, C);
				gob.AddComponent<Rigidbody>().useGravity = false;
				drifter = gob.AddComponent<BhvrTransfMoveOneDirection>();
			});
			level.Run(2);
			circler.GetComponent<TriggerBase>().Fire(new TriggerElement("moveCircle"));
			pusher.GetComponent<TriggerBase>().Fire(new TriggerElement("setVelocity"));
			drifter.GetComponent<TriggerBase>().Fire(new TriggerElement("moveOneDirection"));
			List<Vector3> track = CrossroadTests.Track(circler.transform, 150);
			// Every sample lies 1 from A + (0,0,1), so the circle runs through A, and its far
			// point A + (0,0,2) comes up once per loop, twice for m_timesToLoop 2.
			Assert.True(track.TrueForAll(p => Mathf.Abs(Vector3.Distance(p, A + Vector3.forward) - 1f) < 1e-3f));
			Assert.Equal(2, track.FindAll(p => Vector3.Distance(p, A + 2f * Vector3.forward) < 0.05f).Count);
			Assert.Equal(A, circler.transform.position);
			// Over the tracked steps the pusher moves 2.5 along -z at its set speed of 1, and the
			// drifter 2.5 along +x.
			Assert.Equal(B.z - 2.5f, pusher.transform.position.z, 1);
			Assert.Equal(C.x + 2.5f, drifter.transform.position.x, 1);

			pusher.m_velocity = Vector3.zero;
			// Firing setVelocity again with a zero vector stops the pusher in place.
			pusher.GetComponent<TriggerBase>().Fire(new TriggerElement("setVelocity"));
			Vector3 stopped = pusher.transform.position;
			level.Run(30);
			Assert.Equal(stopped, pusher.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}
}
