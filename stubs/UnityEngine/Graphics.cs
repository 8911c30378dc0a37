// Stand-in of the Unity engine (UnityEngine): Graphics.DrawTexture, recorded like a GUI draw (the material's alpha fades it).
namespace UnityEngine
{
	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat)
		{
			if (texture == null || (mat != null && mat.color.a == 0f))
				return;
			GUI.Record("texture", texture.name, screenRect);
		}
	}
}
