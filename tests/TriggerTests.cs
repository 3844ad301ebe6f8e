/*
 * Plays scripted scenes that exercise the trigger components. Built areas and moving bodies drive
 * TriggerAreaEnter and related triggers, and each test records which element ids a TriggerBase
 * fires, through callbacks added with AddFireCallBack. The helpers build trigger boxes,
 * gravity-free moving bodies on a chosen layer, element arrays and TriggerData values. The tests
 * then step frames with Host.Step or LevelRun.Run and compare the recorded ids, counts or times.
 * Every test ends by checking that Host.Exceptions stayed empty, so a throw inside any trigger or
 * callback fails the test even when the fires look right.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TriggerTests
{
	/// <summary>
	/// These are layer numbers; as a layer mask, CHARACTER is 1 &lt;&lt; 9 = 512, which is how the
	/// masks in the area test pick out the crate.
	/// </summary>
	const int CHARACTER = 9, WORLD = 8;

	// A trigger box (the area) at the position; the caller adds the trigger component.
	static GameObject Area(string name, Vector3 position, Vector3 size)
	{
		GameObject area = ExampleLevel.Make(name, null, position);
		// As a trigger the box lets bodies pass through instead of colliding; its size spans
		// around the object's position, e.g. Vector3.one at x 2 covers x 1.5 to 2.5.
		BoxCollider box = area.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = size;
		return area;
	}

	// A body on the layer, moving at the velocity (no gravity).
	static Rigidbody Mover(string name, int layer, Vector3 position, Vector3 velocity)
	{
		GameObject gob = ExampleLevel.Make(name, null, position);
		gob.layer = layer;
		// The half-unit box puts a mover's faces 0.25 from its centre, which sets when it first
		// touches an area.
		gob.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
		Rigidbody body = gob.AddComponent<Rigidbody>();
		// With gravity off the body keeps its set velocity and height until a test changes them.
		body.useGravity = false;
		body.velocity = velocity;
		return body;
	}

	static TriggerElement[] Elements(params string[] ids)
	{
		TriggerElement[] elements = new TriggerElement[ids.Length];
		for (int i = 0; i < ids.Length; ++i) {
			elements[i] = new TriggerElement(ids[i]);
		}
		return elements;
	}

	// Records each id fired on the trigger base.
	static List<string> Listen(TriggerBase trigger, params string[] ids)
	{
		List<string> fired = new List<string>();
		foreach (string id in ids) {
			string name = id;
			// name is a fresh copy on each pass, so each callback adds its own id.
			trigger.AddFireCallBack(name, delegate() { fired.Add(name); });
		}
		return fired;
	}

	static TriggerData Data(FireMode type, LoopMode loop, params string[] ids)
	{
		TriggerData data = new TriggerData();
		data.id = "";
		data.type = type;
		data.loop = loop;
		data.triggers = Elements(ids);
		return data;
	}

	[Fact]
	public void AnAreaEnteredFiresItsElementsInTurnAfterTheirDelays()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerAreaEnter enter = null;
			Host.Build(() => {
				// The area spans x 1.5 to 2.5; the crate starts at x 0 moving at +2 per second, so
				// its leading face at 0.25 has 1.25 units to go before it touches.
				enter = Area("Plate", new Vector3(2f, 2f, -3f), Vector3.one).AddComponent<TriggerAreaEnter>();
				enter.m_triggerData.triggers = Elements("a", "b");
				enter.m_triggerData.triggers[0].delay = 0.5f;
				enter.m_triggerData.triggers[1].delay = 1f;
			});
			List<float> times = new List<float>();
			TriggerBase trigger = enter.GetComponent<TriggerBase>();
			trigger.AddFireCallBack("a", delegate() { times.Add(Time.time); });
			trigger.AddFireCallBack("b", delegate() { times.Add(Time.time); });
			Rigidbody crate = Mover("Crate", CHARACTER, new Vector3(0f, 2f, -3f), new Vector3(2f, 0f, 0f));
			// Steps until the data reports itself running for the crate, capped at 120 steps, so
			// entered is the time the area picked the crate up.
			for (int i = 0; i < 120 && !enter.m_triggerData.IsRunning(crate.gameObject); ++i) {
				Host.Step();
			}
			float entered = Time.time;
			level.Run(120);
			Assert.Equal(2, times.Count);
			// Delays add up in sequence: a comes 0.5 after entry, and b comes a further 1 later,
			// at 0.5 + 1 = 1.5; both are compared to one decimal place.
			Assert.Equal(entered + 0.5f, times[0], 1);
			Assert.Equal(entered + 1.5f, times[1], 1);
			Assert.False(enter.m_triggerData.IsRunning(crate.gameObject));

			// Firing a lone element calls its callback at once, with no delay, even after the data
			// has finished.
			trigger.Fire(new TriggerElement("b"));
			Assert.Equal(3, times.Count);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void FireModesRunOneAllOrNoneAndLoopModesReplayOrDisable()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerBase trigger = new GameObject("Trigger").AddComponent<TriggerBase>();
			List<string> fired = Listen(trigger, "a", "b", "c");
			TriggerData one = Data(FireMode.OnePerFire, LoopMode.Replayable, "a", "b");
			for (int i = 0; i < 3; ++i) {
				// OnePerFire runs one element per Fire, and Replayable wraps back to the first
				// after the last, giving a, b, a over three fires.
				trigger.Fire(one);
				level.Run(1);
			}
			Assert.Equal(new[] { "a", "b", "a" }, fired);

			fired.Clear();
			TriggerData once = Data(FireMode.OnePerFire, LoopMode.DisableWhenDone, "a", "b");
			for (int i = 0; i < 3; ++i) {
				// With DisableWhenDone the data sets its own type to Disabled after its last
				// element, so the third fire adds nothing.
				trigger.Fire(once);
				level.Run(1);
			}
			Assert.Equal(new[] { "a", "b" }, fired);
			Assert.Equal(FireMode.Disabled, once.type);

			fired.Clear();
			TriggerData all = Data(FireMode.AllAtOnce, LoopMode.Replayable, "a", "b", "c");
			all.triggers[2].delay = 1f;
			trigger.Fire(all);
			// AllAtOnce fires the undelayed elements inside the Fire call itself, before any frame
			// runs; c waits its 1 s.
			Assert.Equal(new[] { "a", "b" }, fired);
			// A second fire while c is pending does not repeat a and b: the count stays at two,
			// and c comes only once.
			trigger.Fire(all);
			level.Run(30);
			Assert.True(all.IsRunning(trigger.gameObject));
			Assert.Equal(2, fired.Count);
			level.Run(40);
			Assert.Equal(new[] { "a", "b", "c" }, fired);
			Assert.False(all.IsRunning(trigger.gameObject));

			fired.Clear();
			// Neither disabled data nor data with no elements fires anything or throws.
			trigger.Fire(Data(FireMode.Disabled, LoopMode.Replayable, "a"));
			trigger.Fire(Data(FireMode.AllSequentially, LoopMode.Replayable));
			level.Run(2);
			Assert.Empty(fired);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AutoLoopRepeatsUntilStopAllAndALevelRestoreDropsPendingFiresAndResetsTheData()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerBase trigger = new GameObject("Trigger").AddComponent<TriggerBase>();
			List<string> fired = Listen(trigger, "a", "b");
			TriggerData loop = Data(FireMode.AllSequentially, LoopMode.AutoLoop, "a");
			loop.triggers[0].delay = 0.5f;
			// AutoLoop restarts the sequence after each run, so the one 0.5 s element fires four
			// times in 125 steps; after StopAll, none come in 60 more.
			trigger.Fire(loop);
			level.Run(125);
			Assert.Equal(4, fired.Count);
			trigger.StopAll();
			level.Run(60);
			Assert.Equal(4, fired.Count);

			fired.Clear();
			TriggerData data = Data(FireMode.OnePerFire, LoopMode.Replayable, "a", "b");
			data.triggers[1].delay = 1f;
			// Registering the data with the TriggerBase is what lets the level restore below reach
			// it.
			trigger.RegisterTriggerData(data);
			trigger.Fire(data);
			level.Run(1);
			// The second fire starts b, which then sits in its 1 s delay.
			trigger.Fire(data);
			level.Run(30);
			// Constructing the message is all that sends it here; it arrives 30 steps into b's
			// delay, and b never fires afterwards.
			new MessageLevelRestore();
			level.Run(60);
			Assert.Equal(new[] { "a" }, fired);
			// The restore set Index back to 0 and stopped the run, so the next fire starts over at
			// a, at once since a has no delay.
			Assert.Equal(0, data.Index);
			Assert.False(data.IsRunning(trigger.gameObject));
			trigger.Fire(data);
			Assert.Equal(new[] { "a", "a" }, fired);
			Assert.Empty(Host.Exceptions);
		}
	}

	// Lanes at height 2, clear of the level's checkpoint and exit areas.
	static T Lane<T>(string name, float x) where T : MonoBehaviour
	{
		// Each lane covers z -4.5 to -1 and one unit of x, so movers at z -3.5, -2 and -2.5 all
		// pass through it; lanes sit at x 0, 2, 4 and 6.
		return Area(name, new Vector3(x, 2f, -2.75f), new Vector3(1f, 1f, 3.5f)).AddComponent<T>();
	}

	[Fact]
	public void AreasFireForObjectsOnTheirMaskEnteringLeavingCountedOrColliding()
	{
		using (LevelRun level = new LevelRun()) {
			Dictionary<string, int> fired = new Dictionary<string, int>();
			Host.Build(() => {
				Lane<TriggerAreaEnter>("Enter", 0f).m_triggerData.triggers = Elements("enter");
				TriggerAreaEnterSpecificObject specific = Lane<TriggerAreaEnterSpecificObject>("Specific", 2f);
				specific.m_triggerData.triggers = Elements("specific");
				Lane<TriggerAreaExit>("Leave", 4f).m_triggerData.triggers = Elements("leave");
				TriggerAreaObjectCount count = Lane<TriggerAreaObjectCount>("Count", 6f);
				count.m_triggerData.triggers = Elements("count");
				// Mask 1 | 512 covers layer 0 (the box) and layer 9 (the crate) but not layer 8
				// (the stray), so two of the three movers match, the number m_count is set to.
				count.m_count = 2;
				count.m_mask = 1 | 512;
				// The wall is solid, not a trigger, so movers hit it at x 8; the collision mask
				// 512 matches only the crate.
				GameObject wall = ExampleLevel.Make("Wall", null, new Vector3(8f, 2f, -2.75f));
				wall.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 3.5f);
				TriggerCollision collision = wall.AddComponent<TriggerCollision>();
				collision.m_triggerData.triggers = Elements("collision");
				collision.m_mask = 512;
				// The box starts a unit behind the other two, at x -4, so it reaches each lane
				// last; it is also the one object the specific area waits for.
				Rigidbody box = Mover("Box", 0, new Vector3(-4f, 2f, -3.5f), new Vector3(4f, 0f, 0f));
				specific.m_specificEnteringObject = box.gameObject;
				Mover("Crate", CHARACTER, new Vector3(-3f, 2f, -2f), new Vector3(4f, 0f, 0f));
				Mover("Stray", WORLD, new Vector3(-3f, 2f, -2.5f), new Vector3(4f, 0f, 0f));
			});
			foreach (string name in new[] { "Enter", "Specific", "Leave", "Count", "Wall" }) {
				// Each object's element id is its name in lower case, except the wall, whose
				// elements use collision.
				string id = name == "Wall" ? "collision" : name.ToLower();
				fired[id] = 0;
				GameObject.Find(name).GetComponent<TriggerBase>().AddFireCallBack(id, delegate() { ++fired[id]; });
			}
			level.Run(45);
			// After 45 steps a mover has entered the first lane but the box has not reached the
			// specific one; enter stays at one even after all three have crossed.
			Assert.Equal(1, fired["enter"]);
			Assert.Equal(0, fired["specific"]);
			level.Run(180);
			Assert.Equal(1, fired["enter"]);
			Assert.Equal(1, fired["specific"]);
			Assert.Equal(1, fired["leave"]);
			Assert.Equal(1, fired["count"]);
			Assert.Equal(1, fired["collision"]);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ADirectionalAreaFiresWhenCrossedFaceToFaceNotWhenLeftOnTheSideEntered()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerAreaDirectional directional = null;
			Rigidbody crate = null, box = null;
			Host.Build(() => {
				// The area is a thin slab across z, from -2.25 to -1.75, spanning x -3 to -1.
				directional = Area("Line", new Vector3(-2f, 1f, -2f), new Vector3(2f, 4f, 0.5f)).AddComponent<TriggerAreaDirectional>();
				directional.m_triggerData.triggers = Elements("crossed");
				crate = Mover("Crate", CHARACTER, new Vector3(-2f, 2f, -3.5f), new Vector3(0f, 0f, 2f));
				box = Mover("Box", 0, new Vector3(-2.5f, 2f, -3.5f), new Vector3(0f, 0f, 2f));
			});
			int crossed = 0;
			directional.GetComponent<TriggerBase>().AddFireCallBack("crossed", delegate() { ++crossed; });
			level.Run(45);
			// Reversing the crate after 45 steps makes it leave through the face it came in by,
			// which must not fire.
			crate.velocity = new Vector3(0f, 0f, -2f);
			level.Run(60);
			Assert.Equal(0, crossed);
			crate.velocity = new Vector3(0f, 0f, 2f);
			level.Run(120);
			Assert.Equal(1, crossed);
			// The box, on layer 0, crosses the slab fully, yet the count stays at one.
			Assert.True(box.position.z > 0f);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnAreaSteppedOnFiresOnThenOffOrCompleteAfterItsWaitThenCoolsDown()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerAreaEnterAndWait wait = null;
			Rigidbody crate = null;
			Host.Build(() => {
				wait = Area("Step", new Vector3(-2f, 2f, -3f), Vector3.one).AddComponent<TriggerAreaEnterAndWait>();
				wait.m_triggerDataOnStepOn.triggers = Elements("on");
				wait.m_triggerDataOnStepOff.triggers = Elements("off");
				wait.m_triggerDataOnComplete.triggers = Elements("complete");
				wait.m_stepOnDurationToActivate = 1f;
				wait.m_cooldown = 1f;
				crate = Mover("Crate", CHARACTER, new Vector3(-4f, 2f, -3f), Vector3.zero);
				// The box, on layer 0, sits in the area from the start, and nothing fires for it.
				Mover("Box", 0, new Vector3(-2f, 2f, -3f), Vector3.zero);
			});
			List<string> fired = Listen(wait.GetComponent<TriggerBase>(), "on", "off", "complete");
			level.Run(70);
			Assert.Empty(fired);
			Vector3 on = new Vector3(-2f, 2f, -3f), off = new Vector3(-4f, 2f, -3f);
			// Setting the transform moves the crate in or out at once, so entry and exit happen on
			// chosen steps.
			crate.transform.position = on;
			level.Run(30);
			crate.transform.position = off;
			level.Run(60);
			// Leaving after 30 steps, before the 1 s wait is up, fires off rather than complete.
			Assert.Equal(new[] { "on", "off" }, fired);
			crate.transform.position = on;
			level.Run(70);
			// Staying 70 steps outlasts the wait, so on is followed by complete.
			Assert.Equal(new[] { "on", "off", "on", "complete" }, fired);
			crate.transform.position = off;
			level.Run(10);
			crate.transform.position = on;
			// Stepping off and on again within the 1 s cooldown after complete fires nothing.
			level.Run(10);
			Assert.Equal(4, fired.Count);
			crate.transform.position = off;
			level.Run(70);
			crate.transform.position = on;
			level.Run(2);
			// Once the cooldown has passed, stepping on fires again.
			Assert.Equal(5, fired.Count);
			// stepped back on while decaying, it goes on from there; a death during the cooldown ends it all the same
			level.Run(30);
			crate.transform.position = off;
			level.Run(10);
			crate.transform.position = on;
			level.Run(50);
			Assert.Equal("complete", fired[7]);
			// The death message comes during the cooldown after the complete at index 7; stepping
			// off and on afterwards still yields a fresh on and complete.
			new MessageCharacterDies(level.Character);
			crate.transform.position = off;
			level.Run(70);
			crate.transform.position = on;
			level.Run(70);
			Assert.Equal(new[] { "on", "complete" }, fired.GetRange(8, fired.Count - 8));
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnObjectStoppingAtTheCentreOfAnArriveAreaIsSnappedToItAndFires()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerAreaArriveExactly arrive = null;
			TriggerAreaArriveExactlySpecificObj specific = null;
			Rigidbody crate = null, box = null, passing = null;
			Host.Build(() => {
				arrive = Area("Arrive", new Vector3(-2f, 2f, -3f), Vector3.one).AddComponent<TriggerAreaArriveExactly>();
				arrive.m_triggerData.triggers = Elements("arrived");
				// The test expects no fire 20 steps after the crate stops, and a fire by 40.
				arrive.m_confirmationDuration = 0.5f;
				specific = Area("Specific", new Vector3(-2f, 2f, 3f), Vector3.one).AddComponent<TriggerAreaArriveExactlySpecificObj>();
				specific.m_triggerData.triggers = Elements("specific");
				crate = Mover("Crate", WORLD, new Vector3(-3f, 2f, -3f), new Vector3(0.5f, 0f, 0f));
				box = Mover("Box", 0, new Vector3(-3f, 2f, 3f), Vector3.zero);
				// Passing crosses the specific area at 2 per second without stopping and is not
				// the object that area waits for, so specificFired stays empty.
				passing = Mover("Passing", WORLD, new Vector3(-4f, 2f, 3f), new Vector3(2f, 0f, 0f));
				specific.m_specificArrivingObject = box.gameObject;
			});
			List<string> fired = Listen(arrive.GetComponent<TriggerBase>(), "arrived");
			List<string> specificFired = Listen(specific.GetComponent<TriggerBase>(), "specific");
			// Stops the crate within 0.004 of the centre x -2 but not on it, so the exact position
			// asserted later shows it was snapped there.
			while (crate.position.x < -2.004f) {
				Host.Step();
			}
			crate.velocity = Vector3.zero;
			Assert.NotEqual(-2f, crate.position.x);
			level.Run(20);
			Assert.Empty(fired);
			level.Run(20);
			Assert.Equal(new[] { "arrived" }, fired);
			Assert.Equal(new Vector3(-2f, 2f, -3f), crate.transform.position);
			Assert.True(passing.position.x > -1f);
			Assert.Empty(specificFired);
			crate.transform.position = new Vector3(-2f, 2f, -6f);
			// A layer-0 body placed still at the centre does not fire the area.
			Mover("Stray", 0, new Vector3(-2f, 2f, -3f), Vector3.zero);
			level.Run(40);
			Assert.Single(fired);
			// one that passes the centre slowly is not held there
			Mover("Slow", WORLD, new Vector3(-3f, 2f, -3f), new Vector3(0.5f, 0f, 0f));
			level.Run(150);
			Assert.Single(fired);

			// The box stops near the specific area's centre in the same way and fires within five
			// steps, snapped to the exact centre.
			box.velocity = new Vector3(0.5f, 0f, 0f);
			while (box.position.x < -2.004f) {
				Host.Step();
			}
			box.velocity = Vector3.zero;
			level.Run(5);
			Assert.Equal(new[] { "specific" }, specificFired);
			Assert.Equal(new Vector3(-2f, 2f, 3f), box.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheCharacterLookingAtAFocusAreaFiresIt()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerFocus focus = null;
			Host.Build(() => {
				// The area stands ahead along z at ground height; with OnePerFire, each fire takes
				// the next element.
				focus = Area("Sign", new Vector3(0f, 0f, 2.5f), new Vector3(1f, 2f, 2f)).AddComponent<TriggerFocus>();
				focus.m_triggerData.triggers = Elements("seen", "seenAgain");
				focus.m_triggerData.type = FireMode.OnePerFire;
			});
			List<string> fired = Listen(focus.GetComponent<TriggerBase>(), "seen", "seenAgain");
			level.StartLevel();
			// With a box placed in the area and no key held, nothing fires in 10 steps.
			Mover("Box", 0, new Vector3(0f, 0f, 2f), Vector3.zero);
			level.Run(10);
			Assert.Empty(fired);
			// Holding the up arrow for 45 steps fires once, with the first element.
			level.Run(45, KeyCode.UpArrow);
			Assert.Equal(new[] { "seen" }, fired);
			// a level restore resets its data, as it does the other triggers' (registered on the TriggerBase)
			new MessageLevelRestore();
			level.Run(60, KeyCode.UpArrow);
			// The next fire is seen, not seenAgain, so the restore sent the data back to its first
			// element.
			Assert.Equal("seen", fired[1]);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheCharacterBurningInAHurtAreaFiresIt()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerHurtInArea hurt = null;
			Host.Build(() => {
				// The area spans x 5 to 9.
				hurt = Area("Hurt", new Vector3(7f, 0f, 0f), new Vector3(4f, 2f, 4f)).AddComponent<TriggerHurtInArea>();
				hurt.m_triggerData.triggers = Elements("hurt");
			});
			List<string> fired = Listen(hurt.GetComponent<TriggerBase>(), "hurt");
			level.StartLevel();
			Host.SetKeys(KeyCode.RightArrow);
			// Walks right until x 5.5, inside the area; being there alone fires nothing.
			while (level.Character.transform.position.x < 5.5f) {
				Host.Step();
			}
			Assert.Empty(fired);
			level.WalkRightUntilHurtByLight();
			// The fire is recorded within one step of the character being hurt by light.
			Host.Step();
			Assert.Equal(new[] { "hurt" }, fired);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AnObjectEnabledOrAnAnimationEventFires()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject sign = null;
			Host.Build(() => {
				sign = ExampleLevel.Make("Sign");
				// The object starts inactive, so the OnEnable trigger can fire only when the test
				// activates it.
				sign.SetActive(false);
				sign.AddComponent<TriggerOnEnable>().m_triggerData.triggers = Elements("enabled");
				sign.AddComponent<TriggerFromAnim>();
			});
			List<string> fired = Listen(sign.GetComponent<TriggerBase>(), "enabled", "anim");
			level.Run(2);
			Assert.Empty(fired);
			sign.SetActive(true);
			level.Run(2);
			Assert.Equal(new[] { "enabled" }, fired);
			// SendMessage calls FireFromAnim with id anim and returns after it has run, so the
			// fire is already recorded; RequireReceiver makes Unity log an error if no component
			// takes the message.
			sign.SendMessage("FireFromAnim", "anim", SendMessageOptions.RequireReceiver);
			Assert.Equal(new[] { "enabled", "anim" }, fired);
			Assert.Empty(Host.Exceptions);
		}
	}
}
