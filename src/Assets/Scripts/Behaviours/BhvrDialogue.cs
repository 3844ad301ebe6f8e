using UnityEngine;

// Shows the scene's dialogue in the GUI's DialoguePanel (with no dialogue: hides the panel)
[RequireComponent (typeof(TriggerBase))]
public class BhvrDialogue : MonoBehaviour
{
	public string m_id = "showDialogue1";
	public DialogueData[] m_dialogue;

	void Start ()
	{
		GetComponent<TriggerBase>().AddFireCallBack(m_id, Run);
	}

	private void Run()
	{
		// The DialoguePanel must be a child of MgrGUI's instance. Entries are shown in array
		// order.
		DialoguePanel panel = MgrGUI.Instance.GetComponentInChildren<DialoguePanel>();
		if (m_dialogue.Length == 0)
			panel.Hide();
		foreach (DialogueData data in m_dialogue)
			panel.Show(data);
	}
}
