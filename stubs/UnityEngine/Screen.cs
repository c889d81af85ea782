// Stand-in for UnityEngine.Screen: the window size in pixels, set by the player.
namespace UnityEngine
{
	public static class Screen
	{
		static int s_width = 1024;
		static int s_height = 768;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
			fullScreen = fullscreen;
		}
	}
}
