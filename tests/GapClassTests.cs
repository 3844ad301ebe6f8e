/*
 * Checks three separate mechanisms. An enter area sends through BhvrSender to a TriggerReceiver,
 * which fires its own trigger. Mementos are put back from their saved strings. Fades asked for
 * together run one after the other while Time.timeScale is 0.
 */
using UnityEngine;
using Xunit;

public class GapClassTests
{
	[Fact]
	public void AnAreaTheCharacterEntersSendsToAReceiverWhichFiresItsTriggerData()
	{
		using (LevelRun level = new LevelRun()) {
			// TriggerBase is never added to the door. The test reads it from the door, so it comes
			// with TriggerReceiver.
			GameObject door = new GameObject("Door");
			TriggerReceiver receiver = door.AddComponent<TriggerReceiver>();
			receiver.m_triggerData.triggers = new TriggerElement[] { new TriggerElement("open") };
			int opened = 0;
			door.GetComponent<TriggerBase>().AddFireCallBack("open", delegate() { ++opened; });

			GameObject plate = new GameObject("Plate");
			// Components added to an inactive object only wake on activation, so the plate's come
			// up with their triggers and receivers already set.
			plate.SetActive(false);
			plate.transform.position = new Vector3(0f, 0f, 2f);
			plate.AddComponent<BoxCollider>().isTrigger = true;
			plate.AddComponent<TriggerAreaEnter>().m_triggerData.triggers = new TriggerElement[] { new TriggerElement("sender") };
			ReceiverElement toDoor = new ReceiverElement();
			toDoor.value = receiver;
			plate.AddComponent<BhvrSender>().receiverData.receivers = new ReceiverElement[] { toDoor };
			plate.SetActive(true);

			// The plate is 2 units ahead of the character. After the level start, 31 frames
			// walking up don't reach it; the next 31 do.
			level.StartLevel();
			level.Run(30, KeyCode.UpArrow);
			Assert.Equal(0, opened);
			level.Run(30, KeyCode.UpArrow);
			// Exactly one open: staying on the plate doesn't send again.
			Assert.Equal(1, opened);
		}
	}

	/// <summary>
	/// The memento that restores has read only the other's string, so the test covers the whole
	/// save-to-string and read round trip.
	/// </summary>
	static MementoBase SavedAndRead(MementoBase.Identifier type, GameObject gob)
	{
		MementoBase saved = MementoBase.CreateMemento(type, gob.transform);
		MementoBase read = MementoBase.CreateMemento(type, gob.transform);
		read.RestoreFromString(saved.SaveAsString());
		return read;
	}

	[Fact]
	public void MementosPutBackWhatTheySaved()
	{
		using (LevelRun level = new LevelRun()) {
			GameObject crate = new GameObject("Crate");
			crate.transform.position = new Vector3(2.3f, 0f, -1.6f);
			Rigidbody body = crate.AddComponent<Rigidbody>();
			body.isKinematic = true;
			// Saved at (2.3, 0, -1.6) with the body kinematic.
			MementoBase kinematic = SavedAndRead(MementoBase.Identifier.TransformKinematic, crate);
			MementoBase rounded = SavedAndRead(MementoBase.Identifier.TransformRounded, crate);
			crate.transform.position = new Vector3(9f, 0f, 9f);
			body.isKinematic = false;
			kinematic.RestoreGob(ref crate);
			Assert.Equal(new Vector3(2.3f, 0f, -1.6f), crate.transform.position);
			Assert.True(body.isKinematic);
			rounded.RestoreGob(ref crate);
			// The rounded memento puts back each coordinate rounded to a whole number: 2.3 becomes
			// 2 and -1.6 becomes -2. The kinematic one keeps the exact values and the flag.
			Assert.Equal(new Vector3(2f, 0f, -2f), crate.transform.position);

			GameObject area = new GameObject("Area");
			area.AddComponent<BoxCollider>().isTrigger = true;
			TriggerData data = area.AddComponent<TriggerAreaEnter>().m_triggerData;
			data.triggers = new TriggerElement[] { new TriggerElement("a"), new TriggerElement("b"), new TriggerElement("c") };
			// Advanced twice from 0 the index is 2. After a reset to 0, the restore must bring 2
			// back.
			data.AdvanceIndex();
			data.AdvanceIndex();
			MementoBase trigger = SavedAndRead(MementoBase.Identifier.TriggerAreaEnter, area);
			data.ResetIndex();
			trigger.RestoreGob(ref area);
			Assert.Equal(2, data.Index);
		}
	}

	[Fact]
	public void FadesAskedForTogetherRunInTurnAndEndWhileTheGameIsFrozen()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			ScreenFadeTransition fade = GameObject.Find("GUI").GetComponentInChildren<ScreenFadeTransition>();
			int fadedOut = 0, fadedIn = 0;
			// With time frozen the fades must still finish, so they can't rest on scaled time.
			Time.timeScale = 0f;
			new MessageStartFadeout(delegate() { ++fadedOut; }, false);
			new MessageStartFadein(delegate() { ++fadedIn; }, false);
			Assert.True(fade.IsFading);
			// The fade-out ends within 63 frames. The fade-in, asked for right after it, has not
			// run yet.
			level.Run(62);
			Assert.Equal(1, fadedOut);
			Assert.Equal(0, fadedIn);
			// The fade-in ends 61 frames later, and nothing is fading any more.
			level.Run(60);
			Assert.Equal(1, fadedIn);
			Assert.False(fade.IsFading);
		}
	}
}
