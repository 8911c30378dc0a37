/*
 * Unit tests that call the program's classes directly, without Play. Frame sets the pointer and
 * the button for one Runtime.Step. NewDevice resets the runtime and the screen size and gives each
 * test its own persistent data folder, plus a sign-in store path passed through the ZENMERIX_STORE
 * variable.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class OwnClassesTests
{
	// One frame with the pointer at (x, y), GUI pixels from the top left, and button 0 held or not.
	static void Frame(float x, float y, bool held)
	{
		// Input's y axis counts up from the bottom, so GUI y 120 on a 720-pixel screen becomes
		// 600.
		Input.mousePosition = new Vector3(x, Screen.height - y, 0f);
		Input.SetMouseButton(held);
		Runtime.Step();
	}

	static void NewDevice()
	{
		Runtime.Reset();
		Screen.width = 1280;
		Screen.height = 720;
		string dir = Path.Combine(Path.GetTempPath(), "lexigo-unit-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Application.persistentDataPath = dir;
		// The store test below reads this same variable to open the JSON file the program wrote.
		Environment.SetEnvironmentVariable("ZENMERIX_STORE", Path.Combine(dir, "zenmerix.json"));
	}

	[Fact]
	public void AButtonFiresOnlyWhenPressedAndReleasedInside()
	{
		NewDevice();
		Rect area = new Rect(100, 100, 50, 50);
		bool sel = false, dow = false;
		Frame(120, 120, true);
		// Pressing inside only arms the button (dow); it fires on the release inside.
		Assert.False(Extensions.CheckButton(ref area, ref sel, ref dow));
		Assert.True(dow);
		Frame(120, 120, false);
		Assert.True(Extensions.CheckButton(ref area, ref sel, ref dow));

		Frame(120, 120, true);
		Extensions.CheckButton(ref area, ref sel, ref dow);
		Frame(300, 300, true);
		Extensions.CheckButton(ref area, ref sel, ref dow);
		// Moving out while held disarms the button, so the release outside does not fire.
		Assert.False(dow);
		Frame(300, 300, false);
		Assert.False(Extensions.CheckButton(ref area, ref sel, ref dow));

		Frame(300, 300, true);
		Extensions.CheckButton(ref area, ref sel, ref dow);
		Frame(120, 120, true);
		Extensions.CheckButton(ref area, ref sel, ref dow);
		Frame(120, 120, false);
		// A press that began outside never fires, even when it is released inside.
		Assert.False(Extensions.CheckButton(ref area, ref sel, ref dow));

		int bsel = -1;
		bool bdow = false;
		Rect[] areas = { new Rect(0, 0, 50, 50), new Rect(100, 100, 50, 50) };
		Frame(120, 120, true);
		Assert.Equal(-1, Extensions.CheckButtons(ref bsel, ref bdow, areas));
		// While held, CheckButtons returns -1 but records which area the press fell in; here the
		// second area, index 1.
		Assert.Equal(1, bsel);
		Frame(120, 120, false);
		Assert.Equal(1, Extensions.CheckButtons(ref bsel, ref bdow, areas));
		Frame(20, 20, true);
		Extensions.CheckButtons(ref bsel, ref bdow, areas);
		Frame(120, 120, true);
		Extensions.CheckButtons(ref bsel, ref bdow, areas);
		Frame(120, 120, false);
		Assert.Equal(-1, Extensions.CheckButtons(ref bsel, ref bdow, areas));
	}

	[Fact]
	public void ChunkAndUnchunkGiveBackTheTable()
	{
		Hashtable saved = new Hashtable { { "words", 12 }, { "board", "ORUSTMGSANEET" }, { "a=b&c", "x&y=z" } };
		// Keys and values containing = and & survive the round trip, and 12 comes back as an int.
		Hashtable back = Extend.Unchunk(saved.Chunk());
		Assert.Equal(3, back.Count);
		Assert.Equal(12, back["words"]);
		Assert.Equal("ORUSTMGSANEET", back["board"]);
		Assert.Equal("x&y=z", back["a=b&c"]);
	}

	[Fact]
	public void TheRefreshCountdownRunsDownToZero()
	{
		NewDevice();
		// Each step now lasts 60 seconds, so one step takes 3600 down to 3540, and 70 more steps
		// (4200 s) run past zero, where the countdown stays at 0.
		Runtime.frameTime = 60f;
		Timer.Start("REFRESH", true, 3600);
		Runtime.Step();
		Assert.Equal(3540, Timer.Peek("REFRESH"));
		for (int i = 0; i < 70; i++)
			Runtime.Step();
		Assert.Equal(0, Timer.Peek("REFRESH"));
		// Runtime's statics outlive the test, so the usual frame time is put back for the tests
		// that follow.
		Runtime.frameTime = 1f / 30f;
	}

	[Fact]
	public void AccountValuesFallBackToTheDefaultsAndOfflineOnesStayOnThisDevice()
	{
		NewDevice();
		// With no saved values, all three boosts read as 3.
		Assert.Equal(3, SecurePlayerPrefs.GetIntForAccount("chills"));
		Assert.Equal(3, SecurePlayerPrefs.GetIntForAccount("skips"));
		Assert.Equal(3, SecurePlayerPrefs.GetIntForAccount("buddies"));

		// This registers user 1 in the store and then marks the device as signed in as that user
		// by hand.
		ZenmeRix.instance.RegisterUser(new CreateAccountData("ann@example.org", "ann", "secret"), null, null);
		Account.offline = false;
		Account.user_id = 1;
		SecurePlayerPrefs.SetIntOffline("skips", 7);
		SecurePlayerPrefs.SetInt("chills", 9);
		JsonElement rush = JsonDocument.Parse(File.ReadAllText(Environment.GetEnvironmentVariable("ZENMERIX_STORE"))).RootElement.GetProperty("users").GetProperty("1").GetProperty("rush");
		Assert.Equal(9, rush.GetProperty("chills").GetInt32());
		Assert.Equal(3, rush.GetProperty("skips").GetInt32());
		// The offline write changes only the device's value: the store keeps skips at 3 while the
		// device reads 7. SetInt, by contrast, reached the store's rush record as 9.
		Assert.Equal(7, SecurePlayerPrefs.GetIntForAccount("skips"));
	}

	[Fact]
	public void ASavedZeroGrantsNoDoubler()
	{
		NewDevice();
		// A saved 0 must read as no doubler, and only 1 grants it.
		SecurePlayerPrefs.SetIntOffline("hasdoubler", 0);
		Account.LoadOfflineData();
		Assert.False(Account.hasdoubler);
		SecurePlayerPrefs.SetIntOffline("hasdoubler", 1);
		Account.LoadOfflineData();
		Assert.True(Account.hasdoubler);
	}
}
