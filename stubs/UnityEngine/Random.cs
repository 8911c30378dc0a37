// Stand-in of the Unity engine (UnityEngine): Random, a seedable generator so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(System.Environment.TickCount);

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// max exclusive; min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? min + rng.Next(max - min) : min;
		}

		// both ends inclusive, as in Unity.
		public static float Range(float min, float max)
		{
			return min + (float)rng.NextDouble() * (max - min);
		}
	}
}
