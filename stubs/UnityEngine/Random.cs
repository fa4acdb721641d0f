// Stand-in for the Unity engine, written for this project: Random (math).
namespace UnityEngine
{
	public sealed class Random
	{
		const int DefaultSeed = 12345;
		const int ValueSteps = 1 << 24;

		static System.Random s_Generator = new System.Random(DefaultSeed);

		Random()
		{
		}

		public static void InitState(int seed)
		{
			s_Generator = new System.Random(seed);
		}

		// Uniform in [0, 1], both ends included.
		public static float value
		{
			get { return s_Generator.Next(0, ValueSteps + 1) / (float)ValueSteps; }
		}

		public static float Range(float min, float max)
		{
			float t = value;
			return min + (max - min) * t;
		}

		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			if (min < max)
				return (int)(min + s_Generator.NextInt64((long)max - min));
			return (int)(min - s_Generator.NextInt64((long)min - max));
		}
	}
}
