using System;
using System.Collections;
using UnityEngine;

// The game's prefs over PlayerPrefs, each value plainly under its own key (nothing is encrypted).
// The *Offline setters keep a value on this device; the other setters also send it to the player's ZenmeRix account when logged in.
public static class SecurePlayerPrefs
{
	public static bool HasKey(string key)
	{
		return PlayerPrefs.HasKey(key);
	}

	public static void DeleteKey(string key)
	{
		PlayerPrefs.DeleteKey(key);
		// Every write saves at once instead of waiting for the application to quit.
		PlayerPrefs.Save();
	}

	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	public static int GetIntForAccount(string key)
	{
		// A missing key falls back to the account's default, not to PlayerPrefs' 0.
		return HasKey(key) ? GetInt(key) : Account.GetDefaultInt(key);
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static string GetString(string key, string defaultValue)
	{
		return HasKey(key) ? GetString(key) : defaultValue;
	}

	// encrypted: kept for callers; every value is stored plain, so it reads the same
	public static string GetString(string key, bool encrypted)
	{
		return GetString(key);
	}

	public static string GetStringForAccount(string key)
	{
		return HasKey(key) ? GetString(key) : Account.GetDefaultString(key);
	}

	public static void SetInt(string key, int value)
	{
		SetIntOffline(key, value);
		Send(key, value);
	}

	public static void SetIntOffline(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}

	public static void SetString(string key, string value)
	{
		SetStringOffline(key, value);
		Send(key, value);
	}

	public static void SetString(string key, string value, bool encrypted)
	{
		SetString(key, value);
	}

	public static void SetStringOffline(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	public static void SetMultipleOffline(Hashtable values)
	{
		foreach (DictionaryEntry pair in values)
		{
			// Strings and nulls are stored as strings. Anything else goes through Convert.ToInt32,
			// which throws for values it can't convert. One Save covers the whole batch.
			if (pair.Value is string || pair.Value == null)
			{
				PlayerPrefs.SetString(pair.Key as string, pair.Value as string);
			}
			else
			{
				PlayerPrefs.SetInt(pair.Key as string, Convert.ToInt32(pair.Value));
			}
		}
		PlayerPrefs.Save();
	}

	// Logged in: an account is set and the player has not chosen to play offline.
	static void Send(string key, object value)
	{
		// The local write has already happened by now; only the server copy is skipped.
		if (Account.user_id <= 0 || Account.offline)
		{
			return;
		}
		Hashtable data = new Hashtable();
		data.Add(key, value);
		// No error handler is passed. Only the first callback stamps lastsynced.
		ZenmeRix.instance.SetDataMultiple(data, (parameters) => { Account.lastsynced = DateTime.Now.ToString(); }, null);
	}
}
