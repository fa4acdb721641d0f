// Stand-in for the Unity engine, written for this project: Random (math).
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		const int DefaultSeed = 12345;
		const int ValueSteps = 1 << 24;

		static int s_Seed = DefaultSeed;
		static System.Random s_Generator = new System.Random(DefaultSeed);

		Random()
		{
		}

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			s_Seed = seed;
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

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				while (true)
				{
					Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
					if (p.sqrMagnitude <= 1f)
						return p;
				}
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float sqr = p.sqrMagnitude;
					if (sqr <= 1f && sqr > 1e-6f)
						return p / Mathf.Sqrt(sqr);
				}
			}
		}

		public static Quaternion rotation
		{
			get { return rotationUniform; }
		}

		public static Quaternion rotationUniform
		{
			get
			{
				double u1 = s_Generator.NextDouble();
				double u2 = s_Generator.NextDouble() * 2.0 * Math.PI;
				double u3 = s_Generator.NextDouble() * 2.0 * Math.PI;
				double a = Math.Sqrt(1.0 - u1);
				double b = Math.Sqrt(u1);
				return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
			}
		}
	}
}
