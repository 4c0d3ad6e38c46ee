// Stand-in for Unity's UnityEngine.Random (engine replacement, see README).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		// Between 0 and 1, both included.
		public static float value
		{
			get { return (float)(generator.Next() / (double)(int.MaxValue - 1)); }
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = generator.NextDouble() * 2.0 * Math.PI;
				double radius = Math.Sqrt(generator.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max excluded; with max < min the result lies in (max, min]; with max == min it is min.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return (int)(min + generator.NextInt64((long)max - min));
			}
			if (min > max)
			{
				return (int)(min - generator.NextInt64((long)min - max));
			}
			return min;
		}
	}
}
