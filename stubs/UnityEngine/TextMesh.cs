// Stand-in for UnityEngine.TextMesh: 3D text with plain fixed-advance glyph metrics.
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public enum TextAlignment
	{
		Left,
		Center,
		Right
	}

	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}

	public sealed class TextMesh : Component
	{
		public TextMesh()
		{
			text = "";
			characterSize = 1f;
			lineSpacing = 1f;
			tabSize = 4f;
			richText = true;
			color = Color.white;
		}

		public string text { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public float characterSize { get; set; }
		public float lineSpacing { get; set; }
		public float offsetZ { get; set; }
		public float tabSize { get; set; }
		public bool richText { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Color color { get; set; }

		internal string plainText
		{
			get
			{
				string s = text ?? "";
				return richText ? Regex.Replace(s, "<[^>]*>", "") : s;
			}
		}

		internal bool LocalBounds(out Vector3 min, out Vector3 max)
		{
			string s = plainText;
			// A font size of zero counts as 10 here, whereas Unity then uses the size set on the
			// imported font.
			float unit = characterSize * (fontSize > 0 ? fontSize : 10) / 10f;
			string[] lines = s.Split('\n');
			int longest = 0;
			foreach (string l in lines)
				longest = System.Math.Max(longest, l.Length);
			float w = s.Length == 0 ? 0f : longest * 0.6f * unit;
			float h = s.Length == 0 ? 0f : unit + (lines.Length - 1) * unit * lineSpacing;
			int a = (int)anchor;
			float x = a % 3 == 0 ? 0f : (a % 3 == 1 ? -w * 0.5f : -w);
			float y = a / 3 == 0 ? -h : (a / 3 == 1 ? -h * 0.5f : 0f);
			min = new Vector3(x, y, offsetZ);
			max = new Vector3(x + w, y + h, offsetZ);
			return true;
		}
	}
}
