// Stand-in for UnityEngine.Random: pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random m_random = new System.Random();

		public static float value { get { return (float)m_random.NextDouble(); } }

		/// <summary>
		/// Max is never returned here, whereas Unity's float Range includes it.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * (float)m_random.NextDouble(); }

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return m_random.Next(min, max);
		}
	}
}
