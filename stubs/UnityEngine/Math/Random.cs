// Stand-in for the engine (UnityEngine): Random, the engine's seedable random numbers.
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _random = new System.Random();

		public static void InitState(int seed)
		{
			_random = new System.Random(seed);
		}

		// Inclusive of both 0 and 1, as the engine's is.
		private static float value => _random.Next(0, 0x1000001) / (float)0x1000000;

		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				return (int)(minInclusive + (long)(_random.NextDouble() * ((long)maxExclusive - minInclusive)));
			}
			if (minInclusive > maxExclusive)
			{
				return (int)(minInclusive - (long)(_random.NextDouble() * ((long)minInclusive - maxExclusive)));
			}
			return minInclusive;
		}
	}
}
