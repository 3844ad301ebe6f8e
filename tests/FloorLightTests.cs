/*
 * Covers floor light panels and the multi light toggle. Panels are built with a renderer whose
 * material alpha shows the light, and two half-second fade curves. The tests check the automatic
 * on and off cycle, the "light_on", "light_off" and "light_start" trigger ids, and the on and off
 * events. The toggle tests step three lamps through string patterns and check that a restore
 * returns the first pattern.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FloorLightTests
{
	/// <summary>
	/// Two keys, from "from" at time 0 to "to" at time 0.5, so each fade is over after half a unit
	/// of curve time.
	/// </summary>
	static AnimationCurve Curve(float from, float to)
	{
		AnimationCurve curve = new AnimationCurve();
		curve.keys = new Keyframe[] { new Keyframe { time = 0f, value = from }, new Keyframe { time = 0.5f, value = to } };
		return curve;
	}

	static FloorLightPanel Panel(bool autoChange)
	{
		FloorLightPanel panel = null;
		Host.Build(() => {
			GameObject gob = ExampleLevel.Make("Floor Light", null, new Vector3(2f, 0f, -3f));
			gob.AddComponent<TriggerBase>();
			panel = gob.AddComponent<FloorLightPanel>();
			panel.m_autoChange = autoChange;
			// The test reads the light's state from this renderer's material alpha: 1 when on, 0
			// when off.
			panel.m_panelRenderer = gob.AddComponent<MeshRenderer>();
			panel.m_curveIntro = Curve(0f, 1f);
			panel.m_curveOutro = Curve(1f, 0f);
		});
		return panel;
	}

	[Fact]
	public void ThePanelCyclesOnAndOffByItsTimingsAndAnswersItsIds()
	{
		using (LevelRun level = new LevelRun()) {
			FloorLightPanel panel = Panel(true);
			TriggerBase tb = panel.GetComponent<TriggerBase>();
			List<string> events = ConveyorTests.Listen(tb, "on_light_on", "on_light_off");
			// Each Run steps one frame more than asked, with the keys released. So the panel is on
			// after 41 frames, off 171 frames later and on again 141 after that.
			level.Run(40);
			Assert.True(panel.IsOn());
			Assert.Equal(1f, panel.m_panelRenderer.material.color.a);
			level.Run(170);
			Assert.False(panel.IsOn());
			Assert.Equal(0f, panel.m_panelRenderer.material.color.a);
			level.Run(140);
			Assert.True(panel.IsOn());
			// Turning on at the start raised no "on_light_on": the list begins with the off.
			Assert.Equal(new[] { "on_light_off", "on_light_on" }, events);

			// The trigger ids stop the cycle for at least 301 frames: light_off keeps the panel
			// off and light_on keeps it on, each firing its event once.
			tb.Fire(new TriggerElement("light_off"));
			level.Run(300);
			Assert.False(panel.IsOn());
			tb.Fire(new TriggerElement("light_on"));
			level.Run(300);
			Assert.True(panel.IsOn());
			Assert.Equal(new[] { "on_light_off", "on_light_on", "on_light_off", "on_light_on" }, events);
			// "light_start" turns the panel off at once, within the Fire call, and the cycle
			// starts over, on again 41 frames later.
			tb.Fire(new TriggerElement("light_start"));
			Assert.False(panel.IsOn());
			level.Run(40);
			Assert.True(panel.IsOn());
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ALightTurnedOnBeforeTheEventDelayFiresItsEventsOnceTheDelayIsOver()
	{
		using (LevelRun level = new LevelRun()) {
			FloorLightPanel panel = Panel(false);
			TriggerBase tb = panel.GetComponent<TriggerBase>();
			List<string> events = ConveyorTests.Listen(tb, "on_light_on", "on_light_off");
			// The light is turned on only 11 frames in. 61 frames later it is on, but no
			// "on_light_on" is recorded.
			level.Run(10);
			tb.Fire(new TriggerElement("light_on"));
			level.Run(60);
			Assert.True(panel.IsOn());
			Assert.Empty(events);
			level.Run(90);
			tb.Fire(new TriggerElement("light_off"));
			level.Run(60);
			Assert.False(panel.IsOn());
			// Turning off after 152 more frames records "on_light_off" alone.
			Assert.Equal(new[] { "on_light_off" }, events);
		}
	}

	[Fact]
	public void TheMultiLightToggleStepsItsLightsThroughItsPatternsAndRestoreTakesTheFirst()
	{
		using (LevelRun level = new LevelRun()) {
			MultiLightToggle toggle = null;
			Light[] lights = new Light[3];
			Host.Build(() => {
				GameObject gob = ExampleLevel.Make("Multi Light");
				toggle = gob.AddComponent<MultiLightToggle>();
				toggle.m_lightObjects = new GameObject[3];
				for (int i = 0; i < 3; i++) {
					toggle.m_lightObjects[i] = ExampleLevel.Make("Lamp", gob.transform);
					lights[i] = ExampleLevel.Make("Bulb", toggle.m_lightObjects[i].transform).AddComponent<Light>();
					lights[i].enabled = i == 0;
				}
				// One character per lamp, '1' for on. The lights start at "100", the first
				// pattern.
				toggle.m_lightPatterns = new string[] { "100", "010", "011" };
			});
			level.Run(2);
			TriggerBase tb = toggle.GetComponent<TriggerBase>();
			// Reads the lamps' enabled flags into the same form, as "010".
			System.Func<string> pattern = () => string.Concat(System.Array.ConvertAll(lights, l => l.enabled ? "1" : "0"));
			tb.Fire(new TriggerElement("multi_light_toggle"));
			Assert.Equal("010", pattern());
			tb.Fire(new TriggerElement("multi_light_toggle"));
			Assert.Equal("011", pattern());
			tb.Fire(new TriggerElement("multi_light_toggle"));
			Assert.Equal("100", pattern());
			// Switching a lamp on by hand doesn't affect the steps: the next toggle still sets
			// every lamp from the next pattern, "010".
			lights[2].enabled = true;
			tb.Fire(new TriggerElement("multi_light_toggle"));
			Assert.Equal("010", pattern());
			// The restore takes effect within the constructor, with no frame stepped.
			new MessageLevelRestore();
			Assert.Equal("100", pattern());
		}
	}
}
