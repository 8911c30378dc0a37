// The host's reusable part: registers the scenes, starts the game and runs one command at a time.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Host
{
	public static class Player
	{
		// Frames run after each input so that presses, releases and their effects register.
		const int SETTLE = 5;

		// ZENMERIX_STORE as the process was given it (Start sets it for every run).
		static readonly string givenStore = Environment.GetEnvironmentVariable("ZENMERIX_STORE");

		// Starts the game anew: data folder, account store (ZENMERIX_STORE, default beside the data folder), seed.
		public static void Start(string dataDir, int seed, string store = null)
		{
			Runtime.Reset();
			Runtime.frameTime = 1f / 30f;
			Runtime.resourcesPath = FindResources();
			dataDir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(dataDir);
			Application.persistentDataPath = dataDir;
			if (store == null)
				store = givenStore ?? Path.Combine(Path.GetDirectoryName(dataDir), "zenmerix.json");
			// Stored as an absolute path, so a later change of working directory cannot move it.
			Environment.SetEnvironmentVariable("ZENMERIX_STORE", Path.GetFullPath(store));
			Screen.width = 1280;
			Screen.height = 720;
			// Seeded before Boot loads, so its random draws repeat for the same seed.
			UnityEngine.Random.InitState(seed);

			Runtime.RegisterScene("Boot", () => new GameObject("Boot").AddComponent<Boot>());
			Runtime.RegisterScene("Home", () =>
			{
				GameObject g = new GameObject("Home");
				g.AddComponent<Camera>();
				g.AddComponent<Home>();
			});
			Board<Game>("Game");
			Board<Casual>("Casual");
			Board<Tutorial>("Tutorial");
			Application.LoadLevel("Boot");
		}

		// An orthographic camera carrying the scene's component; the board rows (world y 22, 16.35, 10.7)
		// lie below the top bar, between the left panel and the boosts, horizontally placed by the game itself.
		static void Board<T>(string name) where T : MonoBehaviour
		{
			Runtime.RegisterScene(name, () =>
			{
				GameObject g = new GameObject(name);
				Camera cam = g.AddComponent<Camera>();
				// A half-height of 17 around y 19.5 shows world y 2.5 to 36.5.
				cam.orthographicSize = 17f;
				g.transform.position = new Vector3(0f, 19.5f, -100f);
				g.AddComponent<T>();
			});
		}

		static string FindResources()
		{
			// The build folder and its parents are searched before the working directory and its
			// parents.
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string path = Path.Combine(d.FullName, "Assets", "Resources");
					if (Directory.Exists(path))
						return path;
				}
			}
			throw new DirectoryNotFoundException("Assets/Resources not found above " + AppContext.BaseDirectory);
		}

		// Runs one command (tap, drag, key, type, wait, screen); returns what it prints.
		public static string Run(string command)
		{
			string[] a = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
				return string.Empty;
			// tap and drag need a point, key and wait one argument; all but a key's name are numbers
			if (a.Length < (a[0] == "tap" || a[0] == "drag" ? 3 : a[0] == "key" || a[0] == "wait" ? 2 : 1))
				return "missing arguments: " + command.Trim() + "\n";
			float number;
			// Numbers are checked up front, so the Number calls below cannot throw.
			for (int i = 1; i < a.Length && (a[0] == "tap" || a[0] == "drag" || a[0] == "wait"); i++)
				if (!float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
					return "not a number: " + a[i] + "\n";
			switch (a[0])
			{
			case "tap":
				Press(Number(a[1]), Number(a[2]));
				Frames(1);
				Release();
				Frames(SETTLE);
				return string.Empty;
			case "drag":
				Press(Number(a[1]), Number(a[2]));
				Frames(1);
				// Later coordinates are taken in pairs, one frame each. An odd trailing value is
				// ignored.
				for (int i = 3; i + 1 < a.Length; i += 2)
				{
					Move(Number(a[i]), Number(a[i + 1]));
					Frames(1);
				}
				Release();
				Frames(SETTLE);
				return string.Empty;
			case "key":
				switch (a[1])
				{
				case "escape": Input.PressKey(KeyCode.Escape); break;
				case "left": Input.PressKey(KeyCode.LeftArrow); break;
				case "right": Input.PressKey(KeyCode.RightArrow); break;
				default: return "unknown key " + a[1] + "\n";
				}
				Frames(SETTLE);
				return string.Empty;
			case "type":
				if (TouchScreenKeyboard.current == null)
					return "no keyboard open\n";
				// Drops the word "type"; a bare "type" sets empty text.
				TouchScreenKeyboard.current.text = command.Trim().Substring(4).Trim();
				TouchScreenKeyboard.current.done = true;
				Frames(SETTLE);
				return string.Empty;
			case "wait":
				// Example: wait 0.5 at 1/30 s per frame runs 15 frames.
				Frames((int)Math.Round(Number(a[1]) / Runtime.frameTime));
				return string.Empty;
			case "screen":
				return Screenshot();
			}
			return "unknown command " + a[0] + "\n";
		}

		static float Number(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// GUI pixels from the top left to Input.mousePosition (from the bottom left).
		static void Move(float x, float y)
		{
			// Example: y 100 on the 720-pixel screen becomes 620.
			Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
		}

		static void Press(float x, float y)
		{
			Move(x, y);
			Input.SetMouseButton(true);
		}

		static void Release()
		{
			Input.SetMouseButton(false);
		}

		static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
				Runtime.Step();
		}

		// The last frame: texts and textures with their rectangles, 3D objects with their centres.
		static string Screenshot()
		{
			StringBuilder sb = new StringBuilder();
			if (Runtime.drawn != null)
			{
				foreach (Drawn d in Runtime.drawn)
				{
					Rect r = d.rect;
					if (d.kind == "object")
						sb.AppendFormat(CultureInfo.InvariantCulture, "object {0} at {1:0},{2:0}\n", Quote(d.content), r.x + r.width / 2, r.y + r.height / 2);
					else
						sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1} at {2:0},{3:0} size {4:0}x{5:0}\n", d.kind, Quote(d.content), r.x, r.y, r.width, r.height);
				}
			}
			return sb.ToString();
		}

		static string Quote(string s)
		{
			// Backslashes are escaped first so the escapes added next are not doubled.
			return "\"" + (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";
		}
	}
}
