// Stand-in for UnityEngine.Input and KeyCode (Unity is not on this machine): the host says which keys are held
// (Host.SetKeys, from the next frame on) and sets axes and joystick names; GetKeyDown / GetKeyUp compare with the previous frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55,
		Alpha8 = 56, Alpha9 = 57, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102,
		G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110,
		O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118,
		W = 119, X = 120, Y = 121, Z = 122, Delete = 127, Keypad0 = 256, Keypad1 = 257, Keypad2 = 258,
		Keypad3 = 259, Keypad4 = 260, Keypad5 = 261, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265, KeypadEnter = 271,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280,
		PageDown = 281, F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286, F6 = 287, F7 = 288,
		F8 = 289, F9 = 290, F10 = 291, F11 = 292, F12 = 293, RightShift = 303, LeftShift = 304, RightControl = 305,
		LeftControl = 306, RightAlt = 307, LeftAlt = 308, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, JoystickButton0 = 330, JoystickButton1 = 331,
		JoystickButton2 = 332, JoystickButton3 = 333, JoystickButton4 = 334, JoystickButton5 = 335, JoystickButton6 = 336, JoystickButton7 = 337, JoystickButton8 = 338, JoystickButton9 = 339,
		JoystickButton10 = 340, JoystickButton11 = 341, JoystickButton12 = 342, JoystickButton13 = 343, JoystickButton14 = 344, JoystickButton15 = 345, JoystickButton16 = 346, JoystickButton17 = 347,
		JoystickButton18 = 348, JoystickButton19 = 349
	}

	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_previous = new HashSet<KeyCode>();
		static HashSet<KeyCode> s_next = new HashSet<KeyCode>();
		internal static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
		internal static string[] s_joysticks = new string[0];

		internal static void Reset()
		{
			s_held.Clear();
			s_previous.Clear();
			s_next.Clear();
			s_axes.Clear();
			s_joysticks = new string[0];
		}

		internal static void SetNext(KeyCode[] keys) { s_next = new HashSet<KeyCode>(keys); }

		internal static void BeginFrame()
		{
			s_previous = s_held;
			s_held = new HashSet<KeyCode>(s_next);
		}

		public static bool GetKey(KeyCode key) { return s_held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_held.Contains(key) && !s_previous.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_held.Contains(key) && s_previous.Contains(key); }

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis the host has not set reads 0 in this stub, where Unity throws an
			// ArgumentException for an axis that is not set up in the Input Manager.
			return s_axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static string[] GetJoystickNames() { return (string[])s_joysticks.Clone(); }
	}
}
