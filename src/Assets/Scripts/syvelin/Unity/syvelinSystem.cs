/*
 * Polls the screen size and one on-screen keyboard each frame and reports them through static
 * callbacks. OpenTouchScreenKeyboard stores the callback and the opening text in static fields.
 * Each Update of a component instance then reports edits as Active and the end as Done or Cancel,
 * clearing the keyboard first. Screen size is tracked per instance, and every change calls
 * onScreenChangedCallback.
 */
using UnityEngine;

// System component: frame rate, screen size and its change notices, touch mode, on-screen keyboard.
namespace syvelin.Unity
{
	public class syvelinSystem : MonoBehaviour
	{
		public enum EKeybordAction
		{
			Active,
			DoneWithoutConfirm,
			Done,
			Cancel
		}

		public delegate void syvelinOnKeyboardCallback(EKeybordAction eAction, string strText);

		static syvelinOnScreenChangedCallback _onScreenChangedCallback = null;
		static TouchScreenKeyboard _keyboard = null;
		static syvelinOnKeyboardCallback _keyboardCallback = null;
		static string _keyboardText = string.Empty;
		/// <summary>
		/// Text at opening, returned on Cancel instead of the edited text.
		/// </summary>
		static string _keyboardTextOpen = string.Empty;
		/// <summary>
		/// Starting at 0 makes the first Update report the current size.
		/// </summary>
		int _screenWidth = 0;
		int _screenHeight = 0;

		public static int frameRate { get { return Application.targetFrameRate; } set { Application.targetFrameRate = value; } }
		public static int width { get { return Screen.width; } }
		public static int height { get { return Screen.height; } }
		public static bool isTouch { get { return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android; } }
		public static syvelinOnScreenChangedCallback onScreenChangedCallback { get { return _onScreenChangedCallback; } set { _onScreenChangedCallback = value; } }

		public static void OpenTouchScreenKeyboard(syvelinOnKeyboardCallback callback, string text, string placeholder, TouchScreenKeyboardType type, bool secure, bool alert, bool multiline, bool autocorrection)
		{
			_keyboardCallback = callback;
			_keyboardText = _keyboardTextOpen = text;
			_keyboard = TouchScreenKeyboard.Open(text, type, autocorrection, multiline, secure, alert, placeholder);
		}

		/// <summary>
		/// Closes without a Cancel or Done report. The callback hears DoneWithoutConfirm only when
		/// the flag is set; otherwise it is dropped.
		/// </summary>
		public static void CloseTouchScreenKeyboard(bool bDoneWithoutConfirm)
		{
			if (_keyboard == null)
			{
				return;
			}
			_keyboard.active = false;
			string strText = _keyboard.text;
			syvelinOnKeyboardCallback callback = _keyboardCallback;
			_keyboard = null;
			_keyboardCallback = null;
			if (bDoneWithoutConfirm && callback != null)
			{
				callback(EKeybordAction.DoneWithoutConfirm, strText);
			}
		}

		void Awake()
		{
			useGUILayout = false;
		}

		void Start()
		{
		}

		void Update()
		{
			if (_screenWidth != Screen.width || _screenHeight != Screen.height)
			{
				_screenWidth = Screen.width;
				_screenHeight = Screen.height;
				if (_onScreenChangedCallback != null)
				{
					_onScreenChangedCallback(_screenWidth, _screenHeight);
				}
			}

			if (_keyboard != null)
			{
				update_keyboard();
			}
		}

		void update_keyboard()
		{
			TouchScreenKeyboard keyboard = _keyboard;
			syvelinOnKeyboardCallback callback = _keyboardCallback;
			if (keyboard.wasCanceled)
			{
				// The fields are cleared before the callback runs, so a callback that opens a new
				// keyboard is not undone.
				_keyboard = null;
				_keyboardCallback = null;
				if (callback != null)
				{
					callback(EKeybordAction.Cancel, _keyboardTextOpen);
				}
				return;
			}
			// Text changes are checked before done, so the last edit is reported as Active before
			// Done.
			if (keyboard.text != _keyboardText)
			{
				_keyboardText = keyboard.text;
				if (callback != null)
				{
					callback(EKeybordAction.Active, _keyboardText);
				}
			}
			if (keyboard.done)
			{
				_keyboard = null;
				_keyboardCallback = null;
				if (callback != null)
				{
					callback(EKeybordAction.Done, keyboard.text);
				}
			}
		}
	}
}
