/*
 * Keyed stopwatches on Time.realtimeSinceStartup: Peek gives whole seconds elapsed, or for a
 * countdown the seconds left clamped at 0, and 0 for an unknown key; Stop reads the value, then
 * forgets the key.
 */
using UnityEngine;
using System.Collections.Generic;

// Named stopwatches in seconds; a countdown one reports the seconds left
public static class Timer
{
	static Dictionary<string, float> started = new Dictionary<string, float>();
	static Dictionary<string, int> countdowns = new Dictionary<string, int>();

	public static void Start(string key)
	{
		started[key] = Time.realtimeSinceStartup;
		countdowns.Remove(key);
	}

	public static void Start(string key, bool countdown, int seconds)
	{
		// A plain timer given seconds is back-dated, so Start(key, false, 30) peeks 30 at once.
		started[key] = countdown ? Time.realtimeSinceStartup : Time.realtimeSinceStartup - seconds;
		if (countdown) countdowns[key] = seconds;
		else countdowns.Remove(key);
	}

	public static int Peek(string key)
	{
		if (!started.ContainsKey(key)) return 0;
		int elapsed = (int)(Time.realtimeSinceStartup - started[key]);
		if (countdowns.ContainsKey(key)) return Mathf.Max(countdowns[key] - elapsed, 0);
		return elapsed;
	}

	public static int Stop(string key)
	{
		int result = Peek(key);
		started.Remove(key);
		countdowns.Remove(key);
		return result;
	}
}
