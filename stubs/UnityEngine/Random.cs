// Stand-in for UnityEngine's Random (Unity is not on this machine): a seeded System.Random, so runs are deterministic.
namespace UnityEngine
{
	public static class Random
	{
		const int DefaultSeed = 0;
		static int s_seed = DefaultSeed;
		static System.Random s_rng = new System.Random(DefaultSeed);

		public static void InitState(int newSeed)
		{
			s_seed = newSeed;
			s_rng = new System.Random(newSeed);
		}

		// [0, 1]
		public static float value { get { return (float)(s_rng.Next(0, 16777217) / 16777216.0); } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max excluded; with min > max the result is in (max, min], as Unity.
		public static int Range(int min, int max)
		{
			if (min < max) return min + s_rng.Next(max - min);
			if (min > max) return min - s_rng.Next(min - max);
			return min;
		}

		internal static void ResetState() { InitState(DefaultSeed); }
	}
}
