// Stand-in for the Unity engine: Random, seedable by the host.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		/// <summary>Host side (not Unity API): restarts the sequence from a seed.</summary>
		public static void SeedForHost(int seed) { rng = new System.Random(seed); }

		public static float value { get { return (float)rng.NextDouble(); } }

		/// <summary>Excludes max.</summary>
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static Vector3 onUnitSphere
		{
			get
			{
				while (true)
				{
					var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					float m = v.sqrMagnitude;
					if (m > 1e-4f && m <= 1f)
						return v / Mathf.Sqrt(m);
				}
			}
		}
	}
}
