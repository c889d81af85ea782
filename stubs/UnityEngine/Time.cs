// Stand-in for UnityEngine.Time: frame times measured in real time.
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		static Stopwatch s_clock = Stopwatch.StartNew();
		static double s_last;
		static float s_time;
		static float s_deltaTime;
		static int s_frameCount;

		public static float deltaTime { get { return s_deltaTime; } }
		public static float time { get { return s_time; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

		internal static void BeginFrame()
		{
			double now = s_clock.Elapsed.TotalSeconds;
			// The raw wall-clock gap is used, without Unity's timeScale scaling or
			// maximumDeltaTime cap.
			s_deltaTime = s_frameCount == 0 ? 0f : (float)(now - s_last);
			s_last = now;
			s_time += s_deltaTime;
			s_frameCount++;
		}

		internal static void Reset()
		{
			s_time = 0f;
			s_deltaTime = 0f;
			s_frameCount = 0;
		}
	}
}
