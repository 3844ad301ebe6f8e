/*
 * Singleton that runs shadow echo mode: it keeps echoable objects sorted nearest-first from the
 * active character, tracks the selected one and lets the player cycle through them. Start slows
 * time, locks movement, switches the effects camera to echo settings and disables Interact.
 * DoUpdate handles selection each frame, and Stop casts the selected echo's shadow and undoes the
 * rest. Echo meshes and outlines are tracked so CleanUpEchoes can remove them.
 */
using UnityEngine;
using System.Collections.Generic;


public sealed class MgrShadowEcho {

	/// <summary>
	/// Bloom threshold and noise values: Stop applies the plain pair, Start the ECHO pair.
	/// </summary>
	public const float BLOOM = 0.2f;
	public const float BLOOMECHO = 0.1f;
	public const float NOISE = 0f;
	public const float NOISEECHO = 0.5f;
	public const string CAMERA_EFFECTS_NAME = "[10] Camera Effects";

	private static readonly MgrShadowEcho instance = new MgrShadowEcho();

	public static MgrShadowEcho Instance { get { return instance; } }

	MgrShadowEcho() {
		Awake();
	}

	bool m_bIsShadowEchoMode;
	bool m_bIsSelected;
	List<GameObject> m_echoableObjs;
	/// <summary>
	/// Selection index: 0 to Count-1 picks an object, Count is an empty slot in the toggle cycle,
	/// and -1 means no selection after a removal.
	/// </summary>
	int m_index;
	/// <summary>
	/// Neither Awake nor Reset sets this, so it stays 0 until TimeScale is assigned; Start copies
	/// it into Time.timeScale.
	/// </summary>
	float m_timeScale;
	List<GameObject> m_shadowEchoMesh;
	List<GameObject> m_shadowEchoOutlines;


	void Awake() {
		m_shadowEchoMesh = new List<GameObject>();
		m_shadowEchoOutlines = new List<GameObject>();
		Reset();
	}

	public List<GameObject> GobShadowMesh {
		get {
			return m_shadowEchoMesh;
		}
		set {
			m_shadowEchoMesh = value;
		}
	}

	public float TimeScale {
		set {
			m_timeScale = Mathf.Clamp(value, 0f, 1f);
		}
	}

	public bool IsInActiveMode {
		get {
			return m_bIsShadowEchoMode;
		}
	}

	public GameObject CurrentSelection {
		get {
			if ((m_index < m_echoableObjs.Count) && (m_index >= 0)) {
				return m_echoableObjs [m_index];
			} else {
				return null;
			}
		}
	}

	public void Reset() {
		if (m_echoableObjs == null) {
			m_echoableObjs = new List<GameObject>();
		} else {
			m_echoableObjs.Clear();
		}
		m_index = 0;
		m_bIsShadowEchoMode = false;
		m_bIsSelected = false;
	}

	public void DoUpdate() {
		if (m_bIsShadowEchoMode && m_echoableObjs.Count > 0) {
			// On the first frame with candidates, select the nearest one (index 0) and turn the
			// character toward it with the height difference removed.
			if (!m_bIsSelected) {
				m_index = 0;
				m_echoableObjs[m_index].GetComponent<ShadowEcho>().SetSelectedFlash();
				m_bIsSelected = true;
				CharacterMove character = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>();
				Vector3 targetPos = m_echoableObjs [m_index].transform.position;
				targetPos.y = character.transform.position.y;
				character.OverrideDirectionToFace(targetPos - character.transform.position);
			}

			if (MgrInput.Instance.GetInputDown(InputKey.Shadow_Echo_Toggle)) {
				if (m_index < m_echoableObjs.Count) {
					m_echoableObjs[m_index].GetComponent<ShadowEcho>().SetUnselectedFlash();
				}
				// The cycle includes one empty slot: with two objects the index goes 0, 1, 2 (none
				// highlighted), then back to 0.
				m_index++;
				if (m_index > m_echoableObjs.Count) {
					m_index = 0;
				}
				if (m_index < m_echoableObjs.Count) {
					m_echoableObjs[m_index].GetComponent<ShadowEcho>().SetSelectedFlash();
					CharacterMove character = MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>();
					Vector3 targetPos = m_echoableObjs [m_index].transform.position;
					Vector3 faceDir = targetPos - character.transform.position;
					faceDir = Math3D.ProjectVectorOnPlane(Vector3.up, faceDir);
					character.OverrideDirectionToFace(faceDir);
				}
			}
		}
	}

	public void Start() {
		m_bIsShadowEchoMode = true;
		Time.timeScale = m_timeScale;
		new MessageShadowEchoMode(m_bIsShadowEchoMode);
		MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>().movable = false;

		// Only the camera whose name exactly matches CAMERA_EFFECTS_NAME is changed; other cameras
		// keep their effects.
		Camera[] cameras = Camera.allCameras;
		foreach (Camera cam in cameras) {
			if (cam.name == CAMERA_EFFECTS_NAME) {
				cam.GetComponent<BloomAndLensFlares>().bloomThreshhold = MgrShadowEcho.BLOOMECHO;
				cam.GetComponent<NoiseAndGrain>().generalIntensity = MgrShadowEcho.NOISEECHO;
				cam.GetComponent<NoiseAndGrain>().blackIntensity = MgrShadowEcho.NOISEECHO;
				cam.GetComponent<NoiseAndGrain>().midGrey = MgrShadowEcho.NOISEECHO;
				cam.GetComponent<NoiseAndGrain>().whiteIntensity = MgrShadowEcho.NOISEECHO;
				cam.GetComponent<NoiseAndGrain>().intensityMultiplier = MgrShadowEcho.NOISEECHO;
			}
		}
		MgrInput.Instance.DisableInput(InputKey.Interact);
	}

	public void Stop() {
		// This must run before Reset, which empties the list and would leave CurrentSelection
		// null.
		if (CurrentSelection != null) {
			CurrentSelection.GetComponent<ShadowEcho>().CastShadow();
		}

		Reset();
		Time.timeScale = 1f;
		// Reset has cleared the flag, so this message carries false.
		new MessageShadowEchoMode(m_bIsShadowEchoMode);
		MgrCharacter.Instance.activeCharacter.GetComponent<CharacterMove>().movable = true;
		
		Camera[] cameras = Camera.allCameras;
		foreach (Camera cam in cameras) {
			if (cam.name == CAMERA_EFFECTS_NAME) {
				cam.GetComponent<BloomAndLensFlares>().bloomThreshhold = MgrShadowEcho.BLOOM;
				cam.GetComponent<NoiseAndGrain>().generalIntensity = MgrShadowEcho.NOISE;
				cam.GetComponent<NoiseAndGrain>().blackIntensity = MgrShadowEcho.NOISE;
				cam.GetComponent<NoiseAndGrain>().midGrey = MgrShadowEcho.NOISE;
				cam.GetComponent<NoiseAndGrain>().whiteIntensity = MgrShadowEcho.NOISE;
				cam.GetComponent<NoiseAndGrain>().intensityMultiplier = MgrShadowEcho.NOISE;
			}
		}
		MgrInput.Instance.EnableInput(InputKey.Interact);
	}

	/// <summary>
	/// Insertion keeps the list sorted by each object's distance to the active character, measured
	/// during this call; duplicates are ignored. If the new object lands at or before m_index, the
	/// index shifts so the same object stays selected. For example, [A 2 m, B 5 m] with B selected
	/// (1), plus C at 3 m, gives [A, C, B] and index 2.
	/// </summary>
	public void AddShadowEchoable(GameObject gob) {
		if (!m_echoableObjs.Contains(gob)) {
			if (m_echoableObjs.Count > 0) {
				Vector3 charPos = MgrCharacter.Instance.activeCharacter.transform.position;
				float newDistance = Vector3.Distance(charPos, gob.transform.position);
				int i = 0;
				for (; i < m_echoableObjs.Count; i++) {
					float oldDistance = Vector3.Distance(charPos, m_echoableObjs [i].transform.position);
					if (newDistance < oldDistance) {
						m_echoableObjs.Insert(i, gob);
						if (i <= m_index) {
							m_index++;
						}
						break;
					}
				}
				// After an Insert, Count has grown past i, so this appends only when no entry was
				// farther than the new object.
				if (i == m_echoableObjs.Count) {
					m_echoableObjs.Add(gob);
				}
			} else {
				m_echoableObjs.Add(gob);
			}
		}
	}

	public void RemoveShadowEchoable(GameObject gob) {
		if (m_echoableObjs.Contains(gob)) {
			// Removing the selected object, or any removal while the index is out of range, drops
			// the selection; with m_bIsSelected false, DoUpdate picks index 0 again on its next
			// frame.
			if ((m_index >= m_echoableObjs.Count) || (m_index < 0) || (m_echoableObjs[m_index] == gob)) {
				m_bIsSelected = false;
				m_index = -1;
			} else if (m_echoableObjs.IndexOf(gob) < m_index) {
				m_index--;
			}
			m_echoableObjs.Remove(gob);
			gob.GetComponent<ShadowEcho>().SetUnselectedFlash();
			if (m_echoableObjs.Count == 0) {
				m_bIsSelected = false;
				m_index = -1;
			}
		}
	}


	/// <summary>
	/// Adds the outline object.
	/// All outline objects created by shadow echoes are tracked
	/// for easier clean up.
	/// </summary>
	/// <param name="outline">Outline.</param>
	public void AddOutlineObject(GameObject outline) {
		m_shadowEchoOutlines.Add(outline);
	}

	public void CleanUpEchoes() {
		CleanUpEchoes(false);
	}

	/// <summary>
	/// bFast picks RemoveFast over Remove for each ShadowEchoMesh, skipping null entries; the list
	/// is then emptied and the outlines destroyed.
	/// </summary>
	public void CleanUpEchoes(bool bFast) {
		foreach (GameObject obj in Instance.GobShadowMesh) {
			if (obj != null) {
				ShadowEchoMesh echoMesh = obj.GetComponent<ShadowEchoMesh>();
				if (echoMesh != null) {
					if (!bFast) {
						echoMesh.Remove();
					} else {
						echoMesh.RemoveFast();
					}
				}
			}
		}
		Instance.GobShadowMesh.Clear();

		Instance.ClearOutline();
	}

	void ClearOutline() {
		foreach (GameObject obj in m_shadowEchoOutlines) {
			GameObject.Destroy(obj);
		}
		m_shadowEchoOutlines.Clear();
	}
}
