// Stand-in of the Unity engine: only what the game's code uses.
namespace UnityEngine
{
	// Backed by System.Random.
	public static class Random
	{
		static System.Random s_Random = new System.Random();

		// 0..1, both inclusive.
		public static float value { get { return s_Random.Next(0, 16777217) / 16777216f; } }

		// min..max, both inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min inclusive, max exclusive; min when they are equal.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + (long)(s_Random.NextDouble() * ((long)max - min)));
			return (int)(max + 1 + (long)(s_Random.NextDouble() * ((long)min - max)));
		}
	}
}
