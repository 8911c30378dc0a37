// Stand-in of the Unity engine (UnityEngine): GUIStyle, GUIStyleState and GUIContent; CalcSize uses a fixed text metric.
namespace UnityEngine
{
	public class GUIStyle
	{
		const float FONT_LINE_HEIGHT = 80f;

		static GUIStyle s_None;

		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public TextAnchor alignment;
		public bool wordWrap;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			font = other.font;
			normal.textColor = other.normal.textColor;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			alignment = other.alignment;
			wordWrap = other.wordWrap;
		}

		public static GUIStyle none
		{
			get
			{
				if (s_None == null)
					s_None = new GUIStyle();
				return s_None;
			}
		}

		// Line height 80 px, each character half as wide as the line is high.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content.text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines)
				longest = Mathf.Max(longest, line.Length);
			return new Vector2(longest * FONT_LINE_HEIGHT * 0.5f + padding.left + padding.right, lines.Length * FONT_LINE_HEIGHT + padding.top + padding.bottom);
		}
	}

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}
}
