/*
 * Turns store price strings into numbers and reads the strings Extensions.Chunk writes back into a
 * Hashtable.
 */
using System;
using System.Collections;
using System.Globalization;

public static class Extend
{
	// Store price string ("$4.99", "4,99 €", "1.234,56 zł") to a number
	public static float Money(string price)
	{
		string s = string.Empty;
		foreach (char c in price)
		{
			if (char.IsDigit(c) || c == '.' || c == ',') s += c;
		}
		// Trimming drops separators at the ends: "Rs. 499" first keeps ".499", which becomes
		// "499".
		s = s.Trim('.', ',');
		if (s.Length == 0) return 0f;
		// With both separators, "1.234,56" has its comma last, so dots go and it reads 1234.56; a
		// lone comma followed by three digits, as in "1,234", reads 1234.
		int dot = s.LastIndexOf('.'), comma = s.LastIndexOf(',');
		if (dot >= 0 && comma >= 0)
		{
			// the last separator is the decimal one
			s = dot > comma ? s.Replace(",", string.Empty) : s.Replace(".", string.Empty).Replace(',', '.');
		}
		else if (comma >= 0)
		{
			// "4,99" is a decimal comma, "1,234" groups thousands
			s = s.Length - comma - 1 == 3 ? s.Replace(",", string.Empty) : s.Replace(',', '.');
		}
		else if (dot >= 0 && s.Length - dot - 1 == 3)
		{
			// "1.234" and "1.234.567" group thousands
			s = s.Replace(".", string.Empty);
		}
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	// Inverse of Extensions.Chunk
	public static Hashtable Unchunk(string chunk)
	{
		Hashtable h = new Hashtable();
		if (string.IsNullOrEmpty(chunk)) return h;
		foreach (string pair in chunk.Split('&'))
		{
			int eq = pair.IndexOf('=');
			string key = Uri.UnescapeDataString(pair.Substring(0, eq));
			string v = Uri.UnescapeDataString(pair.Substring(eq + 1));
			// The first character of each value gives its type: n for null, i for an int, anything
			// else a string without that character.
			switch (v[0])
			{
				case 'n': h[key] = null; break;
				case 'i': h[key] = int.Parse(v.Substring(1)); break;
				default: h[key] = v.Substring(1); break;
			}
		}
		return h;
	}
}
