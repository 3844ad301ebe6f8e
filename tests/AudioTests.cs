/*
 * Drives the audio behaviours through a simulated level and checks the results: cue clip choice,
 * playback on a speaker's own source or on a layer's source, pausing, fades, play lists,
 * ambiences, footstep zones and gameplay jingles. Most tests build objects inside Host.Build,
 * advance frames with LevelRun.Run (sometimes holding a key), and then assert on AudioSource state
 * or on trigger callbacks. The static helpers make cues from named fake clips, attach speakers,
 * fire a trigger element by id and read a layer's source. The asserts expect one frame of Escape
 * to pause the game and the next to resume it.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AudioTests
{
	/// <summary>
	/// Names the cue after its first clip and gives every clip the same length, so names needs at
	/// least one entry or names[0] throws.
	/// </summary>
	static AudioCue Cue(float length, params string[] names)
	{
		AudioCue cue = new AudioCue();
		cue.name = names[0];
		cue.m_clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; ++i) {
			cue.m_clips[i] = new AudioClip(names[i], length);
		}
		return cue;
	}

	/// <summary>
	/// Goes through the TriggerBase on the object, so the object must carry one before this is
	/// called.
	/// </summary>
	static void Fire(GameObject gob, string id)
	{
		gob.GetComponent<TriggerBase>().Fire(new TriggerElement(id));
	}

	/// <summary>
	/// Gives the speaker its own AudioSource, while the beep in the second test is built without
	/// one so that its cue plays on a layer's source instead.
	/// </summary>
	static BhvrAudio Speaker(string name, AudioCue cue, AudioLayerName layer)
	{
		GameObject gob = ExampleLevel.Make(name);
		gob.AddComponent<AudioSource>();
		BhvrAudio audio = gob.AddComponent<BhvrAudio>();
		audio.m_cue = cue;
		audio.m_audioLayer = layer;
		return audio;
	}

	/// <summary>
	/// Ignores the bool that GetLayer returns and reads the source of whatever layer it gives back
	/// for that name.
	/// </summary>
	static AudioSource LayerSource(string name)
	{
		AudioLayer layer;
		AudioManager.Instance.GetLayer(name, out layer);
		return layer.audio;
	}

	[Fact]
	public void ACueAlternatesTwoClipsNeverRepeatsOneBackToBackAndShufflesTheWholeList()
	{
		using (LevelRun level = new LevelRun()) {
			AudioCue two = Cue(1f, "a", "b");
			// With two clips the order is expected to alternate from the second clip: b, a, b.
			Assert.Equal(new[] { "b", "a", "b" }, new[] { two.GetClip().name, two.GetClip().name, two.GetClip().name });

			AudioCue noRepeat = Cue(1f, "a", "b", "c");
			AudioCue shuffle = Cue(1f, "a", "b", "c", "d");
			shuffle.m_randomiseMode = AudioCue.RandomizeMode.NoRepeatEntireList;
			HashSet<string> seen = new HashSet<string>();
			string last = null, lastShuffled = null;
			// Runs 40 draws from each cue, with last and lastShuffled carried across rounds. The
			// three-clip default cue must never repeat a clip back to back yet must reach all
			// three clips. The shuffle cue must give all four clips in each round of four with no
			// repeat, even where one round ends and the next begins.
			for (int round = 0; round < 10; ++round) {
				HashSet<string> shuffled = new HashSet<string>();
				for (int i = 0; i < 4; ++i) {
					string clip = noRepeat.GetClip().name;
					Assert.NotEqual(last, clip);
					seen.Add(last = clip);
					string next = shuffle.GetClip().name;
					Assert.NotEqual(lastShuffled, next);
					shuffled.Add(lastShuffled = next);
				}
				Assert.Equal(4, shuffled.Count);
			}
			Assert.Equal(3, seen.Count);
		}
	}

	[Fact]
	public void BhvrAudioRunsItsActionOnItsOwnSourceOrItsLayers()
	{
		using (LevelRun level = new LevelRun()) {
			BhvrAudio hum = null, beep = null;
			// Hum has its own source and a 0.9 to 1.1 pitch range, while Beep has no AudioSource,
			// so its cue is expected on the GUI layer's source.
			Host.Build(() => {
				hum = Speaker("Hum", Cue(0.5f, "hum"), AudioLayerName.SFX);
				hum.m_pitchRange = new PitchRange(0.9f, 1.1f);
				beep = ExampleLevel.Make("Beep").AddComponent<BhvrAudio>();
				beep.m_cue = Cue(0.5f, "beep");
				beep.m_audioLayer = AudioLayerName.GUI;
			});
			level.Run(1);
			AudioSource source = hum.GetComponent<AudioSource>();
			Fire(hum.gameObject, "audio");
			Assert.True(source.isPlaying);
			Assert.Equal("hum", source.clip.name);
			Assert.InRange(source.pitch, 0.9f, 1.1f);
			// The 0.5 s hum is expected to have ended within 40 frames.
			level.Run(40);
			Assert.False(source.isPlaying);

			hum.Play(AudioAction.PlayLoop);
			level.Run(60);
			Assert.True(source.isPlaying);
			hum.Play(AudioAction.TogglePause);
			// TogglePause must freeze playback, so after 10 paused frames source.time still equals
			// the time read when pausing.
			float at = source.time;
			level.Run(10);
			Assert.False(source.isPlaying);
			Assert.Equal(at, source.time);
			hum.Play(AudioAction.TogglePause);
			Assert.True(source.isPlaying);
			// The first TogglePlay stops the loop and the second starts it again.
			hum.Play(AudioAction.TogglePlay);
			Assert.False(source.isPlaying);
			hum.Play(AudioAction.TogglePlay);
			level.Run(60);
			Assert.True(source.isPlaying);
			hum.Play(AudioAction.Stop);
			Assert.False(source.isPlaying);
			// PlayOneShot is expected to end by itself within 40 frames, like the triggered play.
			hum.Play(AudioAction.PlayOneShot);
			Assert.True(source.isPlaying);
			level.Run(40);
			Assert.False(source.isPlaying);

			Fire(beep.gameObject, "audio");
			Assert.Equal("beep", LayerSource("GUI").clip.name);
			Assert.True(LayerSource("GUI").isPlaying);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheAudioManagerSetsTheSavedVolumePausesItsLayersWithTheGameStopsALayerAndFades()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			// The saved volume of 0.5 is expected back as the master volume and as the volume of a
			// newly played source.
			MgrSave.SaveVolume(0.5f);
			BhvrAudio hum = null, music = null;
			Host.Build(() => {
				GameObject audio = ExampleLevel.Make("Audio");
				// Only the SFX layer is affected by pause, so Escape should stop Hum on SFX but
				// leave Music on BGM playing.
				foreach (string name in new[] { "SFX", "GUI", "BGM" }) {
					AudioLayer layer = ExampleLevel.Make(name, audio.transform).AddComponent<AudioLayer>();
					layer.layerName = name;
					layer.m_affectedByPause = name == "SFX";
				}
				audio.AddComponent<AudioManager>();
				hum = Speaker("Hum", Cue(2f, "hum"), AudioLayerName.SFX);
				music = Speaker("Music", Cue(10f, "music"), AudioLayerName.BGM);
			});
			level.Run(1);
			AudioLayer sfx;
			Assert.True(AudioManager.Instance.GetLayer("SFX", out sfx));
			Assert.False(AudioManager.Instance.GetLayer("Voice", out sfx));
			Assert.Equal(0.5f, AudioManager.Instance.GetMasterVolume());
			Fire(hum.gameObject, "audio");
			Fire(music.gameObject, "audio");
			Assert.Equal(0.5f, hum.Source.volume);

			level.Run(1, KeyCode.Escape);
			Assert.False(hum.Source.isPlaying);
			Assert.True(music.Source.isPlaying);
			level.Run(1, KeyCode.Escape);
			Assert.True(hum.Source.isPlaying);
			// A time above zero shows that Hum resumed where it was rather than starting again.
			Assert.True(hum.Source.time > 0f);

			AudioManager.Instance.StopAllSoundsInLayer(AudioLayerName.SFX);
			Assert.False(hum.Source.isPlaying);
			Assert.True(music.Source.isPlaying);

			// A 1 s fade is expected to leave the listener volume between 0.4 and 0.6 after 29
			// frames and at 0 after 60. A 1 s fade in then restores it to 1 within 61 frames.
			AudioManager.Instance.FadeOutAllLayers(1f);
			level.Run(29);
			Assert.InRange(AudioListener.volume, 0.4f, 0.6f);
			level.Run(31);
			Assert.Equal(0f, AudioListener.volume);
			AudioManager.Instance.FadeInAllLayers(1f);
			level.Run(61);
			Assert.Equal(1f, AudioListener.volume);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void APlayListPlaysItsCuesInTurnLoopsTheLastAndPausesWithTheGame()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			GameObject radio = null;
			Host.Build(() => {
				radio = ExampleLevel.Make("Radio");
				BhvrAudioPlayList list = radio.AddComponent<BhvrAudioPlayList>();
				list.m_cues = new AudioCue[] { Cue(1f, "one"), Cue(1f, "two"), Cue(1f, "three") };
				list.m_audioLayer = AudioLayerName.BGM;
				list.m_loopLastCue = true;
			});
			// Counts play_next firings, which the asserts tie to each change of cue.
			int next = 0;
			radio.GetComponent<TriggerBase>().AddFireCallBack("play_next", delegate() { ++next; });
			level.Run(2);
			Fire(radio, "audio");
			// The play list plays through a child object named "source 1".
			AudioSource source = radio.transform.Find("source 1").GetComponent<AudioSource>();
			Assert.Equal("one", source.clip.name);
			// Cue "one" lasts 1 s, so it is still playing after 45 frames and "two" has replaced
			// it by 75 frames, the first play_next.
			level.Run(45);
			Assert.Equal("one", source.clip.name);
			level.Run(30);
			Assert.Equal("two", source.clip.name);
			Assert.Equal(1, next);

			// The play list must not advance during 120 paused frames.
			level.Run(1, KeyCode.Escape);
			Assert.False(source.isPlaying);
			level.Run(120);
			Assert.Equal("two", source.clip.name);
			level.Run(1, KeyCode.Escape);
			Assert.True(source.isPlaying);
			// "three" then follows as the second play_next. Being the last cue with m_loopLastCue
			// set, it loops and fires no further play_next, so the count stays at 2.
			level.Run(60);
			Assert.Equal("three", source.clip.name);
			level.Run(120);
			Assert.True(source.isPlaying);
			Assert.True(source.loop);
			Assert.Equal(2, next);
			// Stopping and firing again restarts from the first cue, with looping turned off.
			Fire(radio, "audioStop");
			Assert.False(source.isPlaying);
			Fire(radio, "audio");
			Assert.Equal("one", source.clip.name);
			Assert.False(source.loop);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void ALayeredAmbienceStartsItsNextChannelBeforeTheLastEndsAndARandomAmbienceMovesAndPlays()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject ambience = null, bird = null;
			// The wind main set and the leaves sub-layer each get child sources, read below as
			// channel 0 and channel 1. A 0.25 s cross duration is shorter than the 1 s clips, so
			// the next channel should start before the current one ends.
			Host.Build(() => {
				ambience = ExampleLevel.Make("Ambience");
				BhvrAudioLayeredAmbience layered = ambience.AddComponent<BhvrAudioLayeredAmbience>();
				layered.m_mainLayerSet.m_cue = Cue(1f, "wind");
				layered.m_crossDuration = 0.25f;
				BhvrAudioLayeredAmbience.LayerSet leaves = new BhvrAudioLayeredAmbience.LayerSet();
				leaves.m_cue = Cue(1f, "leaves");
				layered.m_subLayerSet = new BhvrAudioLayeredAmbience.LayerSet[] { leaves };

				bird = ExampleLevel.Make("Bird", null, new Vector3(0f, 5f, 0f));
				bird.AddComponent<AudioSource>();
				// Only an AudioSource is added by hand, yet a BhvrAudio is read next, so the
				// object is expected to carry one once AudioAmbienceRandom is added. The random
				// wait is 0.5 to 1 s.
				AudioAmbienceRandom random = bird.AddComponent<AudioAmbienceRandom>();
				random.m_minWaitDuration = 0.5f;
				random.m_maxWaitDuration = 1f;
				bird.GetComponent<BhvrAudio>().m_cue = Cue(2f, "chirp");
				bird.GetComponent<BhvrAudio>().m_id = "random_ambient";
			});
			level.Run(2);
			Fire(ambience, "audio");
			AudioSource[] wind = ambience.transform.Find("[MAIN] wind").GetComponentsInChildren<AudioSource>();
			AudioSource[] leavesSources = ambience.transform.Find("leaves").GetComponentsInChildren<AudioSource>();
			Assert.True(wind[0].isPlaying && leavesSources[0].isPlaying);
			Assert.False(wind[1].isPlaying);
			// After 26 frames the bird has not moved or played yet. After 24 more, both wind
			// channels and the second leaves channel play, which is the overlap the cross duration
			// asks for.
			level.Run(26);
			Assert.Equal(new Vector3(0f, 5f, 0f), bird.transform.position);
			Assert.False(bird.GetComponent<AudioSource>().isPlaying);
			level.Run(24);
			Assert.True(wind[0].isPlaying && wind[1].isPlaying && leavesSources[1].isPlaying);
			Fire(ambience, "audioStop");
			Assert.False(wind[0].isPlaying || wind[1].isPlaying || leavesSources[0].isPlaying);
			// a clip no longer than the cross duration plays out before the next channel starts
			ambience.GetComponent<BhvrAudioLayeredAmbience>().m_crossDuration = 1f;
			Fire(ambience, "audio");
			level.Run(30);
			Assert.True(wind[0].isPlaying ^ wind[1].isPlaying);
			Fire(ambience, "audioStop");
			// By now the random ambience is expected to have played the chirp and moved the bird
			// to height 0 at a non-zero x.
			level.Run(30);
			Assert.True(bird.GetComponent<AudioSource>().isPlaying);
			Assert.Equal(0f, bird.transform.position.y);
			Assert.NotEqual(0f, bird.transform.position.x);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void AFootstepZoneSwapsTheCharactersStepsWhileItWalksThroughIt()
	{
		using (LevelRun level = new LevelRun()) {
			AudioCue gravel = Cue(0.2f, "gravel");
			Host.Build(() => {
				// A 3 by 2 by 2 trigger box centred at z 2.5 spans z 1.5 to 3.5.
				GameObject zone = ExampleLevel.Make("Gravel", null, new Vector3(0f, 0f, 2.5f));
				BoxCollider box = zone.AddComponent<BoxCollider>();
				box.isTrigger = true;
				box.size = new Vector3(3f, 2f, 2f);
				zone.AddComponent<AudioFootstepZone>().m_soundSet = gravel;
			});
			level.StartLevel();
			BhvrAudio steps = level.Character.GetComponent<BhvrAudio>();
			AudioCue footsteps = steps.m_cue;
			// After 50 frames of UpArrow the step cue is the gravel cue, playing on the SFX layer.
			// After 80 more frames the original cue, with clip "footstep", is back.
			level.Run(50, KeyCode.UpArrow);
			Assert.Same(gravel, steps.m_cue);
			Assert.Equal("gravel", LayerSource("SFX").clip.name);
			level.Run(80, KeyCode.UpArrow);
			Assert.Same(footsteps, steps.m_cue);
			Assert.Equal("footstep", LayerSource("SFX").clip.name);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void LeavingAFootstepZoneInsideAnotherGoesBackToTheOuterOnesSteps()
	{
		using (LevelRun level = new LevelRun()) {
			AudioCue grass = Cue(0.2f, "grass"), gravel = Cue(0.2f, "gravel");
			Host.Build(() => {
				foreach (AudioCue cue in new AudioCue[] { grass, gravel }) {
					GameObject zone = ExampleLevel.Make(cue.name, null, new Vector3(0f, 0f, 2.5f));
					BoxCollider box = zone.AddComponent<BoxCollider>();
					box.isTrigger = true;
					// Grass is 4 deep, spanning z 0.5 to 4.5, and encloses the 2 deep gravel box,
					// so after leaving gravel the character is still inside grass and its steps
					// must switch to grass rather than the default.
					box.size = new Vector3(3f, 2f, cue == grass ? 4f : 2f);
					zone.AddComponent<AudioFootstepZone>().m_soundSet = cue;
				}
			});
			level.StartLevel();
			BhvrAudio steps = level.Character.GetComponent<BhvrAudio>();
			level.Run(50, KeyCode.UpArrow);
			Assert.Same(gravel, steps.m_cue);
			level.Run(80, KeyCode.UpArrow);
			Assert.Same(grass, steps.m_cue);
		}
	}

	[Fact]
	public void ABurnSoundPlaysWhileTheCharacterIsInLightAndTheListenerKeepsToItsHeight()
	{
		using (LevelRun level = new LevelRun()) {
			BhvrAudio burn = null;
			GameObject ear = null;
			Host.Build(() => {
				burn = Speaker("Burn", Cue(5f, "sizzle"), AudioLayerName.SFX);
				burn.gameObject.AddComponent<AudioHurtInLight>();
				// The listener starts at height 10 and is expected to move to the character's
				// height, 0 at the start, while keeping x at 3.
				ear = ExampleLevel.Make("Ear", null, new Vector3(3f, 10f, 0f));
				ear.AddComponent<AudioListenerPosition>();
			});
			level.StartLevel();
			Assert.Equal(new Vector3(3f, 0f, 0f), ear.transform.position);
			Assert.False(burn.Source.isPlaying);
			// The sizzle starts once light hurts the character. After stepping left for 20 frames
			// and waiting 30, it still plays but below 0.9 volume. Another 60 frames later it has
			// stopped at volume 0.
			level.WalkRightUntilHurtByLight();
			level.Run(1);
			Assert.True(burn.Source.isPlaying);
			level.Run(20, KeyCode.LeftArrow);
			level.Run(30);
			Assert.True(burn.Source.isPlaying);
			Assert.True(burn.Source.volume < 0.9f);
			level.Run(60);
			Assert.False(burn.Source.isPlaying);
			Assert.Equal(0f, burn.Source.volume);

			// Lifting the character to y 1 is expected to take the listener to y 1 within one
			// frame, with x unchanged.
			level.Character.transform.position = new Vector3(2f, 1f, 0f);
			level.Run(1);
			Assert.Equal(new Vector3(3f, 1f, 0f), ear.transform.position);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void GameplayAudioFiresOnNewStartRetryResumeAndRestore()
	{
		using (LevelRun level = new LevelRun()) {
			List<string> fired = new List<string>();
			Host.Build(() => {
				TriggerGameplayAudio gameplay = ExampleLevel.Make("Jingles").AddComponent<TriggerGameplayAudio>();
				gameplay.m_newLevel = new TriggerElement("new");
				// Only the new-level element has a delay, 0.5 s, so reload callbacks are expected
				// in the same frame.
				gameplay.m_newLevel.delay = 0.5f;
				gameplay.m_reloadedLevel = new TriggerElement("reload");
			});
			TriggerBase trigger = GameObject.Find("Jingles").GetComponent<TriggerBase>();
			trigger.AddFireCallBack("new", delegate() { fired.Add("new"); });
			trigger.AddFireCallBack("reload", delegate() { fired.Add("reload"); });
			level.Record(typeof(MessageGameNewStart));
			// Steps single frames, up to 600, until the new-start message has been recorded once.
			for (int i = 0; i < 600 && level.Count<MessageGameNewStart>() == 0; ++i) {
				Host.Step();
			}
			Assert.Equal(1, level.Count<MessageGameNewStart>());
			// The delayed "new" callback has not fired after 20 frames but has fired after 35.
			level.Run(20);
			Assert.Empty(fired);
			level.Run(15);
			Assert.Equal(new[] { "new" }, fired);
			// Creating the messages is enough to deliver them, as the asserts expect; retry and
			// resume each fire "reload" once.
			new MessageGameRetry();
			new MessageGameResumeLast();
			level.Run(1);
			Assert.Equal(new[] { "new", "reload", "reload" }, fired);
			// After a level restore, one more callback is expected, absent after 80 frames and
			// present after 100.
			new MessageLevelRestore();
			level.Run(80);
			Assert.Equal(3, fired.Count);
			level.Run(20);
			Assert.Equal(4, fired.Count);
			Assert.Empty(Host.Exceptions);
		}
	}
}
