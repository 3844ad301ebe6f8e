using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton built once by the static constructor, so Awake and its key bindings run exactly once,
/// on first use of the class.
/// </summary>
public sealed class MgrInput {
	#region Fields and Singleton Instance
	static readonly MgrInput instance;
	private bool m_bHasController;						// Enable Xbox 360 Controller ?
	private List<InputScheme> m_activeSchemes = new List<InputScheme>();
	private Dictionary<InputKey, bool> m_bIsInputDisabled = new Dictionary<InputKey, bool>();
	private bool m_bAllInputDisabled;
	#endregion	// Fields

	#region Singleton Constructor
	// Prevent compiler from creating default constructor and mark it for lazy instantiation.
	private MgrInput() {
		Awake();
	}

	// Static constructor provides thread safety guarantees.
	static MgrInput() {
		instance = new MgrInput();
	}

	/// <summary>
	/// Fetches singleton instance of input manager.
	/// </summary>
	/// <value>The instance.</value>
	public static MgrInput Instance {
		get {
			return instance;
		}
	}
	#endregion

	public bool hasController {
		get { return m_bHasController; }
		set { m_bHasController = value; }
	}

	/// <summary>
	/// Sets the default key assignments.
	/// </summary>
	private void Awake() {
		// Add keyboard scheme.
		InputScheme scheme = new InputScheme();
		// Only joysticks whose name contains "Xbox 360" enable the controller scheme; detection
		// happens only here and in ControllerDetected.
		if (Input.GetJoystickNames().Length > 0) {
			foreach (string str in Input.GetJoystickNames()) {
				if (str.Contains("Xbox 360")) {
					m_bHasController = true;
					break;
				}
			}
		}

		scheme.AssignKey(InputKey.Up, KeyCode.UpArrow);
		scheme.AssignKey(InputKey.Down, KeyCode.DownArrow);
		scheme.AssignKey(InputKey.Left, KeyCode.LeftArrow);
		scheme.AssignKey(InputKey.Right, KeyCode.RightArrow);
		scheme.AssignKey(InputKey.Interact, KeyCode.Space);
		scheme.AssignKey(InputKey.Shadow_Echo_Mode, KeyCode.LeftControl);
		// Space is bound to Interact, Shadow_Echo_Toggle and GUI_Accept, so one press reports all
		// three.
		scheme.AssignKey(InputKey.Shadow_Echo_Toggle, KeyCode.Space);
		scheme.AssignKey(InputKey.Pause, KeyCode.Escape);
		scheme.AssignKey(InputKey.GUI_Accept, KeyCode.Space);
		scheme.AssignKey(InputKey.GUI_Cancel, KeyCode.Escape);

		// Add keyboard WASD scheme.
		InputScheme schemeWASD = new InputScheme();
		schemeWASD.AssignKey(InputKey.Up, KeyCode.W);
		schemeWASD.AssignKey(InputKey.Down, KeyCode.S);
		schemeWASD.AssignKey(InputKey.Left, KeyCode.A);
		schemeWASD.AssignKey(InputKey.Right, KeyCode.D);
		schemeWASD.AssignKey(InputKey.Shadow_Echo_Mode, KeyCode.RightControl);
		schemeWASD.AssignKey(InputKey.GUI_Accept, KeyCode.Return);

		m_activeSchemes.Add(schemeWASD);

		// Xbox 360 Controller scheme
		if (m_bHasController) {
			InputSchemeController controllerScheme = new InputSchemeController();
			controllerScheme.AssignKey(InputKey.Interact, KeyCode.JoystickButton0);
			controllerScheme.AssignKey(InputKey.Shadow_Echo_Mode, KeyCode.JoystickButton5);
			controllerScheme.AssignKey(InputKey.Shadow_Echo_Toggle, KeyCode.JoystickButton0);
			controllerScheme.AssignKey(InputKey.Pause, KeyCode.JoystickButton7);
			controllerScheme.AssignKey(InputKey.GUI_Accept, KeyCode.JoystickButton0);
			controllerScheme.AssignKey(InputKey.GUI_Cancel, KeyCode.JoystickButton1);
			m_activeSchemes.Add(controllerScheme);
		}

		// Any scheme that binds a key makes it report as pressed, so list order only decides which
		// scheme is asked first.
		m_activeSchemes.Add(scheme);

		// set all elements in input disabled dictionary to false
		foreach (InputKey key in System.Enum.GetValues(typeof(InputKey))) {
			// Every InputKey value gets an entry, so the lookups in the GetInput methods never
			// meet a missing key.
			m_bIsInputDisabled.Add(key, false);
		}

		// Hiding the cursor is a side effect of the first access to Instance.
		Screen.showCursor = false;
	}

	/// <summary>
	/// Each call appends another controller scheme and leaves m_bHasController unchanged.
	/// </summary>
	public void ControllerDetected() {
		InputSchemeController controllerScheme = new InputSchemeController();
		controllerScheme.AssignKey(InputKey.Interact, KeyCode.JoystickButton0);
		controllerScheme.AssignKey(InputKey.Shadow_Echo_Mode, KeyCode.JoystickButton5);
		controllerScheme.AssignKey(InputKey.Shadow_Echo_Toggle, KeyCode.JoystickButton0);
		controllerScheme.AssignKey(InputKey.Pause, KeyCode.JoystickButton7);
		controllerScheme.AssignKey(InputKey.GUI_Accept, KeyCode.JoystickButton0);
		controllerScheme.AssignKey(InputKey.GUI_Cancel, KeyCode.JoystickButton1);
		m_activeSchemes.Add(controllerScheme);
	}

	/// <summary>
	/// Called within mono update()
	/// check for all input events
	/// </summary>
	public void DoUpdate() {
		//check for input events
		foreach (InputScheme scheme in m_activeSchemes) {
			// Only InputSchemeController instances get a per-frame UpdateGetAxis call.
			if (scheme is InputSchemeController) {
				((InputSchemeController)scheme).UpdateGetAxis();
			}
		}
	}

	/// <summary>
	/// accessor for the boolean m_bHasController.
	/// </summary>
	public bool IsUsingController {
		get {
			return m_bHasController;
		}
	}

	/// <summary>
	/// Disables input for the specified key.
	/// </summary>
	/// <param name="inputType">Input key type.</param>
	public void DisableInput(InputKey inputType) {
		m_bIsInputDisabled[inputType] = true;
	}

	/// <summary>
	/// Clears only the per-key flag; input stays blocked while DisableAllInput is in effect.
	/// </summary>
	public void EnableInput(InputKey inputType) {
		m_bIsInputDisabled[inputType] = false;
	}

	public void DisableAllInput() {
		m_bAllInputDisabled = true;
	}

	public void EnableAllInput() {
		m_bAllInputDisabled = false;
	}

	/// <summary>
	/// Determines whether given key is currently being pressed for any input scheme.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public bool GetInput(InputKey key) {
		// Either a per-key disable or the global disable returns false before any scheme is
		// checked.
		if (m_bIsInputDisabled[key] || m_bAllInputDisabled) {
			return false;
		}

		foreach (InputScheme scheme in m_activeSchemes) {
			if (scheme.IsKey(key)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Determines whether given key was just pressed for any given input scheme.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public bool GetInputDown(InputKey key) {
		if (m_bIsInputDisabled[key] || m_bAllInputDisabled) {
			return false;
		}

		foreach (InputScheme scheme in m_activeSchemes) {
			if (scheme.IsKeyDown(key)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Determines whether given key was just released for any given scheme.
	/// </summary>
	/// <param name="key"></param>
	/// <returns></returns>
	public bool GetInputUp(InputKey key) {
		if (m_bIsInputDisabled[key] || m_bAllInputDisabled) {
			return false;
		}

		foreach (InputScheme scheme in m_activeSchemes) {
			if (scheme.IsKeyUp(key)) {
				return true;
			}

		}

		return false;
	}
	public bool GetAnyInput() {
		if (m_bAllInputDisabled) { return false; }

		// Keys disabled one by one are skipped, so they never count as any input; each call checks
		// every scheme against every InputKey value.
		foreach (InputScheme scheme in m_activeSchemes) {
			foreach (InputKey key in System.Enum.GetValues(typeof(InputKey))) {
				if (!m_bIsInputDisabled[key] && scheme.IsKey(key)) {
					return true;
				}
			}
		}

		return false;
	}

	public bool GetAnyInputDown() {
		if (m_bAllInputDisabled) { return false; }

		foreach (InputScheme scheme in m_activeSchemes) {
			foreach (InputKey key in System.Enum.GetValues(typeof(InputKey))) {
				if (!m_bIsInputDisabled[key] && scheme.IsKeyDown(key)) {
					return true;
				}
			}
		}

		return false;
	}

	public bool GetAnyInputUp() {
		if (m_bAllInputDisabled) { return false; }

		foreach (InputScheme scheme in m_activeSchemes) {
			foreach (InputKey key in System.Enum.GetValues(typeof(InputKey))) {
				if (!m_bIsInputDisabled[key] && scheme.IsKeyUp(key)) {
					return true;
				}
			}
		}

		return false;
	}
}
