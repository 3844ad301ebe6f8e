using UnityEngine;
using System.Collections.Generic;

// Saves the state named by m_type (a Memento) when a checkpoint is reached, under a key unique in the scene:
// its hierarchy path with sibling indices, the same after a level reload, so MgrCheckpoint can match the saved string.
public class SaveableFromCheckpoint : MonoBehaviour
{
	private const char KEY_SEPARATOR = '/';

	public MementoBase.Identifier m_type;

	private string m_key = string.Empty;
	private bool m_bKeyFixed = false;

	void OnEnable() {
		Messenger.Listen(typeof(MessageCheckpointReached), OnCheckpointReached);
		Register();
	}

	void OnDisable() {
		Messenger.Remove(typeof(MessageCheckpointReached), OnCheckpointReached);
	}

	void Start() {
		// The scene is complete by now: make the key from the final hierarchy, then keep it
		Register();
		m_bKeyFixed = true;
	}

	void OnDestroy() {
		SaveableFromCheckpoint registered;
		if (MgrCheckpoint.Instance != null && MgrCheckpoint.Instance.SaveableList.TryGetValue(m_key, out registered) && registered == this) {
			MgrCheckpoint.Instance.SaveableList.Remove(m_key);
		}
	}

	void OnCheckpointReached(Message m) {
		if (MgrCheckpoint.Instance == null) {
			return;
		}
		if (m_key.Length == 0) {
			Register();
		}
		MementoBase memento = MementoBase.CreateMemento(m_type, transform);
		if (memento != null) {
			MgrCheckpoint.Instance.SaveMemento(m_key, memento);
		}
	}

	// MgrCheckpoint clears its list in Awake, so register again in Start
	void Register() {
		if (MgrCheckpoint.Instance == null) {
			return;
		}
		Dictionary<string, SaveableFromCheckpoint> saveables = MgrCheckpoint.Instance.SaveableList;
		SaveableFromCheckpoint registered;

		if (!m_bKeyFixed || m_key.Length == 0) {
			if (m_key.Length > 0 && saveables.TryGetValue(m_key, out registered) && registered == this) {
				saveables.Remove(m_key);
			}
			string path = GetHierarchyPath(transform);
			m_key = path;
			// Same path twice (roots of the same name): number them in order
			for (int i = 1; saveables.TryGetValue(m_key, out registered) && registered != null && registered != this; ++i) {
				m_key = path + "#" + i.ToString();
			}
		}
		saveables[m_key] = this;
	}

	// "Root:0/Child:3/Grandchild:1": names with their sibling index, without the save delimiters
	static string GetHierarchyPath(Transform trans) {
		string path = string.Empty;
		for (Transform t = trans; t != null; t = t.parent) {
			string part = t.name.Replace('~', '_').Replace('`', '_') + ":" + GetSiblingIndex(t).ToString();
			path = (path.Length > 0) ? part + KEY_SEPARATOR + path : part;
		}
		return path;
	}

	static int GetSiblingIndex(Transform trans) {
		int index = 0;
		if (trans.parent != null) {
			foreach (Transform child in trans.parent) {
				if (child == trans) {
					break;
				}
				++index;
			}
		}
		return index;
	}
}
