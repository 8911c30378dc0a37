// Rush mode played through the host from a new user's start.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Tests reach their page through ToReady or ToBoard, then check drawn text with Play.Shows, After
/// and Found, and saved counters with Play.Pref.
/// </summary>
public class RushTests
{
	// Home, Play, RUSH Mode, the "Ready?" page with its challenges.
	static void ToReady()
	{
		// Each tap is followed by a wait, so the next page is drawn before it is read.
		Play.ToHome();
		Play.Tap("Play");
		Play.Do("wait 1");
		Play.Tap("RUSH Mode");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Ready?"));
	}

	// ... and its Play: the first board, its tiles in place.
	static void ToBoard()
	{
		ToReady();
		Play.Tap("RUSH-front");
		Play.Do("wait 3");
	}

	// The text drawn right after the given one (e.g. the word after "To keep playing spell:").
	static string After(string text)
	{
		// The given text must be a whole quoted string. The pattern skips the rest of its line and
		// captures the next line only if that line is itself a text: for "Bonus:" followed by text
		// "a clue (5)" it returns a clue (5). It returns null when nothing matches.
		Match m = Regex.Match(Play.Screen(), "text \"" + Regex.Escape(text) + "\".*\ntext \"([^\"]*)\"");
		return m.Success ? m.Groups[1].Value : null;
	}

	// The "Last 5 Words:" list.
	static string[] Found()
	{
		// In the dump the list's lines are separated by a literal backslash-n, which is the
		// two-character separator split on here; a missing or empty list gives an empty array.
		return (After("Last 5 Words:") ?? string.Empty).Split("\\n", System.StringSplitOptions.RemoveEmptyEntries);
	}

	// The answer of the bonus entry whose clue "Bonus: <question> (<length>)" is shown.
	static string Bonus()
	{
		// Curly quotes are straightened so the clue can equal question plus " (9)" for a 9-letter
		// answer; Single throws unless exactly one entry matches.
		string clue = After("Bonus:").Replace('“', '"').Replace('”', '"');
		return Board.Read<GameSaveData.PuzzleBonus[]>("Puzzles/" + Board.Name()).Single(p => clue == p.question + " (" + p.answer.Length + ")").answer;
	}

	// The tile a ring pawn (object "X2", "X4", "Boosts/BB") sits on, or -1.
	static int Ring(string label)
	{
		Match m = Regex.Match(Play.Screen(), "^object \"" + Regex.Escape(label) + "\" at (\\d+),(\\d+)$", RegexOptions.Multiline);
		if (!m.Success)
			return -1;
		float x = float.Parse(m.Groups[1].Value), y = float.Parse(m.Groups[2].Value);
		var tiles = Board.Tiles();
		// The pawn's coordinates need not equal a tile's, so the tile at the smallest x-plus-y
		// distance wins, and ties go to the lower index because OrderBy keeps input order.
		return Enumerable.Range(0, 13).OrderBy(i => System.Math.Abs(tiles[i].x - x) + System.Math.Abs(tiles[i].y - y)).First();
	}

	// The words that can be dragged on the shown board, longest last.
	static string[] Spellable()
	{
		// Board.Path gives null for a word with no path on this board; OrderBy is stable, so equal
		// lengths keep Board.Words order and Last() is one of the longest.
		return Board.Words().Where(w => Board.Path(w) != null).OrderBy(w => w.Length).ToArray();
	}

	// Spells words until every tile is used.
	static void ClearBoard(params string[] spelled)
	{
		// Tiles of words already dragged count as covered from the start, and those words are kept
		// out of the candidates so none is dragged twice.
		var used = new HashSet<int>(spelled.SelectMany(Board.Path));
		string[] words = Spellable().Except(spelled).ToArray();
		while (used.Count < 13)
		{
			// Greedy pick of the word adding the most uncovered tiles; among equals the stable
			// sort keeps Spellable order, so the shortest wins.
			string w = words.OrderByDescending(x => Board.Path(x).Except(used).Count()).First();
			used.UnionWith(Board.Path(w));
			Board.Drag(w);
			Play.Do("wait 0.5");
			words = words.Where(x => x != w).ToArray();
		}
		Play.Do("wait 2");
	}

	// From a board's summary to the next board, through the Prize page when challenges are done.
	static void NextBoard()
	{
		// The Prize page is visited only when the summary offers Challenges; Next Board is tapped
		// either way.
		if (Play.Shows("Challenges"))
		{
			Play.Tap("Challenges");
			Play.Do("wait 2");
			Collect();
		}
		Play.Tap("Next Board");
		Play.Do("wait 3");
	}

	static void Collect()
	{
		// Fails at once if the Prize page did not open; each collect tap then waits for its card
		// until no card offers collection.
		Assert.True(Play.Shows("Collect Gems!"));
		while (Play.Shows("TAP TO COLLECT"))
		{
			Play.Tap("TAP TO COLLECT");
			Play.Do("wait 2");
		}
	}

	// The gem price on the continue button (the first number after the word to spell).
	static string Cost()
	{
		// Lazily skips the word's line and any lines after it up to the first text made only of
		// digits; without a match the empty group value is returned.
		return Regex.Match(Play.Screen(), "text \"To keep playing spell:\".*\n.*\n(?:.*\n)*?text \"(\\d+)\"").Groups[1].Value;
	}

	static void TapCost()
	{
		// Tap's index counts the texts equal to the price drawn before the prompt, so the tap
		// lands on the first such number after it: with one "2" drawn above, index 1 is used.
		Play.Tap(Cost(), Regex.Matches(Play.Screen().Split("To keep playing spell:")[0], "text \"" + Cost() + "\"").Count);
	}

	// ---- the jobs ----

	[Fact]
	public void ARushBoardScoresItsWordsRefusesOthersAndOnceClearedBringsTheNext()
	{
		ToBoard();
		Assert.True(Play.Shows("Bonus:"));
		string[] words = Board.Words();
		// A word of the board's list is scored, a string that is no word is refused
		string word = Spellable().First(w => w.Length == 4);
		Board.Drag(word);
		Assert.Equal(new[] { word }, Found());

		var letters = Board.Tiles().Select(t => t.letter).ToArray();
		// Tiles 0, 1 and 2 are neighbours in DataGen's adjacency table, so this is a legal drag
		// whose letters are checked to be no word.
		Assert.DoesNotContain(new string(new[] { letters[0], letters[1], letters[2] }), words);
		Board.Drag(0, 1, 2);
		Assert.Equal(new[] { word }, Found());
		Board.Drag(0, 1);
		Assert.True(Play.Shows("Words must be at least 3 letters or longer."));

		ClearBoard(word);
		Assert.True(Play.Shows("Board Cleared!"));
		NextBoard();
		Assert.Empty(Found());
		Assert.NotEqual(letters, Board.Tiles().Select(t => t.letter).ToArray());
		Assert.True(Play.Shows("Bonus:"));
	}

	[Fact]
	public void BoostsRingTheBonusWordsFirstTileFreezeTheTimerOrSkipTheBoardUsingOneEach()
	{
		ToBoard();
		Play.Tap("Boosts/BB");
		Assert.Equal(Bonus()[0], Board.Tiles()[Ring("Boosts/BB")].letter);
		Play.Tap("Boosts/CO");
		Assert.True(Play.Shows("Boosts/Timer"));
		Play.Do("wait 15");
		Assert.False(Play.Shows("Boosts/Timer"));
		Play.Tap("Boosts/BS");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Board Skipped!"));
		Assert.Equal(new[] { "2", "2", "2" }, new[] { Play.Pref("buddies"), Play.Pref("chills"), Play.Pref("skips") });
	}

	[Fact]
	public void AtTimeOutTheBonusPathIsSpelledForRisingGemsUntilTheyRunShort()
	{
		ToBoard();
		// gems first: the "Ready?" page's challenges (use a Bonus Buddy; 300, then 1000 points with one word)
		Play.Tap("Boosts/BB");
		Board.Drag(Spellable().Last());
		Play.Tap("Boosts/BS");
		Play.Do("wait 2");
		NextBoard();
		Assert.Equal("6", Play.Pref("gems"));

		Play.Do("wait 60");
		string word = After("To keep playing spell:");
		Assert.Equal("2", Cost());
		// Paying makes the game spell the shown word itself; it appears last in the list, and 6 -
		// 2 leaves 4 gems.
		TapCost();
		Play.Do("wait 2");
		Assert.Equal(word, Found().Last());
		Assert.Equal("4", Play.Pref("gems"));
		Play.Do("wait 60");
		Assert.Equal("3", Cost());
		word = After("To keep playing spell:");
		// TakeWhile is lazy, so the prompt is rechecked after each drag and wait, and dragging
		// stops once it is gone; 4 - 3 leaves 1 gem.
		foreach (int[] path in Board.Paths(word).TakeWhile(_ => Play.Shows("To keep playing spell:")))
		{
			Board.Drag(path);
			Play.Do("wait 1");
		}
		Assert.Equal(word, Found().Last());
		Assert.Equal("1", Play.Pref("gems"));
		Play.Do("wait 60");
		// The price rises by one per continue, 2, 3, then 4, more than the 1 gem left.
		Assert.Equal("4", Cost());
		TapCost();
		Assert.True(Play.Shows("You can't afford that!"));
		Play.Tap("No, Thanks");
		Play.Tap("Give up");
		Play.Do("wait 5");
		Assert.True(Play.Shows("Game Over!"));
		Assert.Equal("1", Play.Pref("gems"));
	}

	[Fact]
	public void GameOverSumsUpPaysScoreGemsThenChallengeGemsSavesStatsAndGoesHome()
	{
		ToBoard();
		string word = Spellable().Last();
		Board.Drag(word);
		Play.Do("wait 70");
		Play.Tap("Give up");
		Play.Do("wait 5");
		Assert.True(Play.Shows("Game Over!"));
		Assert.True(Play.Shows(word));
		Assert.Equal("1", After("Words Found:"));
		Play.Tap("All");
		// Without the Go Gold purchase, All opens its offer instead of the full word list.
		Assert.True(Play.Shows("Go Gold!"));
		Play.Tap("No, Thanks");
		Play.Tap("Next");
		Play.Do("wait 2");
		Play.Tap("CLICK TO COLLECT");
		Play.Do("wait 3");
		Assert.Equal(word, After("Longest:"));
		Assert.Equal("0", After("Boards Cleared:"));
		int score = int.Parse(Play.Pref("RUSHEDHIGHSCORE"));
		// One gem per threshold reached: a high score of 2400 passes 500 and 2000, giving 2.
		int gems = new[] { 500, 2000, 5000, 10000, 25000 }.Count(g => g <= score);
		Assert.Equal(gems.ToString(), Play.Pref("gems"));
		Play.Tap("Challenges");
		Play.Do("wait 2");
		Collect();
		Play.Tap("Play Again");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Play"));
		Assert.Equal((gems + 2 + 3).ToString(), Play.Pref("gems"));
		Assert.Equal(new[] { "1", "1", word, "1" }, new[] { Play.Pref("RUSHEDFINISHED"), Play.Pref("RUSHEDWORDS"), Play.Pref("RUSHEDLONGEST"), Play.Pref("gamesplayed") });
	}

	[Fact]
	public void ChallengesShowOnReadyFillInPlayPayOnThePrizePageAndRefreshOnceAnHour()
	{
		ToReady();
		// The Ready challenges match the first entries of DataGen's Easy, Med and Hard lists: a
		// Bonus Buddy, 300 and 1000 points with one word.
		Assert.True(Play.Shows("Bonus Buddy"));
		Play.Tap("Challenge/Ref-Front");
		Assert.True(Play.Shows("Refresh Challenge?"));
		Play.Tap("Yes");
		Play.Do("wait 2");
		Assert.False(Play.Shows("Bonus Buddy"));
		Assert.Equal("1", Play.Pref("easyidx"));
		Play.Tap("Challenge/Ref-Front");
		// A second refresh within the hour is not free and opens the Go Gold offer.
		Assert.True(Play.Shows("Go Gold!"));
		Play.Tap("No, Thanks");

		Play.Tap("RUSH-front");
		Play.Do("wait 3");
		Assert.Equal(new[] { "Score 100 points with one word", "Score 300 points with one word", "Score 1000 points with one word" }, Regex.Matches(Play.Screen(), "text \"(Score \\d+ points with one word)\"").Select(m => m.Groups[1].Value));
		Board.Drag(Spellable().Last());
		Play.Do("wait 1");
		// Counts Challenge/Filled textures drawn at x exactly 3.
		Assert.Equal(6, Regex.Matches(Play.Screen(), "texture \"Challenge/Filled\" at 3,").Count);
		Play.Tap("Boosts/BS");
		Play.Do("wait 2");
		Play.Tap("Challenges");
		Play.Do("wait 2");
		// a quick second tap on the card that is turning collects it once
		Play.Tap("TAP TO COLLECT");
		Play.Tap("TAP TO COLLECT");
		Play.Do("wait 2");
		Collect();
		Assert.Equal(new[] { "6", "2", "1", "1" }, new[] { Play.Pref("gems"), Play.Pref("easyidx"), Play.Pref("medmidx"), Play.Pref("hardidx") });
		Assert.False(Play.Shows("points with one word"));
	}

	[Fact]
	public void EscapeOrTheMenuPausesInTheShopBackResumesAndHomeAsksBeforeQuitting()
	{
		ToBoard();
		Play.Do("key escape");
		// A minute in the shop must not run the timer out: after Back no continue prompt shows.
		Play.Do("wait 60");
		Assert.True(Play.Shows("Store"));
		Play.Tap("Back");
		Play.Do("wait 1");
		Assert.False(Play.Shows("Store"));
		Assert.False(Play.Shows("To keep playing spell:"));
		Play.Tap("Game/Back");
		Play.Do("wait 1");
		Play.Tap("Home");
		Assert.True(Play.Shows("Quit?"));
		Play.Tap("Keep Playing");
		Assert.True(Play.Shows("Store"));
		Play.Tap("Home");
		Play.Tap("Quit");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Play"));
		Assert.False(Play.Shows("Store"));
	}

	// ---- the rules they rest on ----

	[Fact]
	public void WordsScoreByLengthTimesTheRingsPlusABonusForEachNewLongestLength()
	{
		ToBoard();
		int x2 = Ring("X2");
		string bonus = Bonus();
		// Plain words never touch the X2 tile, ringed ones touch it exactly once, and the bonus
		// word is in neither list.
		string[] plain = Spellable().Where(w => w != bonus && !Board.Path(w).Contains(x2)).ToArray();
		string[] ringed = Spellable().Where(w => w != bonus && Board.Path(w).Count(i => i == x2) == 1).ToArray();
		Assert.Equal(-1, Ring("X4"));
		// The commented values add up to 5 + 10 + 20 + 380 + 20 + 6 = 441.
		string[] spell = {
			plain.First(w => w.Length == 3),     // 5
			plain.First(w => w.Length == 4),     // 10
			ringed.First(w => w.Length == 4),    // 2 x 10
			plain.First(w => w.Length == 6),     // 30 + 25*1*4 + 25*2*5 for reaching 5 and 6
			plain.First(w => w.Length == 5),     // 20, no longer than the longest
			plain.Where(w => w.Length == 3).Skip(1).First() };  // 6: the base rises after 5 words
		foreach (string w in spell)
		{
			Board.Drag(w);
			Play.Do("wait 0.5");
		}
		// The list keeps only the last five, so the first word has dropped out.
		Assert.Equal(spell.Skip(1), Found());
		Play.Do("wait 80");
		Play.Tap("Give up");
		Play.Do("wait 5");
		Assert.Equal("441", Play.Pref("RUSHEDHIGHSCORE"));
	}

	[Fact]
	public void TheBonusWordIsCheckedAndRefillsTheTimer()
	{
		ToBoard();
		Play.Do("wait 45");
		Board.Drag(Bonus());
		Assert.True(Play.Shows("Shop/Colors/Checkmark"));
		Assert.Equal("1", Play.Pref("bonuswords"));
		Play.Do("wait 45");
		// Ninety seconds in, past the 60 after which the time-out test expects the prompt, the
		// refill still keeps play going; ten more seconds end it.
		Assert.False(Play.Shows("To keep playing spell:"));
		Play.Do("wait 10");
		Assert.True(Play.Shows("To keep playing spell:"));
	}

	[Fact]
	public void ABoostServesOncePerNeedAndWithNoneLeftOpensTheShopsBoostsPage()
	{
		ToBoard();
		Play.Tap("Boosts/BB");
		// Second taps while a boost is active use nothing more.
		Play.Tap("Boosts/BB");
		Play.Tap("Boosts/CO");
		Play.Tap("Boosts/CO");
		Assert.Equal(new[] { "2", "2" }, new[] { Play.Pref("buddies"), Play.Pref("chills") });
		for (int i = 0; i < 3; i++)
		{
			Play.Tap("Boosts/BS");
			Play.Do("wait 2");
			NextBoard();
		}
		Assert.Equal("0", Play.Pref("skips"));
		Play.Tap("Boosts/BS");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Boosts"));
		Assert.True(Play.Shows("Buy 10"));
		// With no skips left, the tap opens the shop's Boosts page, where the Skip Board count
		// reads 0.
		Assert.Matches("text \"0\" at .*\ntext \"Skip Board\"", Play.Screen());
	}
}
