// Stand-in of the Unity engine (UnityEngine): Screen, its size in pixels as the host sets it (1280x720 landscape unless set).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;

		public static int height { get; set; } = 720;
	}
}
