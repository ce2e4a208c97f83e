// Stand-in for the engine (UnityEngine): Mathf, the engine's float maths helpers.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		/// <summary>
		/// Internal here; Unity's Deg2Rad and Rad2Deg are public constants.
		/// </summary>
		internal const float Deg2Rad = (float)Math.PI * 2f / 360f;
		internal const float Rad2Deg = 1f / Deg2Rad;

		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Abs(float f) => Math.Abs(f);

		public static float Round(float f) => (float)Math.Round(f);

		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;

		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}

		internal static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
	}
}
