/*
 * Builds DialogueData lines and BhvrDialogue components, which the cutscene tests also reuse. The
 * tests fire a dialogue id on the object's TriggerBase and follow the GUI panel as it slides in,
 * types rows, waits, hides and scrolls.
 */
using UnityEngine;
using Xunit;

public class DialogueTests
{
	// The GUI's dialogue panel with three lines, as the level's GUI holds it.
	public static DialoguePanel GUIPanel()
	{
		// Returns the first DialoguePanel found in the GUI manager's hierarchy.
		return MgrGUI.Instance.GetComponentInChildren<DialoguePanel>();
	}

	public static DialogueData Line(DialogueSettings.Speaker speaker, string text, float delayBeforeNext)
	{
		DialogueData data = new DialogueData();
		data.speaker = speaker;
		data.text = text;
		data.delayBeforeNext = delayBeforeNext;
		return data;
	}

	// The scene's dialogue, shown on its id.
	public static BhvrDialogue MakeDialogue(GameObject gob, string id, params DialogueData[] dialogue)
	{
		BhvrDialogue bhvr = null;
		Host.Build(() => {
			bhvr = gob.AddComponent<BhvrDialogue>();
			bhvr.m_id = id;
			// The id is the trigger that shows this dialogue; the tests fire it on the object's
			// TriggerBase.
			bhvr.m_dialogue = dialogue;
		});
		return bhvr;
	}

	static string Text(DialoguePanel panel, int line)
	{
		return panel.m_dialogueText[line].GetComponent<TextMesh>().text;
	}

	[Fact]
	public void ShowingADialogueSlidesThePanelInTypesEachLineAndWaitsForInteractOrTheDelay()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			DialoguePanel panel = GUIPanel();
			GameObject gob = ExampleLevel.Make("Cutscene");
			// Each "\n" starts a new panel row, so the first line fills rows 0 and 1 and "Bye"
			// goes to row 2.
			MakeDialogue(gob, "showDialogue1", Line(DialogueSettings.Speaker.Scientist, "Hello\nThere", 0f), Line(DialogueSettings.Speaker.Ego, "Bye", 1f));
			level.Run(2);
			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("showDialogue1"));
			Host.Step(30);
			Assert.Equal("He", Text(panel, 0));	// typed a letter a frame
			level.Run(10);
			// Ten frames later the panel has slid in to z 290, both rows are typed, and the
			// Scientist's row is white.
			Assert.Equal(290f, panel.transform.localPosition.z);
			Assert.True(panel.IsDisplaying);
			Assert.Equal("Hello", Text(panel, 0));
			Assert.Equal("There", Text(panel, 1));
			Assert.Equal(Color.white, panel.m_dialogueText[1].renderer.material.color);
			level.Run(60);
			Assert.True(panel.IsDisplaying);
			// A delay of 0 waits for Interact: 60 frames later row 2 is still empty. One Space
			// frame then brings "Bye", in cyan for Ego.
			Assert.Equal(string.Empty, Text(panel, 2));
			level.Run(1, KeyCode.Space);
			level.Run(10);
			Assert.Equal("Bye", Text(panel, 2));
			Assert.Equal(Color.cyan, panel.m_dialogueText[2].renderer.material.color);
			level.Run(70);
			// The delay of 1 on "Bye" runs out within 70 frames. Forty more frames slide the panel
			// back to z 0 and leave the queue empty.
			Assert.False(panel.IsDisplaying);
			level.Run(40);
			Assert.Equal(0f, panel.transform.localPosition.z);
			Assert.Equal(0, panel.QueueCount);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void TheHideIdOrTheCharactersDeathHidesThePanelAndDropsWhatIsLeft()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			DialoguePanel panel = GUIPanel();
			GameObject gob = ExampleLevel.Make("Cutscene");
			MakeDialogue(gob, "showDialogue1", Line(DialogueSettings.Speaker.Id, "One\nTwo\nThree", 0f));
			// hideDialogue is registered with no lines.
			MakeDialogue(gob, "hideDialogue");
			level.Run(2);
			TriggerBase trigger = gob.GetComponent<TriggerBase>();
			trigger.Fire(new TriggerElement("showDialogue1"));
			level.Run(50);
			Assert.True(panel.IsDisplaying);
			trigger.Fire(new TriggerElement("hideDialogue"));
			level.Run(40);
			Assert.False(panel.IsDisplaying);
			Assert.Equal(0f, panel.transform.localPosition.z);
			Assert.Equal(0, panel.QueueCount);

			trigger.Fire(new TriggerElement("showDialogue1"));
			level.Run(50);
			Assert.True(panel.IsDisplaying);
			new MessageCharacterDies(level.Character);
			// Death hides the panel at once, with no frame stepped. Sliding out and emptying the
			// queue happen within the next 40.
			Assert.False(panel.IsDisplaying);
			level.Run(40);
			Assert.Equal(0f, panel.transform.localPosition.z);
			Assert.Equal(0, panel.QueueCount);
			Assert.Empty(Host.Exceptions);
		}
	}

	[Fact]
	public void LinesBeyondThePanelsScrollUpAndReuseTheFirstLine()
	{
		using (LevelRun level = new LevelRun()) {
			level.StartLevel();
			DialoguePanel panel = GUIPanel();
			GameObject gob = ExampleLevel.Make("Cutscene");
			// Four rows go to a panel of three, with a delay of 5 so the dialogue is still up when
			// it is checked.
			MakeDialogue(gob, "showDialogue1", Line(DialogueSettings.Speaker.Scientist, "A\nB\nC\nD", 5f));
			level.Run(2);
			gob.GetComponent<TriggerBase>().Fire(new TriggerElement("showDialogue1"));
			level.Run(60);
			// Row 0 is reused for D while B and C move up: row 1 sits two spacings past
			// m_startLinePos and row 2 one spacing past it.
			Assert.Equal("D", Text(panel, 0));
			Assert.Equal("B", Text(panel, 1));
			Assert.Equal("C", Text(panel, 2));
			Assert.Equal(panel.m_startLinePos + 2 * panel.m_verticalSpacing, panel.m_dialogueText[1].transform.localPosition.z);
			Assert.Equal(panel.m_startLinePos + panel.m_verticalSpacing, panel.m_dialogueText[2].transform.localPosition.z);
			Assert.Empty(Host.Exceptions);
		}
	}
}
