using UnityEngine;

// The stats of one mode as the earlier, unencrypted version kept them in PlayerPrefs: prefix + HIGHSCORE, WORDS, LONGEST, FINISHED.
public class SaveDataStats
{
	public int highscore;
	public int words;
	public string longest;
	public int finished;

	public SaveDataStats(string prefix)
	{
		// A missing key reads as 0 or an empty string, so a device without old data yields zero
		// stats.
		highscore = PlayerPrefs.HasKey(prefix + "HIGHSCORE") ? PlayerPrefs.GetInt(prefix + "HIGHSCORE") : 0;
		words = PlayerPrefs.HasKey(prefix + "WORDS") ? PlayerPrefs.GetInt(prefix + "WORDS") : 0;
		longest = PlayerPrefs.HasKey(prefix + "LONGEST") ? PlayerPrefs.GetString(prefix + "LONGEST") : string.Empty;
		finished = PlayerPrefs.HasKey(prefix + "FINISHED") ? PlayerPrefs.GetInt(prefix + "FINISHED") : 0;
	}
}
