/*
 * Splits each speech into panel lines and hands them out in order; Next returns null once the
 * queue is empty.
 */
using System.Collections.Generic;

// The panel lines waiting to be shown by the DialoguePanel
public class DialogueQueue
{
	public Queue<DialogueElement> m_queue = new Queue<DialogueElement>();

	public void Enqueue(DialogueData data)
	{
		string[] lines = data.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			// Only the last line keeps the speech's delay and is marked end of line, so "A\nB"
			// with delay 2 queues A with 0 and then B with 2.
			bool bIsLast = (i == lines.Length - 1);
			m_queue.Enqueue(new DialogueElement(data.speaker, lines[i], bIsLast ? data.delayBeforeNext : 0f, bIsLast));
		}
	}

	public bool IsEmpty()
	{
		return m_queue.Count == 0;
	}

	public DialogueElement Next()
	{
		if (IsEmpty())
		{
			return null;
		}
		return m_queue.Dequeue();
	}

	public void Clear()
	{
		m_queue.Clear();
	}
}
