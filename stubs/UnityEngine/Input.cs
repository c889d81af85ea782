// Stand-in for UnityEngine.Input: the mouse as fed by the player (no wheel, no touches).
namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public int tapCount { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static Vector3 s_mousePosition;
		static bool[] s_button = new bool[3];
		static bool[] s_down = new bool[3];
		static bool[] s_up = new bool[3];
		static float s_scroll;
		static Touch[] s_touches = new Touch[0];

		public static Vector3 mousePosition { get { return s_mousePosition; } }
		public static bool multiTouchEnabled { get; set; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static bool GetMouseButton(int button)
		{
			return s_button[button];
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_down[button];
		}

		public static bool GetMouseButtonUp(int button)
		{
			return s_up[button];
		}

		/// <summary>
		/// No code here sets s_scroll to anything but 0, so the wheel axis always reads 0, and any
		/// other name gives 0. Unity instead throws for an axis missing from its input settings.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse ScrollWheel")
				return s_scroll;
			return 0f;
		}

		internal static void SetMousePosition(Vector3 position)
		{
			s_mousePosition = position;
		}

		internal static void SetMouseButton(int button, bool pressed)
		{
			if (s_button[button] == pressed)
				return;
			s_button[button] = pressed;
			if (pressed)
				s_down[button] = true;
			else
				s_up[button] = true;
		}

		internal static void EndFrame()
		{
			for (int i = 0; i < 3; i++)
				s_down[i] = s_up[i] = false;
			s_scroll = 0f;
		}

		internal static void Reset()
		{
			EndFrame();
			for (int i = 0; i < 3; i++)
				s_button[i] = false;
			s_mousePosition = Vector3.zero;
			s_touches = new Touch[0];
			multiTouchEnabled = false;
		}
	}
}
