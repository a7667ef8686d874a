// Stand-in for the Unity engine's Random (UnityEngine): a seeded System.Random behind the engine's API.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		// 0..1, both ends included.
		public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

		// min inclusive, max exclusive; min when the range is empty.
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

		// min and max both inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
