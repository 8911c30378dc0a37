using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;

public class TutorialTests
{
	// Drags across the given board tiles (in board order 0..12), aiming at where the screen shows them now.
	static void Drag(params int[] path)
	{
		// Relies on the screen listing the 13 single-letter tile objects in board order, so
		// tiles[i] is tile i.
		MatchCollection tiles = Regex.Matches(Play.Screen(), "^object \"Roboto/\\w\" at (-?\\d+),(-?\\d+)$", RegexOptions.Multiline);
		List<string> points = new List<string>();
		foreach (int i in path)
			points.Add(tiles[i].Groups[1].Value + " " + tiles[i].Groups[2].Value);
		Play.Do("drag " + string.Join(" ", points));
		Play.Do("wait 3");
	}

	// The tutorial's score: the screen draws it only as digit images, so it is read from the running Tutorial.
	static int Score()
	{
		System.Type tutorial = Play.Type("Assembly-CSharp", "Tutorial");
		object cam = tutorial.GetField("cam", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		object component = cam.GetType().GetMethod("GetComponent").MakeGenericMethod(tutorial).Invoke(cam, null);
		return (int)tutorial.GetField("_score", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(component);
	}

	[Fact]
	public void HowToPlayTakesEachStepByDraggingThenOpensReady()
	{
		Play.ToHome();
		Play.Tap("Home/Info");
		Play.Do("wait 3");
		Play.Tap("Start Spelling!");
		Play.Do("wait 3");
		Assert.True(Play.Shows("Swipe to spell RUSH"));
		// RUSH dragged backwards must not count, so the prompt stays and the score stays 0.
		Drag(12, 11, 10, 9);
		Assert.True(Play.Shows("Swipe to spell RUSH"));
		Assert.Equal(0, Score());
		Drag(9, 10, 11, 12);
		int rush = Score();
		Assert.True(rush > 0);
		// Tiles 5 and 6 are revisited alternately, so one word may reuse tiles.
		Drag(1, 5, 6, 5, 6, 5);
		Assert.False(Play.Shows("Swipe to spell BANANA"));
		Play.Tap("Boosts/BB");
		Play.Do("wait 3");
		Assert.True(Play.Shows("the first month of the year (7)"));
		Drag(0, 5, 6, 10, 5, 9, 4);
		Assert.True(Play.Shows("Swipe to spell AJAR"));
		int before = Score();
		// x2 on A (passed twice) and x4 on J make AJAR 16 times a 4-letter word such as RUSH
		Drag(5, 0, 5, 9);
		// Taken as a difference because the score already holds the earlier steps.
		Assert.Equal(16 * rush, Score() - before);
		Drag(12, 8, 3, 8, 7, 2);
		Play.Tap("Play a Game");
		Play.Do("wait 2");
		Assert.True(Play.Shows("Pick a Mode"));
		// Six completed tutorial steps are expected, one matching analytics line each.
		Assert.Equal(6, Regex.Matches(File.ReadAllText(Path.Combine(Play.data, "analytics.log")), "tutorial_step.*completed").Count);
	}
}
