// Stand-in of the Unity engine (UnityEngine): Drawn, one thing the last frame showed (stand-in only, not Unity's).
namespace UnityEngine
{
	public class Drawn
	{
		public string kind;
		public string content;
		public Rect rect;
	}
}
