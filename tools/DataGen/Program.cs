// Data generator: writes Assets/Resources/{Words,Puzzles,Challenges}/*.bytes and the licence notices. Run from the repo root.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using GameSaveData;

/// <summary>
/// For each board it writes the spellable word list and a bonus chain, then the challenge files and
/// notices. ReadWordNet fills gloss, freq and exceptions before any Clue or Freq call, and the two
/// Chain overloads share best, bestscore and nodes.
/// </summary>
static class DataGen
{
	const string RES = "Assets/Resources/";
	const string WN = "/usr/share/wordnet/";
	/// <summary>
	/// The chain search ends once a chain reaches this many entries.
	/// </summary>
	const int MAX_ENTRIES = 13;
	/// <summary>
	/// Longest WordNet definition accepted as a clue.
	/// </summary>
	const int MAX_GLOSS = 80;

	// Game.cs adjacents
	static readonly int[][] adjacents = {
		new int[] {1, 4, 5}, new int[] {0, 2, 5, 6}, new int[] {1, 3, 6, 7}, new int[] {2, 7, 8},
		new int[] {0, 5, 9}, new int[] {0, 1, 4, 6, 9, 10}, new int[] {1, 2, 5, 7, 10, 11}, new int[] {2, 3, 6, 8, 11, 12}, new int[] {3, 7, 12},
		new int[] {4, 5, 10}, new int[] {5, 6, 9, 11}, new int[] {6, 7, 10, 12}, new int[] {7, 8, 11}};

	// slot: class (0 ChallengeData, 1 NumericData, 2 RuleData), category, type, goal, rule, title, description, shortdescription
	static readonly (int cls, int cat, int type, int goal, int rule, string title, string desc, string shortdesc)[][] challenges = {
		new[] {
			(0, 3, 20, 0, 0, "Use", "Use a Bonus Buddy", "a Bonus Buddy"),
			(1, 0, 1, 100, 0, "Score", "points with one word", "100 points with one word"),
			(0, 1, 4, 0, 0, "Spell", "Spell the Bonus word", "the Bonus word"),
			(0, 3, 21, 0, 0, "Use", "Use a Chill Out", "a Chill Out"),
			(0, 1, 12, 0, 0, "Spell", "Spell a word that starts and ends on the same tile", "a word that starts and ends on the same tile"),
			(1, 1, 9, 5, 0, "Spell", "or longer", "a word of 5 letters or more"),
			(1, 0, 0, 250, 0, "Score", "points on one board", "250 points on one board"),
			(1, 1, 5, 5, 0, "Spell", "words on one board", "5 words on one board"),
			(0, 3, 22, 0, 0, "Use", "Use a Skip Board", "a Skip Board"),
			(0, 2, 17, 0, 0, "Clear", "Clear a board with the timer on", "a board with the timer on Red"),
			(1, 1, 10, 2, 0, "Spell", "Spell a word with a multiplier of", "a word with a x2 multiplier"),
			(1, 1, 8, 5, 0, "Spell", "Use in one word", "a word using 5 tiles or more"),
			(0, 3, 23, 0, 0, "Use", "Spell the Bonus word it points to", "a Bonus Buddy and spell the Bonus word"),
			(1, 1, 7, 2, 0, "Spell", "Use one tile in a word", "a word using one tile twice"),
			(0, 2, 16, 0, 0, "Clear", "Clear a board during a", "a board during a Chill Out"),
			(1, 1, 6, 3, 0, "Spell", "words in one Chill Out", "3 words in one Chill Out"),
			(1, 2, 15, 8, 0, "Clear", "Clear a board with at most", "a board with 8 words or fewer")},
		new[] {
			(1, 0, 1, 300, 0, "Score", "points with one word", "300 points with one word"),
			(0, 1, 3, 0, 0, "Spell", "Spell the Bonus word with the timer on", "the Bonus word with the timer on Red"),
			(0, 3, 24, 0, 0, "Use", "Use it with the timer on", "a Skip Board with the timer on Red"),
			(1, 1, 9, 6, 0, "Spell", "or longer", "a word of 6 letters or more"),
			(0, 3, 25, 0, 0, "Use", "Use it with the timer on", "a Chill Out with the timer on Red"),
			(0, 2, 18, 0, 0, "Clear", "Clear a board with the timer on", "a board with the timer on Yellow"),
			(1, 0, 0, 750, 0, "Score", "points on one board", "750 points on one board"),
			(1, 1, 6, 5, 0, "Spell", "words in one Chill Out", "5 words in one Chill Out"),
			(2, 1, 11, 5, 4, "Spell", "using only 4 tiles", "a 5 letter word using only 4 tiles"),
			(0, 2, 19, 0, 0, "Clear", "Clear a board with the timer on", "a board with the timer on Green"),
			(1, 1, 8, 6, 0, "Spell", "Use in one word", "a word using 6 tiles or more"),
			(2, 1, 11, 6, 5, "Spell", "using only 5 tiles", "a 6 letter word using only 5 tiles"),
			(1, 1, 10, 4, 0, "Spell", "Spell a word with a multiplier of", "a word with a x4 multiplier"),
			(1, 2, 15, 5, 0, "Clear", "Clear a board with at most", "a board with 5 words or fewer"),
			(0, 1, 2, 0, 0, "Spell", "Spell the longest word on a board", "the longest word on a board")},
		new[] {
			(1, 0, 1, 1000, 0, "Score", "points with one word", "1000 points with one word"),
			(1, 1, 9, 8, 0, "Spell", "or longer", "a word of 8 letters or more"),
			(1, 2, 14, 8, 0, "Clear", "Clear a board in under", "a board in under 8 seconds"),
			(1, 0, 0, 2000, 0, "Score", "points on one board", "2000 points on one board"),
			(1, 1, 7, 3, 0, "Spell", "Use one tile in a word", "a word using one tile 3 times"),
			(0, 1, 13, 0, 0, "Spell", "Spell a 5 letter palindrome", "a 5 letter palindrome"),
			(1, 1, 8, 8, 0, "Spell", "Use in one word", "a word using 8 tiles or more"),
			(1, 2, 15, 3, 0, "Clear", "Clear a board with at most", "a board with 3 words or fewer"),
			(1, 1, 10, 8, 0, "Spell", "Spell a word with a multiplier of", "a word with a x8 multiplier")}};

	static readonly GameDataSerializer serializer = new GameDataSerializer();
	static readonly Dictionary<string, string> gloss = new Dictionary<string, string>();
	static readonly Dictionary<string, int> freq = new Dictionary<string, int>();

	static void Main()
	{
		// Every 13-capital-letter string literal in PuzzleList.cs, deduplicated and sorted
		// ordinally so output order does not depend on the source.
		string[] boards = Regex.Matches(File.ReadAllText("Assets/src/assets/scripts/PuzzleList.cs"), "\"([A-Z]{13})\"")
			.Select(m => m.Groups[1].Value).Distinct().OrderBy(s => s, StringComparer.Ordinal).ToArray();
		// Keeps only all-lowercase a–z words of 3 to 24 letters, uppercased; capitalised names and
		// words with apostrophes drop out.
		string[] dict = File.ReadAllLines("/usr/share/dict/american-english")
			.Where(w => w.Length >= 3 && w.Length <= 24 && w.All(c => c >= 'a' && c <= 'z'))
			.Select(w => w.ToUpperInvariant()).Distinct().OrderBy(w => w, StringComparer.Ordinal).ToArray();
		ReadWordNet();

		var sizes = new List<int>();
		var entries = new List<int>();
		foreach (string b in boards)
		{
			int bmask = Mask(b);
			// The letter-mask test cheaply drops words using a letter the board lacks before any
			// path is searched; one path from any start is enough.
			string[] words = dict.Where(w => (Mask(w) & ~bmask) == 0 && Enumerable.Range(0, 13).Any(s => Paths(b, w, s, 1).Count > 0)).ToArray();
			Write("Words/" + b, words);
			sizes.Add(words.Length);

			// fewer than 3 entries: also words glossed through their base form (JOYS: joy), then, if Casual could not pick one (no entry k with a letter NAME[k] not rare), 3-letter words too
			Chain(b, words.Where(w => w.Length >= 4 && Clue(w, false) != null).ToArray());
			// The retry also accepts glosses of base forms, and the first chain is kept unless the
			// retry finds more entries.
			if (best.Count < 3)
			{
				var keep = best;
				Chain(b, words.Where(w => w.Length >= 4 && Clue(w, true) != null).ToArray());
				if (keep.Count >= best.Count)
					best = keep;
			}
			if (!RareOk(b, best.Count))
				Chain(b, words.Where(w => Clue(w, true) != null).ToArray());
			if (best.Count == 0)
			{
				// no word from the centre tile: the longest glossed word, wherever it starts (not a chain)
				string w = words.Where(x => Clue(x, true) != null).OrderByDescending(x => x.Length).ThenBy(x => x, StringComparer.Ordinal).First();
				// Paths with max 1 gives the first path found from the first start tile that has
				// one.
				best.Add((w, Enumerable.Range(0, 13).Select(s => Paths(b, w, s, 1)).First(p => p.Count > 0)[0]));
			}
			// indexes holds each path without its first tile; Clue with inflected set still
			// returns an exact gloss first.
			var bonus = best.Select(e => new PuzzleBonus { answer = e.w, question = Clue(e.w, true), indexes = e.p.Skip(1).ToArray() }).ToArray();
			Write("Puzzles/" + b, bonus);
			entries.Add(bonus.Length);
			// Boards that miss a target are listed with their answers; only the fallback entry can
			// start off tile 6.
			if (bonus.Length < 3 || bonus.Any(e => e.answer.Length < 4) || !RareOk(b, bonus.Length))
				Console.WriteLine("board " + b + ": " + string.Join(" ", bonus.Select(e => e.answer)) + (best[0].p[0] != 6 ? " (not from tile 6)" : ""));
		}

		string[] dirs = { "Easy/", "Med/", "Hard/" };
		for (int d = 0; d < 3; d++)
			for (int i = 0; i < challenges[d].Length; i++)
			{
				var c = challenges[d][i];
				// The class number picks the type; goal is set only for the numeric and rule
				// kinds, rule only for the rule kind; e.g. Easy/0 is Use a Bonus Buddy.
				ChallengeData data = c.cls == 0 ? new ChallengeData() : c.cls == 1 ? new NumericData { goal = c.goal } : new RuleData { goal = c.goal, rule = c.rule };
				data.title = c.title;
				data.description = c.desc;
				data.shortdescription = c.shortdesc;
				data.type = c.type;
				data.category = c.cat;
				Write("Challenges/" + dirs[d] + i, data);
			}

		// Existing notice files are overwritten.
		File.Copy("/usr/share/doc/wamerican/copyright", RES + "NOTICE-wamerican.txt", true);
		File.Copy("/usr/share/doc/wordnet-base/copyright", RES + "NOTICE-wordnet.txt", true);

		sizes.Sort();
		// The median is the upper middle for an even count; counts 3, 3 and 5 print "3:2 boards,
		// 5:1 boards".
		Console.WriteLine(boards.Length + " boards; words min " + sizes[0] + ", median " + sizes[sizes.Count / 2] + "; bonus entries " +
			string.Join(", ", entries.GroupBy(n => n).OrderBy(g => g.Key).Select(g => g.Key + ":" + g.Count() + " boards")));
	}

	static void Write(string name, object obj)
	{
		// Output goes under RES with a .bytes ending, and missing folders are created first.
		string path = RES + name + ".bytes";
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (FileStream f = File.Create(path))
			serializer.Serialize(f, obj);
	}

	static int Mask(string w)
	{
		// One bit per letter, A at bit 0; repeats collapse, so ABA gives 3 and letter counts are
		// ignored, which is why Paths is still checked.
		int m = 0;
		foreach (char c in w)
			m |= 1 << (c - 'A');
		return m;
	}

	// Tile paths spelling w from tile start, each step to an adjacent tile (Game.Update), at most max of them
	static List<int[]> Paths(string b, string w, int start, int max)
	{
		var found = new List<int[]>();
		// The start tile must hold the first letter, or the list stays empty.
		if (b[start] == w[0])
			Walk(b, w, new List<int> { start }, found, max);
		return found;
	}

	static void Walk(string b, string w, List<int> path, List<int[]> found, int max)
	{
		// Depth-first search with no visited set, so tiles may repeat, as in words using one tile
		// twice; once found holds max paths, no further branch starts.
		if (path.Count == w.Length)
		{
			found.Add(path.ToArray());
			return;
		}
		foreach (int t in adjacents[path[path.Count - 1]])
			if (found.Count < max && b[t] == w[path.Count])
			{
				path.Add(t);
				Walk(b, w, path, found, max);
				// Removing the last tile restores path for the next neighbour.
				path.RemoveAt(path.Count - 1);
			}
	}

	// Bonus chain: each entry starts where the previous one ended (the first on tile 6); Casual can pick one, more entries, more tiles covered
	static List<(string w, int[] p)> best;
	static int bestscore, nodes;

	static void Chain(string b, string[] cands)
	{
		// Resets the shared results, then searches from tile 6 with only tile 6 marked covered.
		best = new List<(string, int[])>();
		bestscore = -1;
		nodes = 0;
		Chain(b, cands, new List<(string, int[])>(), 6, 1 << 6);
	}

	static void Chain(string b, string[] cands, List<(string w, int[] p)> chain, int start, int cov)
	{
		// Passing RareOk outweighs all else, then each entry counts 100 and each covered tile 1;
		// at most 13 tiles, so coverage never outweighs an entry: two entries covering 7 tiles
		// with RareOk give 10207.
		int score = (RareOk(b, chain.Count) ? 10000 : 0) + chain.Count * 100 + Bits(cov);
		if (score > bestscore)
		{
			// Copied, because chain changes as the search backtracks.
			best = new List<(string, int[])>(chain);
			bestscore = score;
		}
		// The node counter spans the whole search, so after 20000 calls none expands further.
		if (best.Count == MAX_ENTRIES || ++nodes > 20000)
			return;
		var opts = new List<(string w, int[] p, int gain)>();
		foreach (string w in cands)
			if (!chain.Any(e => e.w == w))
			{
				// Up to 64 paths from the current start are tried, keeping the one adding the most
				// uncovered tiles.
				var ps = Paths(b, w, start, 64);
				if (ps.Count > 0)
				{
					int[] p = ps.OrderByDescending(x => Bits(PathMask(x) & ~cov)).First();
					opts.Add((w, p, Bits(PathMask(p) & ~cov)));
				}
			}
		// Branch order: words of 4 or more letters, then words with a tag count, then tile gain,
		// count and alphabet; only the first six branch.
		foreach (var o in opts.OrderByDescending(o => o.w.Length >= 4).ThenByDescending(o => Freq(o.w) > 0).ThenByDescending(o => o.gain).ThenByDescending(o => Freq(o.w)).ThenBy(o => o.w, StringComparer.Ordinal).Take(6))
		{
			chain.Add((o.w, o.p));
			// The next entry must start on this one's last tile.
			Chain(b, cands, chain, o.p[o.p.Length - 1], cov | PathMask(o.p));
			chain.RemoveAt(chain.Count - 1);
			// A full chain ends the search at once.
			if (best.Count == MAX_ENTRIES)
				return;
		}
	}

	// Casual.ReadFile draws k in 0..n-1 until NAME[k] is not rare
	static bool RareOk(string b, int n) => Enumerable.Range(0, n).Any(k => !"XYZJKQ".Contains(b[k]));

	static int PathMask(int[] p) => p.Aggregate(0, (m, t) => m | 1 << t);
	static int Bits(int m) => System.Numerics.BitOperations.PopCount((uint)m);
	/// <summary>
	/// Maps an irregular form to its base from the .exc files; the first listing of a form is kept.
	/// </summary>
	static readonly Dictionary<string, string> exceptions = new Dictionary<string, string>();
	/// <summary>
	/// Pairs of ending and replacement, tried in order, the first with a gloss winning: boxes tries
	/// boxe before box, and berries becomes berry through ies to y.
	/// </summary>
	static readonly string[] suffixes = { "s", "", "ses", "s", "xes", "x", "zes", "z", "ches", "ch", "shes", "sh", "men", "man", "ies", "y", "es", "e", "es", "", "ed", "e", "ed", "", "ing", "e", "ing", "" };

	// the word's WordNet definition, or (inflected) that of its base form by WordNet's exception lists and noun/verb endings
	static string Clue(string word, bool inflected)
	{
		string w = word.ToLowerInvariant();
		// Exact glosses come first; without inflected set nothing else is tried.
		if (gloss.ContainsKey(w) || !inflected)
			return gloss.GetValueOrDefault(w);
		if (exceptions.ContainsKey(w) && gloss.ContainsKey(exceptions[w]))
			return gloss[exceptions[w]];
		for (int i = 0; i < suffixes.Length; i += 2)
			if (w.EndsWith(suffixes[i]) && gloss.ContainsKey(w.Substring(0, w.Length - suffixes[i].Length) + suffixes[i + 1]))
				return gloss[w.Substring(0, w.Length - suffixes[i].Length) + suffixes[i + 1]];
		return null;
	}

	static int Freq(string w) => freq.TryGetValue(w.ToLowerInvariant(), out int n) ? n : 0;

	// WordNet: the first short sense definition (text before the first ';', without parentheses, no word starting like it, nothing offensive), parts of speech by most tagged senses
	static void ReadWordNet()
	{
		foreach (string line in File.ReadLines(WN + "cntlist.rev"))
		{
			string[] f = line.Split(' ');
			// The lemma is the sense key up to %, and the counts of all its senses are summed.
			string lemma = f[0].Substring(0, f[0].IndexOf('%'));
			freq[lemma] = (freq.TryGetValue(lemma, out int n) ? n : 0) + int.Parse(f[2]);
		}
		foreach (string pos in new[] { "noun", "verb", "adj", "adv" })
			foreach (string line in File.ReadLines(WN + pos + ".exc"))
				exceptions.TryAdd(line.Split(' ')[0], line.Split(' ')[1]);
		var senses = new Dictionary<string, List<(int tagged, string pos, string[] offsets)>>();
		var data = new Dictionary<string, byte[]>();
		foreach (string pos in new[] { "noun", "verb", "adj", "adv" })
		{
			data[pos] = File.ReadAllBytes(WN + "data." + pos);
			foreach (string line in File.ReadLines(WN + "index." + pos))
			{
				string[] f = line.Trim().Split(' ');
				// Lines starting with a space are header text; lemmas with anything but a–z are
				// skipped.
				if (line.StartsWith(" ") || !f[0].All(c => c >= 'a' && c <= 'z'))
					continue;
				// Field 3 is the pointer count, so p indexes the sense count, p + 1 the tagged
				// sense count, and the offsets follow.
				int p = 4 + int.Parse(f[3]);
				if (!senses.ContainsKey(f[0]))
					senses[f[0]] = new List<(int, string, string[])>();
				senses[f[0]].Add((int.Parse(f[p + 1]), pos, f.Skip(p + 2).ToArray()));
			}
		}
		// Senses of all parts of speech are tried from most tagged down; the first accepted
		// definition wins.
		foreach (var e in senses)
			foreach (var s in e.Value.OrderByDescending(s => s.tagged))
				foreach (string offset in s.offsets)
				{
					byte[] bytes = data[s.pos];
					// Offsets are byte positions of the synset line in the data file, read up to
					// its newline.
					int start = int.Parse(offset), end = Array.IndexOf(bytes, (byte)'\n', start);
					string line = Encoding.UTF8.GetString(bytes, start, end - start);
					string def = line.Substring(line.IndexOf(" | ") + 3).Split(';')[0];
					// Parenthesised parts and the spaces before them go, spaces collapse, and
					// backticks become apostrophes: a (small) box becomes a box.
					def = Regex.Replace(Regex.Replace(def, @"\s*\([^()]*\)", ""), @"\s+", " ").Trim().Replace('`', '\'');
					// Rejects a definition that is empty, over 80 characters, has one unpaired
					// quote, has a word starting with the lemma's first four letters, or contains
					// a flagged word.
					if (!gloss.ContainsKey(e.Key) && def.Length > 0 && def.Length <= MAX_GLOSS && def.Count(c => c == '"') != 1 && !Regex.IsMatch(def, @"\b" + e.Key.Substring(0, Math.Min(4, e.Key.Length)) + "|offensive|obscene|vulgar|derogatory|disparaging"))
						gloss[e.Key] = def;
				}
	}
}
