// Stand-in for the Unity engine (UnityEngine.Random), written from the scripts' calls.
namespace UnityEngine
{
	/// <summary>
	/// One xorshift128 generator for every draw; InitState(seed) makes the draws repeat.
	/// </summary>
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random() { InitState(System.Environment.TickCount); }

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>
		/// From 0 to 1, both ends included.
		/// </summary>
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		/// <summary>
		/// max included.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		/// <summary>
		/// max excluded; when max is not above min, min.
		/// </summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return (int)(min + (long)(Next() % (uint)((long)max - min)));
		}
	}
}
