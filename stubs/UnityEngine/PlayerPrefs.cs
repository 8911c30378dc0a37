// Stand-in of the Unity engine (UnityEngine): PlayerPrefs, kept in <persistentDataPath>/PlayerPrefs.json (read on first use, written on Save).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Keeps preferences in memory, loaded lazily from a JSON file in the data folder and written
	/// back only on Save, where Unity uses a platform store.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		public static bool HasKey(string key)
		{
			return Prefs().ContainsKey(key);
		}

		public static int GetInt(string key)
		{
			object v;
			return Prefs().TryGetValue(key, out v) && v is int ? (int)v : 0;
		}

		public static void SetInt(string key, int value)
		{
			Prefs()[key] = value;
		}

		public static string GetString(string key)
		{
			object v;
			return Prefs().TryGetValue(key, out v) && v is string ? (string)v : "";
		}

		public static void SetString(string key, string value)
		{
			Prefs()[key] = value;
		}

		public static void DeleteKey(string key)
		{
			Prefs().Remove(key);
		}

		public static void Save()
		{
			string path = FilePath();
			if (path == null)
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(Prefs()));
		}

		static string FilePath()
		{
			string dir = Application.persistentDataPath;
			return dir == null ? null : Path.Combine(dir, "PlayerPrefs.json");
		}

		// Loaded lazily, again whenever the data folder has changed.
		static Dictionary<string, object> Prefs()
		{
			string path = FilePath();
			if (prefs != null && path == loadedFrom)
				return prefs;
			prefs = new Dictionary<string, object>();
			loadedFrom = path;
			// Every JSON number is read back as a 32-bit int, and anything else as a string.
			if (path != null && File.Exists(path))
				foreach (KeyValuePair<string, JsonElement> e in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
					prefs[e.Key] = e.Value.ValueKind == JsonValueKind.Number ? (object)e.Value.GetInt32() : e.Value.GetString();
			return prefs;
		}

		internal static void Reset()
		{
			prefs = null;
			loadedFrom = null;
		}
	}
}
