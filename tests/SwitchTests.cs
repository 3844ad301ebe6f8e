/*
 * Tests of switches and senders, built from the Lamp and Switch helpers below and driven by
 * walking the character and pressing keys. They check the character's animation state, the
 * handle's animated transform, the cooldown bar's x scale, the lamps' lights and the trigger ids
 * recorded by Fired. The switch kinds covered are one press, two state, hold, one use, multi
 * access with sisters, and locked, plus a level restore. The last test drives BhvrSender directly
 * to cover its fire and loop modes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SwitchTests
{
	// A lamp whose TriggerReceiver toggles its light.
	static TriggerReceiver Lamp(string name, Vector3 position)
	{
		GameObject lamp = ExampleLevel.Make(name, null, position);
		lamp.AddComponent<Light>();
		lamp.AddComponent<BhvrLightToggle>();
		TriggerReceiver receiver = lamp.AddComponent<TriggerReceiver>();
		receiver.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("light_toggle") };
		return receiver;
	}

	// A switch as a scene holds it: the main part on the root, with its sender to the receivers and a cooldown bar;
	// the input with its focus area, solid body and audio on a child; the animated handle below it.
	static SwitchMainBase Switch(Type main, Type input, Type anim, Type audio, Vector3 position, params TriggerReceiver[] receivers)
	{
		GameObject root = ExampleLevel.Make("Switch", null, position);
		SwitchMainBase switchMain = (SwitchMainBase)root.AddComponent(main);
		// Each lamp receiver is wrapped in a ReceiverElement for the BhvrSender found on the
		// switch root.
		root.GetComponent<BhvrSender>().receiverData.receivers = Array.ConvertAll(receivers, r => new ReceiverElement { value = r });
		switchMain.m_cooldownBar = ExampleLevel.Make("Cooldown Bar", root.transform).AddComponent<SwitchCooldownBar>();
		GameObject inputGob = ExampleLevel.Make("Input", root.transform);
		Interactables.Getter(inputGob, new Vector3(3f, 2f, 3f), Vector3.one, Vector3.back);
		SwitchInputBase switchInput = (SwitchInputBase)inputGob.AddComponent(input);
		SwitchAudio switchAudio = (SwitchAudio)inputGob.AddComponent(audio);
		// Two audio sets: set 0 succeeds with switchOn0 and set 1 with switchOn1, which lets the
		// two-state lever test tell its sides apart. Both fail with switchFail.
		switchAudio.m_audioSets = new SwitchAudio.Set[2];
		for (int i = 0; i < 2; i++) {
			switchAudio.m_audioSets[i] = new SwitchAudio.Set();
			switchAudio.m_audioSets[i].success = new SwitchAudio.BhvrIdWithDelay[] { new SwitchAudio.BhvrIdWithDelay { id = "switchOn" + i } };
			switchAudio.m_audioSets[i].failure = new SwitchAudio.BhvrIdWithDelay[] { new SwitchAudio.BhvrIdWithDelay { id = "switchFail" } };
		}
		switchInput.m_switchAudio = switchAudio;
		GameObject handle = ExampleLevel.Make("Handle", inputGob.transform);
		handle.AddComponent<MeshRenderer>();
		handle.AddComponent<ComponentAnimatingTexture>();
		switchInput.m_switchAnimation = (SwitchAnimBase)handle.AddComponent(anim);
		return switchMain;
	}

	// Records the ids fired on the switch's objects.
	static List<string> Fired(SwitchMainBase switchMain, params string[] ids)
	{
		List<string> fired = new List<string>();
		// GetComponentsInChildren includes the root, so the callbacks cover the main part's
		// triggers and those of the input, audio and handle children alike. An id seen by more
		// than one of them can be recorded more than once.
		foreach (TriggerBase trigger in switchMain.GetComponentsInChildren<TriggerBase>()) {
			foreach (string id in ids) {
				// Each id is copied into a local first, so every callback captures its own id
				// rather than one variable shared by the loop.
				string name = id;
				trigger.AddFireCallBack(id, delegate() { fired.Add(name); });
			}
		}
		return fired;
	}

	[Fact]
	public void PressingAButtonPlaysItsAnimationsAndSoundAndTheSenderTogglesTheLamp()
	{
		using (LevelRun level = new LevelRun()) {
			SwitchMainBase button = null;
			TriggerReceiver lamp = null;
			Host.Build(() => {
				lamp = Lamp("Lamp", new Vector3(-2f, 3f, 3f));
				button = Switch(typeof(SwitchMainOnePress), typeof(SwitchInputOnePress), typeof(SwitchAnimPressIn), typeof(SwitchAudio), new Vector3(0f, 0f, 3f), lamp);
				((SwitchMainOnePress)button).m_cooldown = 2f;
			});
			level.StartLevel();
			List<string> fired = Fired(button, "switchOn0", "sender", "senderLocked");
			CharacterAnimation anim = level.Character.GetComponent<CharacterAnimation>();
			Transform handle = button.GetComponentInChildren<SwitchAnimPressIn>().transform;
			SwitchCooldownBar bar = button.m_cooldownBar;
			// The press-in handle is expected to start 0.15 back in z and return to 0 once the
			// press has played.
			Assert.Equal(-0.15f, handle.localPosition.z, 3);
			level.Run(40, KeyCode.UpArrow);
			level.Run(30, KeyCode.Space);
			// Walking up then pressing is expected to place the character at (0, 0, 2), facing the
			// switch at z 3.
			Assert.Equal(new Vector3(0f, 0f, 2f), level.Character.transform.position);
			Assert.Equal(CharacterAnimation.State.SwitchBtn, anim.CurrState);
			Assert.True(anim.m_anim.IsPlaying("switch press button"));
			// Only the success sound has fired at this point, and the lamp is still lit because a
			// newly added Light is enabled.
			Assert.Equal(new string[] { "switchOn0" }, fired);
			Assert.True(lamp.light.enabled);
			level.Run(40);
			Assert.Equal(0f, handle.localPosition.z, 3);
			// Forty frames later "sender" has been recorded twice and the lamp has toggled off.
			// The character is expected back to idle and free to move.
			Assert.Equal(new string[] { "switchOn0", "sender", "sender" }, fired);
			Assert.False(lamp.light.enabled);
			// The bar starts near 0 and is expected to refill toward 1 over the 2-second cooldown,
			// checked in two steps of 60 frames.
			Assert.InRange(bar.transform.localScale.x, 0f, 0.2f);
			Assert.Equal(CharacterAnimation.State.Idle, anim.CurrState);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			level.Run(60);
			Assert.InRange(bar.transform.localScale.x, 0.4f, 0.8f);
			level.Run(60);
			Assert.Equal(1f, bar.transform.localScale.x, 1);
			Assert.Empty(Host.Exceptions);
		}
	}

	static void StartQuickTurning(LevelRun level)
	{
		level.StartLevel();
		// The example's character keeps CharacterMove's default turn speed (10 degrees a second); a scene's is quicker.
		level.Character.GetComponent<CharacterMove>().m_turnSpeed = 360f;
	}

	[Fact]
	public void ATwoStateLeverSendsSenderOnOneSideAndSender2OnTheOther()
	{
		using (LevelRun level = new LevelRun()) {
			SwitchMainOnePressTwoState lever = null;
			TriggerReceiver lampRight = null, lampLeft = null;
			Host.Build(() => {
				lampRight = Lamp("Lamp Right", new Vector3(2f, 3f, 3f));
				lampLeft = Lamp("Lamp Left", new Vector3(-2f, 3f, 3f));
				lever = (SwitchMainOnePressTwoState)Switch(typeof(SwitchMainOnePressTwoState), typeof(SwitchInputOnePressTwoState), typeof(SwitchAnimLeftRight), typeof(SwitchAudio), new Vector3(0f, 0f, 3f), lampRight);
				// The lever's main part is pointed at its input by hand here.
				lever.m_switchInput = lever.GetComponentInChildren<SwitchInputOnePressTwoState>();
				lever.m_cooldown = 1f;
				lever.m_cooldown2 = 1f;
				// A second sender on the root, with id "sender2", drives only the left lamp.
				BhvrSender sender2 = lever.gameObject.AddComponent<BhvrSender>();
				sender2.m_id = "sender2";
				sender2.receiverData.receivers = new ReceiverElement[] { new ReceiverElement { value = lampLeft } };
			});
			level.StartLevel();
			List<string> fired = Fired(lever, "switchOn0", "switchOn1", "sender", "sender2");
			CharacterAnimation anim = level.Character.GetComponent<CharacterAnimation>();
			Transform handle = lever.GetComponentInChildren<SwitchAnimLeftRight>().transform;
			// The handle starts at 180 degrees and is expected to reach 90 after the left-to-right
			// swing, with the input's state then Right.
			Assert.Equal(180f, handle.localRotation.eulerAngles.y, 0);
			level.Run(40, KeyCode.UpArrow);
			level.Run(30, KeyCode.Space);
			Assert.Equal(CharacterAnimation.State.SwitchLR, anim.CurrState);
			Assert.True(anim.m_anim.IsPlaying("switch left right"));
			level.Run(60);
			Assert.Equal(90f, handle.localRotation.eulerAngles.y, 0);
			Assert.Equal(SwitchLRState.Right, lever.m_switchInput.m_state);
			Assert.Equal(new string[] { "switchOn0", "sender", "sender" }, fired);
			Assert.False(lampRight.light.enabled);
			Assert.True(lampLeft.light.enabled);

			// Sixty frames pass before the second press, longer than the one-second cooldowns.
			level.Run(60);
			level.Run(30, KeyCode.Space);
			Assert.Equal(CharacterAnimation.State.SwitchRL, anim.CurrState);
			level.Run(60);
			Assert.Equal(180f, handle.localRotation.eulerAngles.y, 0);
			// The right-to-left swing fires switchOn1 from audio set 1, one "sender" and then
			// "sender2". Both lamps are expected dark afterwards.
			Assert.Equal(new string[] { "switchOn0", "sender", "sender", "switchOn1", "sender", "sender2" }, fired);
			Assert.False(lampRight.light.enabled);
			Assert.False(lampLeft.light.enabled);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AWheelFiresOnlyWhenInteractIsHeldForItsHoldDuration()
	{
		using (LevelRun level = new LevelRun()) {
			SwitchMainBase wheel = null;
			TriggerReceiver lamp = null;
			Host.Build(() => {
				lamp = Lamp("Lamp", new Vector3(-2f, 3f, 3f));
				wheel = Switch(typeof(SwitchMainHold), typeof(SwitchInputHold), typeof(SwitchAnimWheel), typeof(SwitchAudioWheel), new Vector3(0f, 0f, 3f), lamp);
			});
			level.StartLevel();
			List<string> fired = Fired(wheel, "switchTurn", "switchTurnStop", "switchOn0", "sender");
			CharacterAnimation anim = level.Character.GetComponent<CharacterAnimation>();
			Transform handle = wheel.GetComponentInChildren<SwitchAnimWheel>().transform;
			level.Run(40, KeyCode.UpArrow);
			// The Space key stays set while the loop steps, so the test can catch the hold
			// animation playing on any of these 40 frames.
			Host.SetKeys(KeyCode.Space);
			bool turning = false;
			for (int i = 0; i < 40; i++) {
				Host.Step();
				turning |= anim.m_anim.IsPlaying("cont action");
			}
			Assert.True(turning);
			level.Run(140, KeyCode.Space);
			// Midway through the hold the bar is expected partly filled and the wheel handle
			// turned.
			Assert.InRange(wheel.m_cooldownBar.transform.localScale.x, 0.3f, 0.6f);
			Assert.NotEqual(0f, handle.localRotation.eulerAngles.y);
			// Releasing early is expected to empty the bar. Only the turn and turn-stop ids fire,
			// and the lamp keeps its light.
			level.Run(180);
			Assert.Equal(0f, wheel.m_cooldownBar.transform.localScale.x);
			Assert.Equal(new string[] { "switchTurn", "switchTurnStop" }, fired);
			Assert.True(lamp.light.enabled);

			// An unbroken 360-frame hold completes the turn, firing the sender twice and
			// switchOn0, toggling the lamp off and leaving the character free to move.
			level.Run(360, KeyCode.Space);
			Assert.Equal(new string[] { "switchTurn", "switchTurnStop", "switchTurn", "sender", "sender", "switchOn0" }, fired);
			Assert.False(lamp.light.enabled);
			Assert.True(level.Character.GetComponent<CharacterMove>().movable);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void OneUseSwitchesFireOnceThenLoseFocusAndBreak()
	{
		using (LevelRun level = new LevelRun()) {
			SwitchMainBase button = null, wheel = null;
			TriggerReceiver lamp = null;
			Host.Build(() => {
				lamp = Lamp("Lamp", new Vector3(-2f, 3f, 3f));
				button = Switch(typeof(SwitchMainOnePressOneUse), typeof(SwitchInputOnePress), typeof(SwitchAnimUpDown), typeof(SwitchAudioOneUse), new Vector3(0f, 0f, 3f), lamp);
				// The one-use wheel sits 6 units behind the button on the far side of the
				// character, which is why quick turning is needed to reach it.
				wheel = Switch(typeof(SwitchMainHoldOneUse), typeof(SwitchInputHold), typeof(SwitchAnimWheel), typeof(SwitchAudioWheel), new Vector3(0f, 0f, -3f), lamp);
			});
			StartQuickTurning(level);
			List<string> fired = Fired(button, "sender", "switchBreak");
			CharacterAnimation anim = level.Character.GetComponent<CharacterAnimation>();
			level.Run(40, KeyCode.UpArrow);
			level.Run(30, KeyCode.Space);
			Assert.Equal(CharacterAnimation.State.SwitchUD, anim.CurrState);
			level.Run(90);
			// One press fires the sender twice and then switchBreak. The broken button is expected
			// to lose focus, stop its animated texture and show an empty bar.
			Assert.Equal(new string[] { "sender", "sender", "switchBreak" }, fired);
			Assert.False(lamp.light.enabled);
			Assert.False(button.GetComponentInChildren<FocusGetter>().HasFocus());
			Assert.False(button.GetComponentInChildren<ComponentAnimatingTexture>().enabled);
			Assert.Equal(0f, button.m_cooldownBar.transform.localScale.x);
			// A second press on the broken button must record nothing more.
			level.Run(90, KeyCode.Space);
			Assert.Equal(3, fired.Count);

			// Walking down for 150 frames reaches the wheel; a 400-frame hold toggles the lamp
			// back on, after which the wheel loses focus.
			level.Run(150, KeyCode.DownArrow);
			level.Run(400, KeyCode.Space);
			Assert.True(lamp.light.enabled);
			Assert.False(wheel.GetComponentInChildren<FocusGetter>().HasFocus());
			// A further hold on the broken wheel must leave the lamp lit.
			level.Run(400, KeyCode.Space);
			Assert.True(lamp.light.enabled);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ALockedOrCoolingSwitchFiresSenderLockedAndALevelRestoreClearsTheCooldownOfItAndItsSisters()
	{
		using (LevelRun level = new LevelRun()) {
			SwitchMainOnePressMultiAccess first = null, sister = null;
			SwitchMainOnePress locked = null;
			TriggerReceiver lamp = null;
			Host.Build(() => {
				lamp = Lamp("Lamp", new Vector3(-2f, 3f, 3f));
				first = (SwitchMainOnePressMultiAccess)Switch(typeof(SwitchMainOnePressMultiAccess), typeof(SwitchInputOnePress), typeof(SwitchAnimPressIn), typeof(SwitchAudio), new Vector3(0f, 0f, 3f), lamp);
				sister = (SwitchMainOnePressMultiAccess)Switch(typeof(SwitchMainOnePressMultiAccess), typeof(SwitchInputOnePress), typeof(SwitchAnimPressIn), typeof(SwitchAudio), new Vector3(3f, 0f, 3f), lamp);
				locked = (SwitchMainOnePress)Switch(typeof(SwitchMainOnePress), typeof(SwitchInputOnePress), typeof(SwitchAnimPressIn), typeof(SwitchAudio), new Vector3(-3f, 0f, 3f), lamp);
				// A 30-second cooldown on both sisters outlasts every later press before the
				// restore. Only first lists sister, and locked starts locked.
				first.m_cooldown = sister.m_cooldown = 30f;
				first.m_sisterSwitches = new SwitchMainOnePressMultiAccess[] { sister };
				locked.m_bLocked = true;
			});
			StartQuickTurning(level);
			List<string> firedSister = Fired(sister, "sender", "senderLocked", "switchFail");
			List<string> firedLocked = Fired(locked, "sender", "senderLocked", "switchFail");
			level.Run(40, KeyCode.UpArrow);
			level.Run(120, KeyCode.Space);
			Assert.False(lamp.light.enabled);
			// Using first is expected to start the sister's cooldown as well, so its bar reads
			// empty.
			Assert.Equal(0f, sister.m_cooldownBar.transform.localScale.x, 1);

			level.Run(90, KeyCode.RightArrow);
			level.Run(120, KeyCode.Space);
			// The cooling sister answers a press with switchFail and senderLocked, never "sender".
			Assert.Equal(new string[] { "switchFail", "senderLocked" }, firedSister);
			level.Run(180, KeyCode.LeftArrow);
			level.Run(120, KeyCode.Space);
			// The locked switch answers the same way, and the lamp keeps the state first left it
			// in.
			Assert.Equal(new string[] { "switchFail", "senderLocked" }, firedLocked);
			Assert.False(lamp.light.enabled);

			// Constructing the message is all the test does to bring on the restore, which is seen
			// one frame later.
			new MessageLevelRestore();
			level.Run(1);
			Assert.Equal(1f, sister.m_cooldownBar.transform.localScale.x);
			// After the restore the sister's bar is full again, while the locked switch's bar
			// stays at 0.
			Assert.Equal(0f, locked.m_cooldownBar.transform.localScale.x);
			// The restore puts the character back at the start.
			level.Run(60);
			level.Run(90, KeyCode.RightArrow);
			level.Run(40, KeyCode.UpArrow);
			level.Run(120, KeyCode.Space);
			// With its cooldown cleared, the sister now fires the sender twice and toggles the
			// lamp back on.
			Assert.Equal(new string[] { "switchFail", "senderLocked", "sender", "sender" }, firedSister);
			Assert.True(lamp.light.enabled);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ASenderRunsItsReceiversInTurnOnePerFireOrAllAtOnceAndCanDisableItselfWhenDone()
	{
		using (LevelRun level = new LevelRun()) {
			TriggerReceiver[] lamps = new TriggerReceiver[3];
			BhvrSender onePerFire = null, allAtOnce = null;
			Host.Build(() => {
				for (int i = 0; i < 3; i++) {
					lamps[i] = Lamp("Lamp " + i, new Vector3(i, 3f, 3f));
				}
				onePerFire = ExampleLevel.Make("One Per Fire").AddComponent<BhvrSender>();
				// OnePerFire is expected to toggle one receiver per Send, in list order, wrapping
				// back to the first.
				onePerFire.receiverData.type = FireMode.OnePerFire;
				onePerFire.receiverData.receivers = new ReceiverElement[] { new ReceiverElement { value = lamps[0] }, new ReceiverElement { value = lamps[1] } };
				allAtOnce = ExampleLevel.Make("All At Once").AddComponent<BhvrSender>();
				allAtOnce.receiverData.type = FireMode.AllAtOnce;
				allAtOnce.receiverData.loop = LoopMode.DisableWhenDone;
				// AllAtOnce toggles lamp 0 at once and lamp 2 after half a second; DisableWhenDone
				// then sets the sender's type to Disabled.
				allAtOnce.receiverData.receivers = new ReceiverElement[] { new ReceiverElement { value = lamps[0] }, new ReceiverElement { value = lamps[2], delay = 0.5f } };
			});
			level.StartLevel();
			// Reads the lamps as a string of 1 for lit and 0 for dark, lamp 0 first; all three
			// start lit.
			Func<string> lit = () => string.Concat(Array.ConvertAll(lamps, l => l.light.enabled ? "1" : "0"));
			onePerFire.Send();
			level.Run(1);
			// The three Sends toggle lamp 0, then lamp 1, then lamp 0 again: 111 to 011, 001, 101.
			Assert.Equal("011", lit());
			onePerFire.Send();
			level.Run(1);
			Assert.Equal("001", lit());
			onePerFire.Send();
			level.Run(1);
			Assert.Equal("101", lit());

			allAtOnce.Send();
			level.Run(1);
			// Lamp 0 toggles on the first frame and lamp 2 only once the 0.5 s delay has passed:
			// 101 to 001, then 000.
			Assert.Equal("001", lit());
			level.Run(30);
			Assert.Equal("000", lit());
			// Once disabled, a further Send must change no lamp.
			allAtOnce.Send();
			level.Run(40);
			Assert.Equal("000", lit());
			Assert.Equal(FireMode.Disabled, allAtOnce.receiverData.type);
		}
	}
}
