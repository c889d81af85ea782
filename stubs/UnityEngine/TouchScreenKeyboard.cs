// Stand-in for UnityEngine.TouchScreenKeyboard: the on-screen keyboard, typed into by the player.
namespace UnityEngine
{
	public enum TouchScreenKeyboardType
	{
		Default,
		ASCIICapable,
		NumbersAndPunctuation,
		URL,
		NumberPad,
		PhonePad,
		NamePhonePad,
		EmailAddress
	}

	public class TouchScreenKeyboard
	{
		internal static TouchScreenKeyboard s_current;
		bool m_active;

		TouchScreenKeyboard(string text)
		{
			this.text = text ?? "";
			m_active = true;
		}

		/// <summary>
		/// Every option argument is ignored and only the starting text is kept, whereas Unity uses
		/// them to configure the native keyboard.
		/// </summary>
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default, bool autocorrection = true, bool multiline = false, bool secure = false, bool alert = false, string textPlaceholder = "")
		{
			s_current = new TouchScreenKeyboard(text);
			return s_current;
		}

		public static bool visible { get { return s_current != null && s_current.m_active; } }

		public string text { get; set; }
		public bool done { get; private set; }
		public bool wasCanceled { get; private set; }

		public bool active
		{
			get { return m_active; }
			set { m_active = value; }
		}

		internal static bool Type(string text)
		{
			if (!visible)
				return false;
			s_current.text = text;
			return true;
		}

		internal static bool Finish(bool cancel)
		{
			if (!visible)
				return false;
			if (cancel)
				s_current.wasCanceled = true;
			else
				s_current.done = true;
			s_current.m_active = false;
			return true;
		}

		internal static void Reset()
		{
			s_current = null;
		}
	}
}
