/*
 * Keeps the level's checkpoints, sorted by index, and a memento for each object that can be
 * restored to a checkpoint. Reaching or jumping to a checkpoint records its index. One frame
 * later, every memento is serialized and saved under the level's index. On level restore, the
 * saved string is parsed back into fresh mementos. Each memento is then applied to the saveable
 * registered under its key, and missing keys are logged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class MgrCheckpoint : MonoBehaviour {

	private static MgrCheckpoint m_instance = null;
	public static MgrCheckpoint Instance {
		get { return m_instance; }
	}

	public static bool ContinueFromSave = false;

	/// <summary>
	/// The saved string has the form key~data, with entries joined by backticks. For example, two
	/// mementos give a~x`b~y. The parser splits on these characters, so a key or data string
	/// containing either would be cut apart.
	/// </summary>
	private const char DELIMITER_OBJ = '`';
	private const char DELIMITER_FIELD = '~';

	private int m_currPoint = 0;
	private bool m_bShowDebug = false;
	private List<Checkpoint> m_points = new List<Checkpoint> ();
	private Dictionary<string, MementoBase> m_mementos = new Dictionary<string, MementoBase>();
	private Dictionary<string, SaveableFromCheckpoint> m_saveables = new Dictionary<string, SaveableFromCheckpoint>();

	public int CurrCheckPointIndex {
		get { return m_currPoint; }
		set { m_currPoint = value; }
	}

	public bool ShowDebug {
		get { return m_bShowDebug; }
		set { m_bShowDebug = value; }
	}

	public List<Checkpoint> CheckpointList {
		get { return m_points; }
	}

	public Dictionary<string, MementoBase> MementoDict {
		get { return m_mementos; }
	}

	public List<Checkpoint> CheckPointList{
		get{return m_points;}
	}

	public Dictionary<string, SaveableFromCheckpoint> SaveableList {
		get { return m_saveables; }
	}

	void Awake() {
		m_currPoint = 0;
		// Child checkpoints are gathered and then sorted by m_index in ascending order, so next
		// and previous follow index order.
		m_points.AddRange (GetComponentsInChildren<Checkpoint>());

		m_saveables.Clear ();

		m_instance = this;

		m_points.Sort (CompareCheckpoints);
	}

	void Start() {
		if (ContinueFromSave) {
			// Restores the mementos, then moves the character to the checkpoint whose m_index
			// matches the saved index. If none matches, the character is not moved.
			CurrCheckPointIndex = MgrSave.GetLastCheckpoint();
			Debug.Log("CheckPoint Index::"+ CurrCheckPointIndex);
			OnLevelRestore(null);
			Debug.Log("Total counts:: " + m_points.Count);
			for(int i = 0; i < m_points.Count ; i++){
				Debug.Log("Count points:: " + m_points[i].m_index + " number:: " + i);
				if(CurrCheckPointIndex == m_points[i].m_index){
					Debug.Log("In and setting " + m_points[i].transform.position);
					MgrCharacter.Instance.activeCharacter.GetComponent<CharacterInit>().SpawnAtCheckpoint( m_points[i].transform.position, m_points[i].m_facingAngle);
					break;
				}
			}
		}
	}
	void OnEnable() {
		Messenger.Listen(typeof(MessageCheckpointReached), OnCheckpointReached);
		Messenger.Listen(typeof(MessageLevelRestore), OnLevelRestore);
	}
	
	void OnDisable() {
		Messenger.Remove(typeof(MessageCheckpointReached), OnCheckpointReached);
		Messenger.Remove(typeof(MessageLevelRestore), OnLevelRestore);
	}

	public void Reset() {
		// Clears the checkpoint list and the mementos but not the saveables. This class refills
		// m_points only in Awake.
		m_currPoint = 0;
		ContinueFromSave = false;

		m_points.Clear ();
		m_mementos.Clear ();
	}

	public void SaveMemento(string name, MementoBase memento) {
		// Replaces any memento already stored under the same name.
		if( m_mementos.ContainsKey (name) ) {
			m_mementos.Remove(name);
		}
		m_mementos.Add (name, memento);
		
	}

	public void GoToNextCheckpoint() {
		// At index 0 this moves to the first checkpoint in the list. Otherwise it takes the entry
		// after the current one. If the current checkpoint is last or not found, it falls back to
		// the first: with indices 0, 1 and 2, starting at 2 moves to 0.
		Checkpoint nextPoint = m_points[0];
		if( m_currPoint > 0 ) {
			bool bNextOne = false;
			foreach(Checkpoint cp in m_points ) {
				if( bNextOne ) {
					nextPoint = cp;
					break;
				}
				if( cp.m_index == m_currPoint ) {
					bNextOne = true;
				}
			}
		}
		// Only x and z come from the checkpoint. The character keeps its height, and it is moved
		// through its rigidbody.
		Vector3 pos = MgrCharacter.Instance.activeCharacter.transform.position;
		pos.x = nextPoint.transform.position.x;
		pos.z = nextPoint.transform.position.z;
		MgrCharacter.Instance.activeCharacter.rigidbody.position = pos;
		m_currPoint = nextPoint.m_index;
		
		StartCoroutine( SaveOneFrameLater() );
	}
	
	public void GoToPrevCheckpoint() {
		if( m_currPoint == 0 ) return;
		
		bool bNextOne = false;
		Checkpoint prev = m_points[0];
		// Walks backward and takes the entry just before the current one. If the current
		// checkpoint is first or not found, it falls back to the first checkpoint.
		for(int i = m_points.Count - 1; i >= 0; --i) {
			if (bNextOne) {
				prev = m_points[i];
				break;
			}
			if( m_points[i].m_index == m_currPoint ) {
				bNextOne = true;
			}
		}
		
		Vector3 pos = MgrCharacter.Instance.activeCharacter.transform.position;
		pos.x = prev.transform.position.x;
		pos.z = prev.transform.position.z;
		MgrCharacter.Instance.activeCharacter.rigidbody.position = pos;
		m_currPoint = prev.m_index;
		
		StartCoroutine( SaveOneFrameLater() );
	}

	public Checkpoint GetCurrentCheckpoint() {
		foreach (Checkpoint cp in m_points) {
			if(cp.m_index == CurrCheckPointIndex){
				Debug.Log(cp.m_index);
				return cp;
			}
		}
		return null;
	}

	void OnCheckpointReached(Message m) {
		MessageCheckpointReached msg = (MessageCheckpointReached)m;
		m_currPoint = msg.Index;

		StartCoroutine( SaveOneFrameLater() );
	}

	void OnLevelRestore(Message m) {
		// An index of -1 is treated as having no checkpoint to restore.
		if( m_currPoint != -1 ) {
			// first checkpoint also the level start, don't restore
			if( m_currPoint > 0 ) {
				RestoreStringToMemento( MgrSave.GetSaveablesString() );
			}

			foreach (KeyValuePair<string, MementoBase> pair in m_mementos) {
				SaveableFromCheckpoint saveable;
				if (m_saveables.TryGetValue (pair.Key, out saveable)) {
					GameObject gobToRestore = saveable.gameObject;
					pair.Value.RestoreGob (ref gobToRestore);
				} else {
					Debug.LogError("[MgrCheckpoint] CANNOT FIND KEY: " + pair.Key);
				}
			}
		}
		else {
			Debug.Log ("No last checkpoint found.");
		}
	}

	IEnumerator SaveOneFrameLater() {
		// Serializing after a one-frame yield captures the mementos as they stand on the next
		// frame, not at the moment of the call.
		yield return 0;
		// save system
		int i = 0, count = m_mementos.Count;
		string strToSave = string.Empty;
		foreach (KeyValuePair<string, MementoBase> pair in m_mementos) {
			strToSave += pair.Key + DELIMITER_FIELD;
			strToSave += pair.Value.SaveAsString();
			++i;
			if( i < count ) {
				strToSave += DELIMITER_OBJ;
			}
		}
		MgrSave.SaveCheckPoint(MgrLevel.LEVELS[Application.loadedLevelName], m_currPoint, strToSave);
	}

	// Restore all saveables' Memento
	private void RestoreStringToMemento(string strSaved) {
		Debug.Log (strSaved);
		// Entries whose key has no registered saveable are logged and skipped. For the rest, the
		// stored memento is replaced by one rebuilt from the saveable's type, its transform and
		// the saved data.
		string[] separatedData = strSaved.Split( new char[] { DELIMITER_OBJ } );
		foreach (string item in separatedData) {
			string[] strKeyValuePair = item.Split( new char[] { DELIMITER_FIELD } );
			string key = strKeyValuePair[0];
			if( m_saveables.ContainsKey( key ) ) {
				MementoBase newMemento = MementoBase.CreateMemento(m_saveables[key].m_type, m_saveables[key].transform);
				newMemento.RestoreFromString( strKeyValuePair[1] );
				m_mementos.Remove(key);
				m_mementos.Add(key, newMemento);
			}
			else {
				Debug.LogError("[MgrCheckpoint] Failed restoring: " + key);
			}
		}
	}

	static int CompareCheckpoints( Checkpoint x, Checkpoint y ) {
		// The negative, zero or positive difference orders checkpoints ascending by m_index.
		return x.m_index - y.m_index;
	}

}
