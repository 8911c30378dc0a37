using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class Extensions
{
	// One button: press inside marks it, release inside fires (same as DOW.DOWClickable.Check)
	public static bool CheckButton(ref Rect area, ref bool sel, ref bool dow)
	{
		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
		{
			// Mouse input counts y from the bottom and GUI rects from the top, so y is flipped.
			Vector2 pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (Input.GetMouseButtonDown(0))
			{
				if (area.Contains(pos)) sel = dow = true;
			}
			else if (sel)
			{
				dow = area.Contains(pos);
			}
			// Nothing fires while the button is held; the result comes on the first frame after
			// release.
			return false;
		}
		// It fires only if the press began inside and the pointer was still inside on the last
		// held frame. Both flags reset for the next press.
		bool result = sel && dow;
		sel = dow = false;
		return result;
	}

	// Several buttons: sel is the one pressed, the index is returned when released on it, else -1
	public static int CheckButtons(ref int sel, ref bool dow, params Rect[] areas)
	{
		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0))
		{
			Vector2 pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (Input.GetMouseButtonDown(0))
			{
				// A press outside every area leaves sel at -1, so the release returns -1.
				sel = -1;
				dow = false;
				for (int i = 0; i < areas.Length; i++)
				{
					if (areas[i].Contains(pos))
					{
						sel = i;
						dow = true;
						break;
					}
				}
			}
			else if (sel >= 0 && sel < areas.Length)
			{
				dow = areas[sel].Contains(pos);
			}
			return -1;
		}
		// A release outside the pressed area returns -1.
		int result = dow ? sel : -1;
		sel = -1;
		dow = false;
		return result;
	}

	// Darkens the screen behind a popup
	public static void DrawOverlay(float p)
	{
		// p from 0 to 1 maps to alpha 0 to 0.7 on a near-black shade of 0.1.
		DrawOverlay(0.1f, Mathf.Clamp01(p) * 0.7f);
	}

	public static void DrawOverlay(float shade, float alpha)
	{
		GUI.color = new Color(shade, shade, shade, alpha);
		GUI.DrawTexture(Const.full, Const.pixl);
		// GUI.color is global, so it is restored before anything else is drawn.
		GUI.color = Const.colr[0];
	}

	// Background of a full screen overlay: title band, divider and body
	public static void DrawBackWithDivider(float p)
	{
		GUI.color = new Color(1f, 1f, 1f, p);
		Const.back1.Draw();
		Const.overlaydiv.Draw();
		Const.back2.Draw();
		GUI.color = Const.colr[0];
	}

	public static bool Has<T>(this T[] a, T v)
	{
		return Array.IndexOf(a, v) >= 0;
	}

	public static int IndexOf(string[] a, string v)
	{
		return Array.IndexOf(a, v);
	}

	public static bool Rare(char letter)
	{
		switch (letter)
		{
			case 'X':
			case 'Y':
			case 'Z':
			case 'J':
			case 'K':
			case 'Q':
				return true;
		}
		return false;
	}

	public static Color ToColor(this Color32 c)
	{
		return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static int TryToGetInt(this Hashtable h, string key)
	{
		// A missing key falls back to the account default. Convert.ToInt32 accepts numeric strings
		// and turns a stored null into 0.
		return h.ContainsKey(key) ? Convert.ToInt32(h[key]) : Account.GetDefaultInt(key);
	}

	public static bool TryToGetBool(this Hashtable h, string key)
	{
		if (!h.ContainsKey(key)) return Account.GetDefaultBool(key);
		// Stored numbers count as bools: any nonzero value is true.
		return h[key] is bool ? (bool)h[key] : Convert.ToInt32(h[key]) != 0;
	}

	// One string of the whole table (read back by Extend.Unchunk): key=type+value pairs joined by '&'
	public static string Chunk(this Hashtable h)
	{
		List<string> pairs = new List<string>();
		foreach (DictionaryEntry e in h)
		{
			string v;
			// Only int keeps its type. Other numbers become 's' strings and come back from Unchunk
			// as strings.
			if (e.Value == null) v = "n";
			else if (e.Value is int) v = "i" + e.Value.ToString();
			else v = "s" + e.Value.ToString();
			// Escaping both sides keeps '&' and '=' inside keys and values from breaking the
			// split. For example, key "a b" with value 3 becomes "a%20b=i3".
			pairs.Add(Uri.EscapeDataString(e.Key.ToString()) + "=" + Uri.EscapeDataString(v));
		}
		return string.Join("&", pairs.ToArray());
	}

	// New dictionary with me's entries, then the others' (later ones win)
	public static Dictionary<K, V> MergeLeft<K, V>(this Dictionary<K, V> me, params Dictionary<K, V>[] others)
	{
		// me is left unchanged. The copy uses the default key comparer, not the one me was built
		// with.
		Dictionary<K, V> merged = new Dictionary<K, V>(me);
		foreach (Dictionary<K, V> other in others)
		{
			foreach (KeyValuePair<K, V> pair in other)
				merged[pair.Key] = pair.Value;
		}
		return merged;
	}
}
