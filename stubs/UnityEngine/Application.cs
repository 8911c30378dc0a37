// Stand-in of the Unity engine (UnityEngine): Application, scene loading (done by Runtime at the end of the frame), OpenURL (logged) and the data folder.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// The data folder, set by the host; PlayerPrefs and logs live there.
		public static string persistentDataPath { get; set; }

		// Replaces the scene at the end of the frame, keeping the DontDestroyOnLoad objects.
		public static void LoadLevel(string name)
		{
			Runtime.LoadLevel(name);
		}

		// Adds the scene at the end of the frame; the operation is then done.
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			return Runtime.LoadLevelAdditive(levelName);
		}

		// No browser: the url is appended as a line to urls.log in the data folder.
		public static void OpenURL(string url)
		{
			// With no data folder set the url is dropped, where Unity opens it.
			if (persistentDataPath == null)
				return;
			Directory.CreateDirectory(persistentDataPath);
			File.AppendAllText(Path.Combine(persistentDataPath, "urls.log"), url + "\n");
		}
	}
}
