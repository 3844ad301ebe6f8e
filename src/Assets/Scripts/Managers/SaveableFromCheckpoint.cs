using UnityEngine;

// Saves the state named by m_type (a Memento) when a checkpoint is reached, under a key unique in the scene:
// its hierarchy path with sibling indices, the same after a level reload, so MgrCheckpoint can match the saved string.
public class SaveableFromCheckpoint : MonoBehaviour
{
	public MementoBase.Identifier m_type;

	private string m_key;

	void OnEnable() {
		Messenger.Listen(typeof(MessageCheckpointReached), OnCheckpointReached);
		Register();
	}

	void OnDisable() {
		Messenger.Remove(typeof(MessageCheckpointReached), OnCheckpointReached);
	}

	// MgrCheckpoint clears its list in Awake: register again once the scene is complete, and keep that key
	void Start() {
		OnDestroy();
		m_key = null;
		Register();
	}

	void OnDestroy() {
		SaveableFromCheckpoint registered;
		// Removes the entry only while it still maps to this component, so another saveable that
		// now holds the same key keeps its entry.
		if (MgrCheckpoint.Instance != null && m_key != null && MgrCheckpoint.Instance.SaveableList.TryGetValue(m_key, out registered) && registered == this) {
			MgrCheckpoint.Instance.SaveableList.Remove(m_key);
		}
	}

	void OnCheckpointReached(Message m) {
		// Nothing is saved for a type that CreateMemento returns no memento for.
		MementoBase memento = MementoBase.CreateMemento(m_type, transform);
		if (memento != null) {
			MgrCheckpoint.Instance.SaveMemento(m_key, memento);
		}
	}

	void Register() {
		if (MgrCheckpoint.Instance == null) {
			return;
		}
		if (m_key == null) {
			string path = GetHierarchyPath(transform);
			m_key = path;
			// Same path twice (roots of the same name): number them in order
			for (int i = 1; MgrCheckpoint.Instance.SaveableList.ContainsKey(m_key); ++i) {
				m_key = path + "#" + i.ToString();
			}
		}
		// Assigning by key means registering again replaces the entry instead of adding a second
		// one.
		MgrCheckpoint.Instance.SaveableList[m_key] = this;
	}

	// "Root:0/Child:3/Grandchild:1": names with their sibling index, without the save delimiters
	static string GetHierarchyPath(Transform trans) {
		string path = string.Empty;
		for (Transform t = trans; t != null; t = t.parent) {
			string part = t.name.Replace('~', '_').Replace('`', '_') + ":" + GetSiblingIndex(t).ToString();
			path = (path.Length > 0) ? part + "/" + path : part;
		}
		return path;
	}

	static int GetSiblingIndex(Transform trans) {
		int index = 0;
		if (trans.parent != null) {
			// Children enumerate in sibling order, so the count of children before trans is its
			// index.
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
