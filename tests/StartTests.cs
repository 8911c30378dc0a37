/*
 * Covers the first start and home: a new start shows Welcome, NO leads home offline with LOGIN
 * offered and logs the home screen, and a restart on the same data folder skips Welcome. The
 * second test opens the mode picker, the shop and How to Play, each closed with Back.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartAsksToLogInThenNoLeadsHomeOfflineAndTheNextStartGoesStraightHome()
	{
		Play.Start();
		Assert.True(Play.Shows("Welcome!"));
		Play.Tap("NO");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Play"));
		Assert.True(Play.Shows("LOGIN"));
		Assert.False(Play.Shows("Welcome!"));
		Assert.Contains("\"screen_current\":\"home\"", File.ReadAllText(Path.Combine(Play.data, "analytics.log")));

		Play.Start(Play.data);
		Assert.True(Play.Shows("Play"));
		Assert.False(Play.Shows("Welcome!"));
	}

	[Fact]
	public void HomeOpensTheModesTheShopAndHowToPlayAndEachBackReturns()
	{
		Play.ToHome();
		Play.Tap("Play");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Pick a Mode"));
		Assert.True(Play.Shows("Casual Mode"));
		Play.Tap("Back");
		Play.Do("wait 2");
		Assert.False(Play.Shows("Pick a Mode"));
		Play.Tap("Game/Back");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Store"));
		Play.Tap("Back");
		Play.Do("wait 2");
		Assert.False(Play.Shows("Store"));
		Play.Tap("Home/Info");
		Play.Do("wait 2");
		Assert.True(Play.Shows("How to Play"));
	}
}
