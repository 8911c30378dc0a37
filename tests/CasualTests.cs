/*
 * Casual-mode tests that play whole runs through Play. Spell picks a word from the board's own
 * list and Path routes it over adjacent, not-yet-dropped tiles. Saved and Dropped read the run the
 * program keeps in the CASUAL_CHUNK preference, and Value and Longest give the scores the
 * assertions expect. The static spelled set is shared by every test, and each key begins with the
 * data folder, so a restart on Play.data remembers words already spelled while a new start begins
 * with none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameSaveData;
using Xunit;

public class CasualTests
{
	// Jobs, each from the program's start

	[Fact]
	public void AShortGameClearsThreeBoardsThenTheBonusBoardAndEndsOnTheTable()
	{
		Play.ToHome();
		PickASize("Short");
		Assert.True(Play.Shows("Start Playing"));
		Play.Tap("Start Playing");
		Play.Do("wait 4");
		// A Short game has 5 words on each board.
		Assert.Equal(5, WordsLeft());
		Play.Tap("Boosts/BB");
		// Using a buddy takes 3 down to 2, and the boost button stays on screen.
		Assert.Equal("2", Play.Pref("buddies"));
		Assert.Contains("object \"Boosts/BB\"", Play.Screen());
		for (int board = 0; board < 3; board++)
		{
			// The bonus word comes first on each board, so the run earns the bonus board after
			// board three.
			SpellBoard(5, true);
			Assert.True(Play.Shows("Board Cleared!"));
			Play.Tap(board < 2 ? "Next Board" : "Next");
			Play.Do("wait 3");
		}
		Play.Tap("Play Bonus!");
		Play.Do("wait 4");
		string bonus = Bonus();
		for (int i = 1; i <= 4; i++)
		{
			int score = Saved("ACTIVE_SCORE");
			// On the bonus board each word avoids both ring tiles, whose indexes come from the
			// saved run, and adds twice its Value; for a 3-letter word that is 2 × 5 = 10. Each
			// word also drops one tile.
			string word = Spell(w => w.Length <= 4 && w != bonus, -1, Saved("ACTIVE_X2"), Saved("ACTIVE_X4"));
			Assert.Equal(5 - i, WordsLeft());
			Assert.Equal(2 * Value(word.Length), Saved("ACTIVE_SCORE") - score);
			Assert.Equal(i, Dropped().Count);
		}
		Spell(w => true);
		Play.Do("wait 2");
		Assert.True(Play.Shows("Game Over!"));
		Assert.True(Play.Shows("Bonus Board:"));
		Play.Tap("Play Again");
		Play.Do("wait 3");
		Play.Tap("Maybe Later");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Pick a Size"));
		Assert.Equal("1", Play.Pref("CAS5FINISHED"));
		// The count is 3 boards × 5 words plus 5 on the bonus board, which makes 20, and the
		// finished run leaves no CASUAL_CHUNK.
		Assert.Equal("20", Play.Pref("CAS5WORDS"));
		Assert.Null(Play.Pref("CASUAL_CHUNK"));
		Play.Tap("Short");
		Play.Do("wait 4");
		// After a finished game, Short starts the board at once without the Start Playing page.
		Assert.False(Play.Shows("Start Playing"));
		Assert.Equal(5, WordsLeft());
	}

	[Fact]
	public void ARunIsSavedAfterEachWordKeptThroughTheShopsHomeAndAQuitAndClearedByChoosingASize()
	{
		Play.ToHome();
		PickASize("Short");
		Play.Tap("Start Playing");
		Play.Do("wait 4");
		Spell(w => w.Length == 3);
		Spell(w => w.Length == 4);
		Play.Do("key escape");
		Play.Do("wait 1");
		Play.Tap("Home");
		Play.Do("wait 2");
		PickASize("Continue saved game instead");
		Assert.Equal(3, WordsLeft());

		// A restart on the same data folder is a new process on the same device, and the run saved
		// after the last word comes back.
		Play.Start(Play.data);
		Play.Do("wait 1");
		PickASize("Continue saved game instead");
		Assert.Equal(3, WordsLeft());
		Spell(w => w.Length == 5);
		Assert.Equal(2, WordsLeft());

		Play.Do("key escape");
		Play.Do("wait 1");
		Play.Tap("Home");
		Play.Do("wait 2");
		PickASize("Medium");
		// Choosing a new size counts the abandoned run's 3 words and deletes its saved chunk.
		Assert.Equal("3", Play.Pref("CAS5WORDS"));
		Assert.Null(Play.Pref("CASUAL_CHUNK"));
		Play.Tap("Start Playing");
		Play.Do("wait 4");
		Assert.Equal(10, WordsLeft());
		Spell(w => w.Length == 3);
		Assert.Equal(5, Saved("BOARD_SCORE"));
	}

	// Rules the jobs rest on

	[Fact]
	public void WordsScoreByLengthLongestAndBonusWhileShortRepeatedAndUnknownDragsAreRefused()
	{
		Play.ToHome();
		PickASize("Long");
		Play.Tap("Start Playing");
		Play.Do("wait 4");
		Assert.Equal(15, WordsLeft());
		string bonus = Bonus();
		var t = Board.Tiles();
		string[] words = Board.Words();
		Drag(new[] { 0, 1 });
		Assert.True(Play.Shows("Words must be at least 3 letters or longer."));
		// This finds the first three-tile path (a, b, c with c ≠ a) whose letters are not in the
		// word list, and dragging it must leave the count unchanged.
		int[] odd = Enumerable.Range(0, 13).SelectMany(a => Adjacent[a].SelectMany(b => Adjacent[b].Where(c => c != a).Select(c => new[] { a, b, c })))
			.First(p => !words.Contains(new string(p.Select(i => t[i].letter).ToArray())));
		Drag(odd);
		Assert.Equal(15, WordsLeft());

		Spell(w => w.Length == 3 && w != bonus);
		Assert.Equal(5, Saved("ACTIVE_SCORE"));
		string four = Spell(w => w.Length == 4 && w != bonus);
		Assert.Equal(15, Saved("ACTIVE_SCORE"));
		// Dragging the same word again is refused: two words counted and the score unchanged.
		Drag(Path(four));
		Assert.Equal(13, WordsLeft());
		Assert.Equal(15, Saved("ACTIVE_SCORE"));
		Spell(w => w.Length == 5 && w != bonus);
		// A first 5-letter word adds Value 20 plus Longest(5) = 25 × 1 × 4 = 100.
		Assert.Equal(15 + 20 + 100, Saved("ACTIVE_SCORE"));
		Spell(w => w == bonus);
		// the first bonus word earns what a 5-letter longest word would, beside its own longest-word bonus
		Assert.Equal(135 + Value(bonus.Length) + Longest(5) + Enumerable.Range(6, Math.Max(0, bonus.Length - 5)).Sum(Longest), Saved("ACTIVE_SCORE"));
	}

	[Fact]
	public void LaterBoardsBringRingsThatMultiplyAndComeBackAfterAQuitAndAMissedBonusWordEndsTheGameAfterBoardThree()
	{
		Play.ToHome();
		PickASize("Short");
		Play.Tap("Start Playing");
		Play.Do("wait 4");
		// Board one's bonus word is missed on purpose, so board three ends the game without a
		// bonus board.
		SpellBoard(5, false);
		Play.Tap("Next Board");
		Play.Do("wait 3");
		SpellBoard(5, true);
		Play.Tap("Next Board");
		Play.Do("wait 5");
		string rings = Rings();
		Assert.Contains("X2", rings);
		Assert.Contains("X4", rings);

		Play.Start(Play.data);
		Play.Do("wait 1");
		PickASize("Continue saved game instead");
		Assert.Equal(rings, Rings());
		int x4 = Saved("ACTIVE_X4"), x2 = Saved("ACTIVE_X2"), score = Saved("ACTIVE_SCORE");
		string bonus = Bonus();
		// The path must cross the X4 tile and avoid the X2 one, so the word scores 4 × Value.
		string word = Spell(w => w.Length <= 4 && w != bonus, x4, x2);
		Assert.Equal(4 * Value(word.Length), Saved("ACTIVE_SCORE") - score);

		// One word is already spelled, so 4 more finish board three's 5.
		SpellBoard(4, true);
		Assert.True(Play.Shows("Game Over!"));
		Assert.False(Play.Shows("Play Bonus!"));
		Assert.Equal("1", Play.Pref("CAS5FINISHED"));
	}

	// Helpers over Board.cs: the bonus question's answer, paths over live tiles, the saved run

	// Casual.adjacents (as Game.cs:23-38)
	static readonly int[][] Adjacent =
	{
		new[] { 1, 4, 5 }, new[] { 0, 2, 5, 6 }, new[] { 1, 3, 6, 7 }, new[] { 2, 7, 8 },
		new[] { 0, 5, 9 }, new[] { 0, 1, 4, 6, 9, 10 }, new[] { 1, 2, 5, 7, 10, 11 }, new[] { 2, 3, 6, 8, 11, 12 }, new[] { 3, 7, 12 },
		new[] { 4, 5, 10 }, new[] { 5, 6, 9, 11 }, new[] { 6, 7, 10, 12 }, new[] { 7, 8, 11 }
	};

	static readonly HashSet<string> spelled = new HashSet<string>();

	static void PickASize(string size)
	{
		Play.Tap("Play");
		Play.Do("wait 1");
		Play.Tap("Casual Mode");
		Play.Do("wait 2");
		Play.Tap(size);
		Play.Do("wait 3");
	}

	// The ring pawns drawn, each with the tile it is on.
	static string Rings()
	{
		var t = Board.Tiles();
		// Each X2 or X4 object is placed on the tile whose centre is nearest by x plus y distance.
		// The results are sorted so that two screens compare equal whatever the draw order.
		return string.Join(" ", Regex.Matches(Play.Screen(), "^object \"(X2|X4)\" at (-?\\d+),(-?\\d+)$", RegexOptions.Multiline)
			.Select(m => m.Groups[1].Value + "@" + Enumerable.Range(0, 13).OrderBy(i => Math.Abs(t[i].x - int.Parse(m.Groups[2].Value)) + Math.Abs(t[i].y - int.Parse(m.Groups[3].Value))).First())
			.OrderBy(s => s));
	}

	// The answer to the bonus question shown under the board.
	static string Bonus()
	{
		// Curly and escaped quotes are stripped from the screen and from the question so that the
		// plain quoted text "question (length)" can be matched.
		string screen = Play.Screen().Replace("“", "").Replace("”", "").Replace("\\\"", "");
		foreach (PuzzleBonus p in Board.Read<PuzzleBonus[]>("Puzzles/" + Board.Name()))
			if (screen.Contains("\"" + p.question.Replace("\"", "") + " (" + p.answer.Length + ")\""))
				return p.answer;
		return null;
	}

	// A path of adjacent live tiles spelling the word (a tile may come again, not twice in a row), through one tile and
	// not over others if asked, or null.
	static int[] Path(string word, int through = -1, params int[] avoid)
	{
		string letters = new string(Board.Tiles().Select(a => a.letter).ToArray());
		List<int> dead = Dropped();
		Func<List<int>, int[]> walk = null;
		walk = p =>
		{
			if (p.Count == word.Length)
				return through < 0 || p.Contains(through) ? p.ToArray() : null;
			// Adjacency lists never contain the tile itself, so a tile can come back in a word but
			// not twice in a row.
			foreach (int i in p.Count == 0 ? Enumerable.Range(0, 13).ToArray() : Adjacent[p[p.Count - 1]])
			{
				if (dead.Contains(i) || avoid.Contains(i) || letters[i] != word[p.Count])
					continue;
				p.Add(i);
				int[] found = walk(p);
				p.RemoveAt(p.Count - 1);
				if (found != null)
					return found;
			}
			return null;
		};
		return walk(new List<int>());
	}

	static void Drag(int[] path)
	{
		Board.Drag(path);
		Play.Do("wait 0.5");
	}

	// Spells the first word of the board's list that matches, is not spelled on this board yet and has a path.
	static string Spell(Func<string, bool> which, int through = -1, params int[] avoid)
	{
		string board = Board.Name();
		foreach (string w in Board.Read<string[]>("Words/" + board))
		{
			int[] p;
			// The key includes the data folder, so a continued run on Play.data still skips its
			// earlier words.
			if (which(w) && !spelled.Contains(Play.data + board + w) && (p = Path(w, through, avoid)) != null)
			{
				spelled.Add(Play.data + board + w);
				Drag(p);
				return w;
			}
		}
		throw new Exception("no word to spell on " + board);
	}

	// Spells n words of the board, its bonus word first or never.
	static void SpellBoard(int n, bool bonus)
	{
		string b = Bonus();
		if (bonus)
			Spell(w => w == b);
		// When the bonus word is spelled first it counts as one of the n words.
		for (int i = bonus ? 1 : 0; i < n; i++)
			Spell(w => w != b);
		Play.Do("wait 2");
	}

	static int WordsLeft()
	{
		// This reads the first quoted number on the line after the "Words Left:" text.
		return int.Parse(Regex.Match(Play.Screen(), "\"Words Left:\".*\\n\\w+ \"(\\d+)\"").Groups[1].Value);
	}

	// A value of the saved run (CASUAL_CHUNK), as the program wrote it.
	static int Saved(string key)
	{
		return int.Parse(Regex.Match(Play.Pref("CASUAL_CHUNK"), key + "=i(-?\\d+)").Groups[1].Value);
	}

	// The tiles dropped on the bonus board, as saved.
	static List<int> Dropped()
	{
		Match m = Regex.Match(Play.Pref("CASUAL_CHUNK") ?? "", "ACTIVE_DROP=s([\\d%C]+)");
		// The drop list is stored with URL-encoded commas (%2C). A missing chunk reads as "",
		// which gives an empty list.
		return m.Success ? m.Groups[1].Value.Split("%2C").Select(int.Parse).ToList() : new List<int>();
	}

	static int Value(int length)
	{
		// Values by length: 3 letters score 5, 4 score 10, 5 score 20, 6 score 30, 7 score 40, and
		// each further letter adds 20, so 8 letters score 60.
		return length < 4 ? 5 : length == 4 ? 10 : length == 5 ? 20 : length == 6 ? 30 : 40 + (length - 7) * 20;
	}

	static int Longest(int length)
	{
		int n = length - 4;
		// With n = length − 4, a length of 5 gives 100, 6 gives 250 and 7 gives 25 × 3 × 6 = 450.
		return 25 * n * (n + 3);
	}
}
