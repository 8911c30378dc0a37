/*
 * End-to-end account tests that drive the game only through Play's taps and typing, then check the
 * screen and two files the sign-in service writes: its JSON store and the mail.log beside it.
 * Every start is given this test's store path, so a second Play.Start works as another device
 * against the same accounts, while Play.Start(Play.data, store) reopens the same device with its
 * saved progress. Press and the small helpers chain fixed tap sequences, each followed by a wait
 * so the next frame shows the popup or page that was opened.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class AccountTests
{
	// The sign-in service's store (and its mail.log) in a folder of this test's own.
	readonly string store = Path.Combine(Path.GetTempPath(), "lexigo-" + Path.GetRandomFileName(), "zenmerix.json");

	string Store()
	{
		return File.ReadAllText(store);
	}

	string Mail()
	{
		return File.ReadAllText(Path.Combine(Path.GetDirectoryName(store), "mail.log"));
	}

	// Taps the last drawn text/texture reading so: popups are drawn over Home's own buttons.
	static void Press(string content)
	{
		// The last match is tapped because a popup is drawn after Home's own buttons. For example,
		// with Home's LOGIN and the popup's LOGIN both on screen, Count is 2 and index 1 is
		// tapped.
		Play.Tap(content, Regex.Matches(Play.Screen(), "\"" + Regex.Escape(content) + "\" at").Count - 1);
		Play.Do("wait 1");
	}

	static void Type(string placeholder, string text)
	{
		Play.Tap(placeholder);
		Play.Do("type " + text);
	}

	// First start: the Welcome! popup's SIGN UP, the account made, ALL DONE: Home, logged in.
	void SignUp(string email, string name, string password, string folder = null)
	{
		// A null folder gives the new start a fresh data folder, so this is a first start on a new
		// device.
		Play.Start(folder, store);
		Press("SIGN UP");
		Type("Email", email);
		Type("Username", name);
		Type("Password", password);
		Press("SIGN UP");
		Press("ALL DONE");
	}

	static void LogIn(string name, string password)
	{
		Type("Email or Username", name);
		Type("Password", password);
		Press("LOGIN");
	}

	// Home, Play, RUSH Mode: the "Ready?" page with its challenges.
	static void ToReady()
	{
		Press("Play");
		// Index 0 of the drawn Mode/Grid images leads to the RUSH page; the progress test taps
		// index 1 for the page with Short and the saved-game offer.
		Play.Tap("Mode/Grid");
		Play.Do("wait 2");
	}

	// The "Ready?" page's first challenge refreshed (the first refresh is free): "Use a Bonus Buddy" is gone.
	static void RefreshTheFirstChallenge()
	{
		Play.Tap("Challenge/Ref-Front");
		// Yes confirms the refresh; this first refresh is free, so no gems are needed.
		Play.Tap("Yes");
		Play.Do("wait 2");
	}

	// A RUSH game whose first board is skipped: one Skip Board boost used.
	static void SkipABoard()
	{
		ToReady();
		Play.Tap("RUSH-front");
		Play.Do("wait 4");
		// This spends one Skip Board boost. The account default is 3, so the stores below expect
		// "skips": 2.
		Play.Tap("Boosts/BS");
		Play.Do("wait 2");
	}

	// Offline at Home: the account button opens Log In.
	static void OpenLogIn()
	{
		Play.Do("wait 1");
		Press("LOGIN");
	}

	[Fact]
	public void SignUpFromTheFirstStartCreatesTheAccountAndHomeShowsItsSettings()
	{
		Play.Start(null, store);
		Press("SIGN UP");
		// The first SIGN UP opens the form and the second submits it while it is still empty,
		// which brings up the fill-in error.
		Press("SIGN UP");
		Assert.True(Play.Shows("Please fill in all fields"));
		Type("Email", "anna@mail.x");
		Type("Username", "anna");
		Type("Password", "pw1");
		// Ticking the box before submitting is what makes the store hold "newsletter": true.
		Play.Tap("check_off");
		Press("SIGN UP");
		Assert.True(Play.Shows("Account Created!"));
		Press("ALL DONE");
		Assert.True(Play.Shows("Nordadex Account Settings"));
		Assert.True(Play.Shows("Connected"));
		Assert.Matches("\"username\": \"anna\"", Store());
		Assert.Matches("\"newsletter\": true", Store());
		Assert.Contains("To: anna@mail.x", Mail());
	}

	[Fact]
	public void SignUpFromHomeUploadsThisDevicesProgress()
	{
		Play.ToHome();
		SkipABoard();
		// Same data folder as the offline run, so the skip made before sign-up is still on this
		// device and must reach the new account: 3 - 1 = 2.
		Play.Start(Play.data, store);
		OpenLogIn();
		Press("create an account");
		Type("Email", "bob@mail.x");
		Type("Username", "bob");
		Type("Password", "pw");
		Press("SIGN UP");
		Assert.True(Play.Shows("Account Created!"));
		Assert.Matches("\"skips\": 2", Store());
	}

	[Fact]
	public void LogInOnAnotherDeviceAfterMistakesOffersBothSavesAndKeepsTheChosenOne()
	{
		SignUp("carl@mail.x", "carl", "pw");
		// ToHome starts on a new data folder, so this is a second device whose own save differs
		// from the account's.
		Play.ToHome();
		SkipABoard();
		Play.Start(Play.data, store);
		OpenLogIn();
		Press("LOGIN");
		Assert.True(Play.Shows("Please fill in all fields"));
		LogIn("carl", "wrong");
		Assert.True(Play.Shows("Wrong Password"));
		// Here the email is typed in a different case from the one signed up with, and the login
		// still succeeds.
		LogIn("CARL@mail.x", "pw");
		Assert.True(Play.Shows("You Already Have an Account!"));
		// SAVE 2 is this device's save; the store then holds its skips of 2, the count after one
		// skip.
		Press("SAVE 2");
		Assert.True(Play.Shows("Nordadex Account Settings"));
		Assert.Matches("\"skips\": 2", Store());
	}

	[Fact]
	public void RecoverFindsTheUserAndMailsThePassword()
	{
		SignUp("dora@mail.x", "dora", "secret");
		Play.Start(null, store);
		Press("LOGIN");
		Press("Forgot password?");
		Type("Email or Username", "nobody");
		Press("OK");
		Assert.True(Play.Shows("We could not send a password recovery email"));
		// This name differs in case from the one signed up with, yet the account is found and
		// mailed.
		Type("Email or Username", "Dora");
		Press("OK");
		Assert.True(Play.Shows("Email Successfully Sent"));
		Assert.Contains("your password is: secret", Mail());
	}

	[Fact]
	public void AccountSettingsEditTheEmailMailThePasswordAndLogOut()
	{
		SignUp("eve@mail.x", "eve", "pw");
		Press("Nordadex Account Settings");
		Assert.True(Play.Shows("eve"));
		Press("Edit Email Settings");
		// Submitting the empty field gives the error, and ALL DONE closes it before the real edit.
		Press("OK");
		Assert.True(Play.Shows("There was an issue updating your email."));
		Press("ALL DONE");
		Type("Enter your new Email Address", "eve@new.x");
		Press("OK");
		Assert.True(Play.Shows("Account Settings"));
		Assert.Matches("\"email\": \"eve@new.x\"", Store());
		Press("Get my Password");
		Assert.True(Play.Shows("Email Successfully Sent"));
		Assert.Contains("To: eve@new.x", Mail());
		Press("ALL DONE");
		Press("Logout");
		Assert.True(Play.Shows("LOGIN"));
		// Logging out leaves the device offline, which PlayerPrefs records as "offline" = "1".
		Assert.Equal("1", Play.Pref("offline"));
	}

	[Fact]
	public void ProgressWhileLoggedInComesBackOnTheNextLogInOnANewDevice()
	{
		SignUp("finn@mail.x", "finn", "pw");
		// the account's colour: 15 gems bought unlock and pick the gold; its first challenge refreshed
		Play.Call("Plugins", "GoogleIAB", "MarkBoughtForTest", "gems1");
		foreach (string button in new[] { "Game/Back", "Buy Gems", "15 Gems", "Back", "Colors", "Shop/Colors/Lock", "Yes", "Back", "Back" })
			Press(button);
		ToReady();
		RefreshTheFirstChallenge();
		Press("Back");
		Press("Back");
		Press("Play");
		Play.Tap("Mode/Grid", 1);
		Play.Do("wait 2");
		Play.Tap("Short");
		Play.Do("wait 4");
		Press("Start Playing");
		// Using a buddy takes the account's 3 down to 2, and the started casual game is saved into
		// the store as an UNFLIPPED board.
		Play.Tap("Boosts/BB");
		Assert.Matches("\"buddies\": 2", Store());
		Assert.Matches("\"UNFLIPPED\"", Store());

		// A new data folder: everything checked below can only have come from the account in the
		// store.
		Play.Start(null, store);
		Press("LOGIN");
		LogIn("finn", "pw");
		Assert.True(Play.Shows("Welcome Back!"));
		Press("ALL DONE");
		// The account's colour and challenges at once
		Press("Game/Back");
		Press("Colors");
		Play.Do("wait 1");
		// Thirteen locks are drawn once the bought colour is unlocked.
		Assert.Equal(13, Regex.Matches(Play.Screen(), "Shop/Colors/Lock").Count);
		Press("Back");
		Press("Back");
		ToReady();
		Assert.False(Play.Shows("Bonus Buddy"));
		Press("Back");
		Play.Tap("Mode/Grid", 1);
		Play.Do("wait 2");
		Assert.True(Play.Shows("Continue saved game instead"));
	}

	[Fact]
	public void ATakenEmailOrNameCannotSignUpAndAnUnknownUserCannotLogIn()
	{
		SignUp("gus@mail.x", "gus", "pw");
		Play.Start(null, store);
		Press("SIGN UP");
		foreach (string[] taken in new[] { new[] { "gus@mail.x", "other" }, new[] { "new@mail.x", "GUS" } })
		{
			Type("Email", taken[0]);
			Type("Username", taken[1]);
			Type("Password", "pw2");
			Press("SIGN UP");
			Assert.True(Play.Shows("Account Creation Failed!"));
		}
		// The two refused sign-ups created no user: the counter is still 2, the value right after
		// the single account.
		Assert.Matches("\"next_id\": 2", Store());
		// x_up closes the sign-up popup so that Home's LOGIN can be pressed.
		Play.Tap("x_up");
		Press("LOGIN");
		LogIn("nobody", "pw");
		// The screen prints the message's line break as a backslash and n, so the expected text
		// has a doubled backslash.
		Assert.True(Play.Shows("The email or password was incorrect.\\nPlease try again"));
	}

	[Fact]
	public void TwoSavesOfOneAccountOnItsOwnDeviceKeepTheAccountsWhenItIsChosen()
	{
		SignUp("hal@mail.x", "hal", "pw");
		Press("Nordadex Account Settings");
		// From here on the device is offline, so the refresh and skip below change only this
		// device's save.
		Press("Logout");
		ToReady();
		RefreshTheFirstChallenge();
		Press("Back");
		Press("Back");
		SkipABoard();
		Play.Start(Play.data, store);
		OpenLogIn();
		LogIn("hal", "pw");
		Assert.True(Play.Shows("You Have Two Save Files!"));
		// Both saves show their date, this device's its last sync
		Assert.Equal(2, Regex.Matches(Play.Screen(), "text \"[^\"]*\\d:\\d\\d:\\d\\d[^\"]*\" at").Count);
		Press("SAVE 1");
		// The account's challenges at once, not this device's
		ToReady();
		// The challenge was refreshed only offline, so Bonus Buddy is still shown: the account's
		// save was loaded.
		Assert.True(Play.Shows("Bonus Buddy"));
		Press("Back");
		Press("Back");
		SkipABoard();
		// The account had 3 skips, and one skip on the loaded save leaves 2 in the store.
		Assert.Matches("\"skips\": 2", Store());
	}
}
