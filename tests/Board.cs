// The board on screen as a player sees it (tile letters and centres from `screen`) and its word list
// (Resources/Words/<NAME>.bytes); drags a word across adjacent tiles as Game.Update accepts it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

static class Board
{
	// Game.adjacents: tiles 0-3, 4-8, 9-12 in three rows
	static readonly int[][] adjacents = {
		new[] {1, 4, 5}, new[] {0, 2, 5, 6}, new[] {1, 3, 6, 7}, new[] {2, 7, 8},
		new[] {0, 5, 9}, new[] {0, 1, 4, 6, 9, 10}, new[] {1, 2, 5, 7, 10, 11}, new[] {2, 3, 6, 8, 11, 12}, new[] {3, 7, 12},
		new[] {4, 5, 10}, new[] {5, 6, 9, 11}, new[] {6, 7, 10, 12}, new[] {7, 8, 11}};

	// Game.FlipPuzzle: the four ways a board is shown (each its own inverse)
	static readonly int[][] flips = {
		new[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12}, new[] {3, 2, 1, 0, 8, 7, 6, 5, 4, 12, 11, 10, 9},
		new[] {9, 10, 11, 12, 4, 5, 6, 7, 8, 0, 1, 2, 3}, new[] {12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0}};

	/// <summary>
	/// Found once, when the class is first used; if no folder is found, the type initializer throws
	/// and every Board call fails.
	/// </summary>
	public static readonly string resources = FindResources();

	// The 13 tiles in tile order: letter and centre (GUI pixels).
	public static List<(char letter, float x, float y)> Tiles()
	{
		var t = Regex.Matches(Play.Screen(), "^object \"Roboto/(\\w)\" at (-?\\d+),(-?\\d+)$", RegexOptions.Multiline)
			.Select(m => (letter: m.Groups[1].Value[0], x: float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), y: float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture)))
			.OrderBy(a => a.y).ToList();
		// Fails when a popup covers the board or a tile is missing from the screen.
		Assert.Equal(13, t.Count);
		// Sorted by y the centres split 4, 5, 4; each row sorted by x gives tiles 0-3, 4-8 and
		// 9-12, the order the adjacents table uses.
		return t.Take(4).OrderBy(a => a.x).Concat(t.Skip(4).Take(5).OrderBy(a => a.x)).Concat(t.Skip(9).OrderBy(a => a.x)).ToList();
	}

	// The shown board's name in the data (the flip of the shown letters that has a word list).
	public static string Name()
	{
		string shown = new string(Tiles().Select(a => a.letter).ToArray());
		// Applying a flip to the shown order undoes it, because each flip is its own inverse; the
		// first result with a word list is the stored board.
		string name = flips.Select(f => new string(f.Select(i => shown[i]).ToArray())).FirstOrDefault(n => File.Exists(System.IO.Path.Combine(resources, "Words", n + ".bytes")));
		Assert.True(name != null, "no word list for board " + shown);
		return name;
	}

	public static string[] Words()
	{
		return Read<string[]>("Words/" + Name());
	}

	public static T Read<T>(string path)
	{
		using (var f = File.OpenRead(System.IO.Path.Combine(resources, path + ".bytes")))
			return (T)new GameDataSerializer().Deserialize(f, null, typeof(T));
	}

	// A path of tiles spelling the word, each next tile adjacent to the last; null if none.
	public static int[] Path(string word)
	{
		// Paths is lazy, so the search stops at the first path found.
		return Paths(word).FirstOrDefault();
	}

	// Every such path (a word with repeated letters may have several).
	public static IEnumerable<int[]> Paths(string word)
	{
		string letters = new string(Tiles().Select(a => a.letter).ToArray());
		return Walk(letters, word, new int[0]);
	}

	static IEnumerable<int[]> Walk(string letters, string word, int[] path)
	{
		if (path.Length == word.Length)
			return new[] { path };
		// The first letter may start on any of the 13 tiles; each later letter must sit on a tile
		// adjacent to the previous one.
		return (path.Length == 0 ? Enumerable.Range(0, 13) : adjacents[path[path.Length - 1]])
			.Where(i => letters[i] == word[path.Length])
			.SelectMany(i => Walk(letters, word, path.Append(i).ToArray()));
	}

	// Presses on the first tile, one frame on each next tile's centre, releases.
	public static void Drag(params int[] path)
	{
		var tiles = Tiles();
		// Invariant culture, so coordinates keep a dot as decimal point on any machine.
		Play.Do("drag " + string.Join(" ", path.Select(i => string.Format(CultureInfo.InvariantCulture, "{0} {1}", tiles[i].x, tiles[i].y))));
	}

	public static void Drag(string word)
	{
		int[] path = Path(word);
		Assert.True(path != null, "not on the board: " + word);
		Drag(path);
	}

	static string FindResources()
	{
		// Walks up from the test binary's folder to the first folder holding Assets/Resources.
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			if (Directory.Exists(System.IO.Path.Combine(d.FullName, "Assets", "Resources")))
				return System.IO.Path.Combine(d.FullName, "Assets", "Resources");
		throw new DirectoryNotFoundException("Assets/Resources");
	}
}
