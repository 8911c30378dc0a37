using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartAsksToLogInThenNoLeadsHomeOfflineAndTheNextStartGoesStraightHome()
	{
		Play.Start();
		Assert.True(Play.Shows("Welcome!"));
		Play.Tap("NO");
		Play.Do("wait 1");
		Assert.True(Play.Shows("Play"));
		Assert.True(Play.Shows("LOGIN"));
		Assert.False(Play.Shows("Welcome!"));

		Play.Start(Play.data);
		Assert.True(Play.Shows("Play"));
		Assert.False(Play.Shows("Welcome!"));
	}
}
