using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MgrGUI : MonoBehaviour {
	private static MgrGUI m_instance;

	// Persists when loading new scene?
	public bool m_persistToNextScreen;
	// GUI camera
	private Camera m_guiCam;
	// Starting GUI screen
	public GUIScreen m_startingScreen;
	// Screen loaded when the game pauses (Main.TogglePause)
	public GUIScreen m_pauseScreen;

	// GUI objects that made the MgrGUI root
	private GameObject m_root;
	// GUI stack
	private Stack<GUIScreen> m_guiStack = new Stack<GUIScreen>();

	// Used for calculating view port
	private Vector2 m_defaultResolution = new Vector2(1366, 768);
	private Vector2 m_defaultAspectRatio = new Vector2(16, 9);  // 1.777

	public string m_idAudioUiMove = "audioUiMove";
	public string m_idAudioUiSelect = "audioUiSelect";
	private TriggerBase m_triggerBase;
	private TriggerElement m_teAudioUiMove;
	private TriggerElement m_teAudioUiSelect;

	private void Awake() {
		// Destroy other instances
		if (m_instance && Application.isPlaying) {
			if (m_instance.m_persistToNextScreen) {
				Destroy(gameObject);
				m_instance.m_persistToNextScreen = false;
				return;
			} else {
				Destroy(m_instance.gameObject);
			}
		}

		m_instance = this;

		if (Camera.main.aspect == 1.25f) {
			m_defaultAspectRatio.x = 5;
			m_defaultAspectRatio.y = 4;
		} else if (Camera.main.aspect == 1.3333334f) {
			m_defaultAspectRatio.x = 4;
			m_defaultAspectRatio.y = 3;
		} else if (Camera.main.aspect == 1.5f) {
			m_defaultAspectRatio.x = 3;
			m_defaultAspectRatio.y = 2;
		} else if (Camera.main.aspect == 1.6f) {
			m_defaultAspectRatio.x = 16;
			m_defaultAspectRatio.y = 10;
		} else if (Camera.main.aspect == 1.7777778f) {
			m_defaultAspectRatio.x = 16;
			m_defaultAspectRatio.y = 9;
		}

		if (m_persistToNextScreen) {
			DontDestroyOnLoad(gameObject);
		}
	}

	public static MgrGUI Instance {
		get {
			if (m_instance == null) {
				GameObject go = GameObject.Find("GUI");
				if (go != null) {
					m_instance = go.GetComponent<MgrGUI>();
				}
			}

			return m_instance;
		}
	}

	/// <summary>
	/// Gets the root that GUI objects have been parented to.
	/// Use this if you wish to apply a visual effect on all GUI.
	/// </summary>
	/// <returns>The root gameobject.</returns>
	public GameObject GetRoot() {
		return m_root;
	}

	/// <summary>
	/// Adds a GUI gameobject to the MgrGUI.
	/// This will make all gameobjects of type 'GUIScreen' become children
	/// of this manager for organizational purposes and makes functionality easier
	/// (ie a layer can have an effect rendered instead of fading code or something and
	/// it only need to be applied once to the 'root').
	/// </summary>
	/// <param name="guiGob">A gameobject that has the type GUIScreen.</param>
	public void Add(GameObject guiGob) {
		CreateRoot();
		guiGob.transform.parent = m_root.transform;
		guiGob.layer = LayerMask.NameToLayer("GUI");
	}

	private void Start() {
		Reset();

		m_triggerBase = GetComponent<TriggerBase>();
		m_teAudioUiMove = new TriggerElement(m_idAudioUiMove);
		m_teAudioUiSelect = new TriggerElement(m_idAudioUiSelect);

		if (Application.isPlaying) {
			if (m_startingScreen != null) {
				LoadScreen(m_startingScreen);
			}
		}
	}

	/// <summary>
	/// Loads a screen. A screen is one of the following types:
	/// * Screen - Screy types are a full screen replacement. Once another screen is on deck,
	/// it will become unavailable to switch back to.
	/// * PopUp - PopUp types are a pop up window. Once another screen is on deck,
	/// the popup window will still be available to switch back to.
	/// * Frame - Frame types are a frame - for example the HUD will
	/// always be rendered. It is not meant to be 'swapped' with anyone else, but a new screen
	/// can be pushed on to the stack (like a popup would: return to previous screen after this becomes available,
	/// it wont be destroyed).
	/// </summary>
	/// <param name="screen">Screen.</param>
	public void LoadScreen(GUIScreen screen) {
		if (screen == null) {
			return;
		}

		switch (screen.m_type) {
		case GUIScreenType.Screen:
			screen.gameObject.SetActive(true);
			screen.OnScreenStart();

			if (m_guiStack.Count > 0) {
				GUIScreen tmpScreen = m_guiStack.Pop();
				tmpScreen.OnScreenExit();
				tmpScreen.gameObject.SetActive(false);
			}

			m_guiStack.Push(screen);
			break;

		case GUIScreenType.PopUp:
			screen.gameObject.SetActive(true);
			screen.OnScreenStart();

			if (m_guiStack.Count > 0) {
				m_guiStack.Peek().OnScreenExit();
			}

			m_guiStack.Push(screen);
			break;

		case GUIScreenType.Frame:
			screen.OnScreenStart();

			m_guiStack.Push(screen);
			break;
		}
	}

	/// <summary>
	/// Back out of a pop up screen. Cannot back out of a full screen. All other screens
	/// will be destroyed.
	/// </summary>
	public void Back() {
		if (m_guiStack.Count > 0) {
			switch (m_guiStack.Peek().m_type) {
			case GUIScreenType.Screen:
				Debug.LogWarning("Can't back out of a screen. Load a different screen instead. Did you want this to be a pop up or frame?");
				break;

			case GUIScreenType.PopUp:
				GUIScreen tmpScreen = m_guiStack.Pop();
				tmpScreen.OnScreenExit();
				tmpScreen.gameObject.SetActive(false);

				if (m_guiStack.Count > 0) {
					m_guiStack.Peek().OnScreenRegainFocus();
				}
				break;

			case GUIScreenType.Frame:
				tmpScreen = m_guiStack.Pop();
				tmpScreen.OnScreenExit();

				if (m_guiStack.Count > 0) {
					m_guiStack.Peek().OnScreenRegainFocus();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Unloads all screens.
	/// </summary>
	public void UnloadAllScreens() {
		while (m_guiStack.Count > 0) {
			GUIScreen screen = m_guiStack.Pop();
			screen.gameObject.SetActive(false);
		}
	}

	private void Update() {
		if (ScreenLoading.hasFinished && m_guiStack.Count > 0) {
			m_guiStack.Peek().UpdateInput();
		}
	}

	/// <summary>
	/// Gets the GUI camera.
	/// </summary>
	/// <returns>The GUI camera.</returns>
	public Camera GetGUICam() {
		return m_guiCam;
	}

	/// <summary>
	/// Gets the default resolution.
	/// </summary>
	/// <returns>The default resolution.</returns>
	public Vector2 GetDefaultRes() {
		return m_defaultResolution;
	}

	/// <summary>
	/// Gets the view port. This simply calculates the minimum resolution
	/// for the game to render GUI. Essentially calculates a new 'default resolution'.
	/// </summary>
	/// <returns>The view port.</returns>
	public Vector2 GetViewPort() {
		Vector2 viewPort = new Vector2(m_guiCam.pixelWidth, m_guiCam.pixelHeight);
		viewPort.y = (viewPort.x / m_defaultAspectRatio.x) * m_defaultAspectRatio.y;
		return viewPort;
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	public void Reset() {
		m_guiCam = GetComponentInChildren<Camera>();
		m_root = GameObject.Find("/GUI/Root");
		CreateRoot();
	}

	/// <summary>
	/// Gets the view port offset (do camera.transform.localPosition += this).
	/// </summary>
	/// <returns>The view port offset.</returns>
	public Vector3 GetViewPortOffset() {
		return new Vector3(0, 0, (m_guiCam.pixelHeight - GetViewPort().y) / 2);
	}

	private void CreateRoot() {
		if (m_root == null) {
			m_root = new GameObject("Root");
			m_root.transform.parent = transform;
			m_root.layer = LayerMask.NameToLayer("GUI");
		}
	}

	public void PlayAudioMove() {
		m_triggerBase.Fire(m_teAudioUiMove);
	}

	public void PlayAudioSelect() {
		m_triggerBase.Fire(m_teAudioUiSelect);
	}
}
