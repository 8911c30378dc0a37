// Stand-in of the Unity engine (UnityEngine): SystemInfo, the device identifier.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get { return "headless-device"; }
		}
	}
}
