/*
 * Holds a message text, a split value and a list of indices, with linear searches that test
 * whether an index is listed and find its position.
 */
using UnityEngine;

class WinMessage
{
	public string text;
	public int[] index;
	public int split;

	public WinMessage(string text, int split, params int[] index)
	{
		this.text = text;
		this.index = index;
		this.split = split;
	}

	public bool HasIndex(int chk)
	{
		foreach (int i in index)
		{
			if (i == chk) return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the first matching position, or -1 when the value is absent.
	/// </summary>
	public int GetIndexOf(int chk)
	{
		for (int i = 0; i < index.Length; i++)
		{
			if (index[i] == chk) return i;
		}
		return -1;
	}
}
