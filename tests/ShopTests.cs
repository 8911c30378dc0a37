/*
 * Drives the shop, deals, stats and purchase flows from home, checking saved preferences and the
 * analytics, url and ad logs in the game's data folder. A purchase pays only for a sku marked just
 * before its tap, so tests show an unmarked tap granting nothing and a marked one granting the
 * item. Rush, Cash and Claim, called in that order, play one RUSH game from Ready through score
 * gems and challenge gems. Play.Start(Play.data) restarts on the same saved state.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class ShopTests
{
	static void Go(string content, int nth = 0)
	{
		Play.Tap(content, nth);
		Play.Do("wait 2");
	}

	// The billing stand-in's test-only call: the next purchase of sku succeeds.
	static void Mark(string sku)
	{
		// Unmarked purchases grant nothing, so each test marks the sku right before the paying
		// tap.
		Play.Call("Plugins", "GoogleIAB", "MarkBoughtForTest", sku);
	}

	static string Log(string name)
	{
		string path = Path.Combine(Play.data, name);
		// A log not yet written reads as empty.
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	// The middle of the first drawn text or texture whose content matches the pattern, as "x y".
	static string Centre(string pattern)
	{
		// The pattern is used unescaped, so callers may pass a regex; halves are integer: at 10,20
		// size 31x40 the result is "25 40".
		Match m = Regex.Match(Play.Screen(), "\"" + pattern + "\" at (-?\\d+),(-?\\d+) size (\\d+)x(\\d+)");
		Func<int, int> n = i => int.Parse(m.Groups[i].Value);
		return (n(1) + n(3) / 2) + " " + (n(2) + n(4) / 2);
	}

	static void ToReady()
	{
		Go("Play");
		Go("Mode/Grid");
	}

	// From "Ready?": a RUSH game on the first board (seed 1): a Bonus Buddy, APARTHEID, time runs out, give up.
	static void Rush()
	{
		Play.Tap("RUSH-front");
		Play.Do("wait 5");
		Go("Boosts/BB");
		// Tile letter objects are matched in drawn order; the nine indexes pick the tiles of the
		// nine-letter drag.
		MatchCollection t = Regex.Matches(Play.Screen(), "^object \"Roboto/\\w\" at (-?\\d+),(-?\\d+)$", RegexOptions.Multiline);
		string path = string.Empty;
		foreach (int i in new int[] { 5, 4, 5, 9, 10, 6, 1, 2, 3 })
			path += " " + t[i].Groups[1].Value + " " + t[i].Groups[2].Value;
		Play.Do("drag" + path);
		// Ninety seconds end the timer, leaving Give up to tap.
		Play.Do("wait 90");
		Go("Give up");
		Play.Do("wait 3");
	}

	// Game Over -> the score gems collected.
	static void Cash()
	{
		Go("Next");
		Go("CLICK TO COLLECT");
	}

	// -> Challenges: the three completed challenges collected.
	static void Claim()
	{
		Go("Challenges");
		// Exactly three collect taps, one per completed challenge.
		for (int i = 0; i < 3; i++)
		{
			Play.Tap("TAP TO COLLECT");
			Play.Do("wait 4");
		}
	}

	[Fact]
	public void BoostsCostThreeForOneOrTwentyForTenAndTooFewGemsLeadToTheGemsPage()
	{
		Play.ToHome();
		Go("Game/Back");
		Go("Boosts");
		Go("Buy 1");
		Assert.True(Play.Shows("You can't afford that!"));
		Go("Yes");
		Assert.True(Play.Shows("Buy Gems"));
		Mark("gems2");
		Go("50 Gems");
		Go("Back");
		Go("Buy 10");
		Assert.True(Play.Shows("Buying 10 Chill Outs will cost 20 Gems"));
		Go("Yes");
		Go("Buy 1", 1);
		Assert.True(Play.Shows("Buying 1 Skip Board will cost 3 Gems"));
		Go("Yes");
		// 50 gems less 20 and 3 leave 27; chills and skips rose by 10 and 1, and buddies stays
		// unsaved, so Pref gives null.
		Assert.Equal(new[] { "27", "13", "4", null }, new[] { Play.Pref("gems"), Play.Pref("chills"), Play.Pref("skips"), Play.Pref("buddies") });
	}

	[Fact]
	public void ColorsUnlockForFifteenGemsAndThePickedColorStaysAfterARestart()
	{
		Play.ToHome();
		Mark("gems1");
		Go("Game/Back");
		Go("Buy Gems");
		Go("15 Gems");
		Go("Back");
		Go("Colors");
		// Both centres are taken before unlocking, since afterwards the first Lock match is
		// another, still locked color, as the next refusal shows.
		string white = Centre("Shop/Colors/Checkmark"), gold = Centre("Shop/Colors/Lock");
		Go("Shop/Colors/Lock");
		Assert.True(Play.Shows("Unlocking a color will cost 15 Gems"));
		Go("Yes");
		Go("Shop/Colors/Lock");
		Assert.True(Play.Shows("You can't afford that!"));
		Go("No");
		Play.Do("tap " + white);
		Assert.Equal("0", Play.Pref("color"));
		Play.Do("tap " + gold);
		Assert.Equal(new[] { "0", "2", "1" }, new[] { Play.Pref("gems"), Play.Pref("colorsunlocked"), Play.Pref("color") });
		string picked = Centre("Shop/Colors/Checkmark");

		// Restarting on the same data folder must keep the picked color.
		Play.Start(Play.data);
		Play.Do("wait 1");
		Go("Game/Back");
		Go("Colors");
		Assert.Equal(picked, Centre("Shop/Colors/Checkmark"));
		Assert.Equal(13, Regex.Matches(Play.Screen(), "Shop/Colors/Lock").Count);
	}

	[Fact]
	public void StatsTurnThroughRushAndCasualWithTheArrowsAndTheKeys()
	{
		Play.ToHome();
		Go("Game/Back");
		Go("Stats");
		Assert.True(Play.Shows("RUSH Stats"));
		Play.Do("key right");
		Play.Do("wait 1");
		Assert.True(Play.Shows("Casual 5 Stats"));
		// Index 1 is the forward arrow; the first arrow and a left key step back to RUSH, and one
		// more left wraps to Casual 15.
		Go("Stats/Arrow", 1);
		Assert.True(Play.Shows("Casual 10 Stats"));
		Go("Stats/Arrow");
		Play.Do("key left");
		Play.Do("wait 1");
		Assert.True(Play.Shows("RUSH Stats"));
		Play.Do("key left");
		Play.Do("wait 1");
		Assert.True(Play.Shows("Casual 15 Stats"));
	}

	[Fact]
	public void GemsPageAsksBillingWhichGrantsOnlyWhatIsMarkedBought()
	{
		Play.ToHome();
		Go("Game/Back");
		Go("Buy Gems");
		foreach (string price in new[] { "$4.99", "$0.99", "$2.99", "$7.99", "$19.99" })
			Assert.True(Play.Shows(price));
		foreach (string item in new[] { "Double Gems!", "15 Gems", "50 Gems", "150 Gems", "500 Gems" })
			Go(item);
		// Each unmarked tap still logs one item-focus event.
		Assert.Equal(5, Regex.Matches(Log("analytics.log"), "shop_itemfocus").Count);
		Assert.Equal(new string[] { null, null }, new[] { Play.Pref("gems"), Play.Pref("hasdoubler") });
		Mark("gems3");
		Go("150 Gems");
		Assert.Equal("150", Play.Pref("gems"));
	}

	[Fact]
	public void DailyDealsOfTheFirstDayOfferTheStarterPackUntilItIsBought()
	{
		Play.ToHome();
		Go("Game/Back");
		Go("Daily Deals");
		Go("Starter Pack");
		Assert.Null(Play.Pref("gems"));
		Mark("starterdeal");
		// Once bought, the Starter Pack gives way to the next offer and stays gone after a
		// restart.
		Go("Starter Pack");
		Assert.Equal(new[] { "50", "8", "8", "8" }, new[] { Play.Pref("gems"), Play.Pref("chills"), Play.Pref("skips"), Play.Pref("buddies") });
		Assert.True(Play.Shows("Really Big Pack!"));

		Play.Start(Play.data);
		Play.Do("wait 1");
		Go("Game/Back");
		Go("Daily Deals");
		Assert.False(Play.Shows("Starter Pack"));
	}

	[Fact]
	public void AdvertCardsOnlyOpenTheirAddressAndARealDealIsAskedForOnce()
	{
		TextWriter stderr = Console.Error;
		StringWriter err = new StringWriter();
		// stderr is captured so the test can require that no tap wrote errors; finally restores it
		// even when a tap throws.
		Console.SetError(err);
		try
		{
			Play.ToHome();
			Go("Game/Back");
			Go("Daily Deals");
			Go("Shop/Deals/Ads/BoardGame");
			// Taps an ad card other than the two excluded names.
			Play.Do("tap " + Centre("Shop/Deals/Ads/(?!BoardGame|Amazon)\\w+"));
			Mark("buddydeal");
			Go("Bonus\\nBuddies");
		}
		finally
		{
			Console.SetError(stderr);
		}
		Assert.Equal(string.Empty, err.ToString());
		// Both ad taps only record their url, in tap order.
		Assert.Matches("^http://www\\.amazon\\.com/\\S+\nhttps://play\\.google\\.com/\\S+\n$", Log("urls.log"));
		Assert.Equal("23", Play.Pref("buddies"));
		Assert.Matches("shop_deals_buddydeal.*\"item_purchase_confirmed_user\":true", Log("analytics.log"));
	}

	[Fact]
	public void TheDoublerDoublesScoreAndChallengeGemsOnceBought()
	{
		Play.ToHome();
		Go("Game/Back");
		Go("Buy Gems");
		Go("Double Gems!");
		Assert.Null(Play.Pref("hasdoubler"));
		Mark("x2gem");
		Go("Double Gems!");
		Assert.Equal("1", Play.Pref("hasdoubler"));
		Go("Back");
		Go("Back");
		ToReady();
		Rush();
		Cash();
		Assert.Equal("4", Play.Pref("gems"));
		Claim();
		Assert.Equal("16", Play.Pref("gems"));
	}

	[Fact]
	public void GoGoldGivesUnlimitedRefreshAndTheFullWordListOnceBought()
	{
		Play.ToHome();
		ToReady();
		Go("Challenge/Ref-Back");
		Go("Yes");
		// The first refresh is free; the second offers unlimited refreshes, and index 1 taps the
		// second $2.99 on screen.
		Go("Challenge/Ref-Back");
		Assert.True(Play.Shows("Refresh challenges as often as you like!"));
		Go("$2.99", 1);
		Assert.True(Play.Shows("Go Gold!"));
		Mark("com.PelmeBex.RushFree.NoAds");
		Go("$2.99", 1);
		Assert.False(Play.Shows("Go Gold!"));
		Assert.Equal("1", Play.Pref("com.PelmeBex.RushFree.NoAds"));
		Go("Challenge/Ref-Back");
		Assert.True(Play.Shows(" You can refresh as often as you like!"));
		Go("No");
		Rush();
		Go("All");
		// After the purchase, All lists the board's full word list.
		Assert.Contains("HOTHEADED", Play.Screen());
	}

	[Fact]
	public void RestoreAtStartChangesNothingAndClosingTheShopShowsTheInterstitial()
	{
		Play.ToHome();
		Assert.Equal(new string[] { null, null, null }, new[] { Play.Pref("gems"), Play.Pref("hasdoubler"), Play.Pref("com.PelmeBex.RushFree.NoAds") });
		Go("Game/Back");
		Go("Back");
		Go("Game/Back");
		Go("Back");
		// Two shop open-close rounds log exactly one interstitial.
		Assert.Equal("{\"event\":\"interstitial\",\"location\":\"Default\"}\n", Log("ads.log"));
	}

	[Fact]
	public void UpsellCalloutsOnReadyFinishedAndPrizeLeadToTheItemTheyName()
	{
		Play.ToHome();
		ToReady();
		Go("$2.99");
		Rush();
		Cash();
		Go("$2.99");
		Claim();
		Go("$2.99");
		Assert.Null(Play.Pref("hasdoubler"));
		Mark("x2deal");
		Go("$2.99");
		Assert.Equal("1", Play.Pref("hasdoubler"));
		string log = Log("analytics.log");
		foreach (string entry in new[] { "intermediate_popup_rushed_go_gold_callout\",\"product_id\":\"com.PelmeBex.RushFree.NoAds", "\"doubler_callout\",\"product_id\":\"x2deal", "claim_gems_doubler_callout\",\"product_id\":\"x2deal" })
			Assert.Contains(entry, log);
	}

	[Fact]
	public void RestoreAtStartGivesOwnedProductsBackAndConsumesTheConsumablesOnce()
	{
		Play.Start();
		Mark("x2gem");
		Mark("gems1");
		// The marks are set before Welcome is answered, so the restore at start finds both: the
		// doubler is owned again and 15 gems are granted once, and the later unmarked purchase
		// adds none.
		Play.Tap("NO");
		Play.Do("wait 1");
		Assert.Equal(new[] { "1", "15" }, new[] { Play.Pref("hasdoubler"), Play.Pref("gems") });
		Go("Game/Back");
		Go("Buy Gems");
		Go("15 Gems");
		Assert.Equal("15", Play.Pref("gems"));
	}

	[Fact]
	public void AReturningPlayerIsOfferedTheDealsOfTheWeekdayAndNoStarterPack()
	{
		string data = Path.Combine(Path.GetTempPath(), "lexigo-" + Path.GetRandomFileName());
		Directory.CreateDirectory(data);
		// A prefs file with an earlier first day makes this a returning, offline player.
		File.WriteAllText(Path.Combine(data, "PlayerPrefs.json"), "{\"offline\":1,\"firstday\":\"a day before\"}");
		Play.Start(data);
		Play.Do("wait 1");
		Go("Game/Back");
		Go("Daily Deals");
		// DayOfWeek counts Sunday as 0, so the array gives each weekday's expected deal.
		Assert.True(Play.Shows(new[] { "20 Gems", "Double Gems!", "250 Gems", "75 Gems", "20 Gems", "Double Gems!", "250 Gems" }[(int)DateTime.Now.DayOfWeek]));
		Assert.False(Play.Shows("Starter Pack"));
	}
}
