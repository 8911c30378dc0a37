// Stand-in of the Unity engine (UnityEngine): GUI, immediate-mode drawing recorded into Runtime.drawn instead of drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		static List<Vector2> groups = new List<Vector2>();

		public static Color color = Color.white;

		public static Matrix4x4 matrix = Matrix4x4.identity;

		// Offset of the innermost group, in the coordinates GUI.matrix applies to.
		internal static Vector2 offset
		{
			get { return groups.Count == 0 ? new Vector2() : groups[groups.Count - 1]; }
		}

		public static void BeginGroup(Rect position)
		{
			groups.Add(offset + new Vector2(position.x, position.y));
		}

		public static void EndGroup()
		{
			groups.RemoveAt(groups.Count - 1);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			if (color.a == 0f || string.IsNullOrEmpty(text))
				return;
			Record("text", text, position);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			DrawTexture(position, image, ScaleMode.StretchToFill);
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode)
		{
			if (color.a == 0f || image == null)
				return;
			Record("texture", image.name, position);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			if (color.a == 0f || image == null)
				return;
			Record("texture", image.name, position);
		}

		// Adds what a draw shows: its rect moved by the groups, then both corners through GUI.matrix.
		internal static void Record(string kind, string content, Rect position)
		{
			Vector2 o = offset;
			Vector3 a = matrix.MultiplyPoint3x4(new Vector3(position.x + o.x, position.y + o.y, 0f));
			Vector3 b = matrix.MultiplyPoint3x4(new Vector3(position.xMax + o.x, position.yMax + o.y, 0f));
			Rect r = new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
			if (r.width == 0f || r.height == 0f)
				return;
			Runtime.drawn.Add(new Drawn { kind = kind, content = content, rect = r });
		}
	}
}
