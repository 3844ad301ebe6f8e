// Stand-in for UnityEngine.Debug (Unity is not on this machine): messages go to Host.Log; the gizmo lines draw nothing.

namespace UnityEngine
{
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Host.Log(Text(message)); }
		public static void LogWarning(object message) { Host.Log("Warning: " + Text(message)); }
		public static void LogError(object message) { Host.Log("Error: " + Text(message)); }

		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
	}
}
