// Stand-in for UnityEngine.Time (Unity is not on this machine): simulated time that Host.Step advances,
// scaled by timeScale; inside fixed steps deltaTime is fixedDeltaTime and time is the fixed time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time, s_fixedTime, s_unscaledTime;
		static float s_deltaTime;
		static float s_timeScale = 1f;
		static float s_fixedDeltaTime = 0.02f;
		static int s_frameCount;

		internal static void Reset()
		{
			s_time = s_fixedTime = s_unscaledTime = 0;
			s_deltaTime = 0f;
			s_timeScale = 1f;
			s_fixedDeltaTime = 0.02f;
			s_frameCount = 0;
		}

		internal static void BeginFrame(float frameTime)
		{
			s_frameCount++;
			s_unscaledTime += frameTime;
			s_deltaTime = frameTime * s_timeScale;
			s_time += s_deltaTime;
		}

		public static float deltaTime { get { return Host.s_inFixed ? s_fixedDeltaTime : s_deltaTime; } }
		public static float time { get { return (float)(Host.s_inFixed ? s_fixedTime : s_time); } }
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static int frameCount { get { return s_frameCount; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_fixedDeltaTime; }
			set { s_fixedDeltaTime = value; }
		}
	}
}
