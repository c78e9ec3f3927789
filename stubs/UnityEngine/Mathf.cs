// Stand-in for UnityEngine.Mathf, Random, Keyframe and AnimationCurve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int f) { return Math.Abs(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		/// <summary>
		/// NextDouble stays below 1, so the float Range built on it never returns max itself, while
		/// Unity's float Range can.
		/// </summary>
		static readonly System.Random generator = new System.Random();

		// Integer range: max exclusive.
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }

		// Float range: max inclusive.
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// Holds its keys in time order.
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(keys ?? new Keyframe[0]);
			// A key at a time already present goes after the existing one and its index is
			// returned. With keys at 0 and 1, adding one at 1 gives index 2, where Unity adds
			// nothing and returns -1.
			int index = list.FindIndex(k => k.time > key.time);
			if (index < 0) index = list.Count;
			list.Insert(index, key);
			keys = list.ToArray();
			return index;
		}
	}
}
