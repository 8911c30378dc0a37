// Drives the program as a player does, through the host's own commands. Each start loads the program
// anew in its own load context, as a new process would: the game keeps its state in statics.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

static class Play
{
	public static string data;
	static MethodInfo run;
	static Program program;

	/// <summary>
	/// Collectible context; the program's own assemblies load from the test folder, while System
	/// and xunit fall back to the default context so their types are shared.
	/// </summary>
	class Program : AssemblyLoadContext
	{
		public Program() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name.StartsWith("System") || name.Name.StartsWith("xunit") || !File.Exists(path) ? null : LoadFromAssemblyPath(path);
		}
	}

	// Starts the program anew on a new data folder (or the given one) and lets it settle.
	public static void Start(string folder = null, string store = null)
	{
		// Kept in data so a later Start(Play.data) reopens the same prefs, as a relaunch would.
		data = folder ?? Path.Combine(Path.GetTempPath(), "lexigo-" + Path.GetRandomFileName());
		program = new Program();
		System.Type player = program.LoadFromAssemblyName(new AssemblyName("Host")).GetType("Host.Player");
		run = player.GetMethod("Run");
		// The account store defaults to a file beside the data folder.
		player.GetMethod("Start").Invoke(null, new object[] { data, 1, store ?? data + ".store.json" });
		Do("wait 1");
	}

	public static string Do(string command)
	{
		return (string)run.Invoke(null, new object[] { command });
	}

	// Calls a static method of the running program (e.g. the billing stand-in's test-only call).
	public static object Call(string assembly, string type, string method, params object[] args)
	{
		return Type(assembly, type).GetMethod(method).Invoke(null, args);
	}

	// A type of the running program, to read by reflection what the screen draws only as images.
	public static System.Type Type(string assembly, string type)
	{
		return program.LoadFromAssemblyName(new AssemblyName(assembly)).GetType(type);
	}

	public static string Screen()
	{
		return Do("screen");
	}

	public static bool Shows(string text)
	{
		// Matching the quoted text whole, so "Play" does not match "Play Again".
		return Screen().Contains("\"" + text + "\"");
	}

	// Taps the middle of the n-th drawn text or texture that reads as given.
	public static void Tap(string content, int nth = 0)
	{
		// nth counts matches in drawing order; the assert names the missing content.
		MatchCollection m = Regex.Matches(Screen(), "^\\w+ \"" + Regex.Escape(content) + "\" at (-?[\\d.]+),(-?[\\d.]+) size ([\\d.]+)x([\\d.]+)$", RegexOptions.Multiline);
		Assert.True(m.Count > nth, "not on screen: " + content);
		GroupCollection g = m[nth].Groups;
		// The tap goes to the middle: left + width / 2, top + height / 2.
		float x = Number(g[1].Value) + Number(g[3].Value) / 2, y = Number(g[2].Value) + Number(g[4].Value) / 2;
		// Invariant culture keeps '.' as decimal point whatever the machine's locale.
		Do(string.Format(CultureInfo.InvariantCulture, "tap {0} {1}", x, y));
	}

	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// A saved preference of this data folder, as PlayerPrefs wrote it.
	public static string Pref(string key)
	{
		// Reads the file on each call, so it sees only what the program has written; quoted or
		// bare values, null when the key is absent.
		Match m = Regex.Match(File.ReadAllText(Path.Combine(data, "PlayerPrefs.json")), "\"" + Regex.Escape(key) + "\":\\s*\"?([^\",}]*)");
		return m.Success ? m.Groups[1].Value : null;
	}

	// From a new start to Home, offline: the hello popup's NO.
	public static void ToHome()
	{
		Start();
		Tap("NO");
		Do("wait 2");
	}
}
