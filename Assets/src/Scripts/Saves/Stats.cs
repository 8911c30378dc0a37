/*
 * Keeps one set of player statistics (high score, word count, longest word and games count) whose
 * storage keys all start with a given prefix, so several sets can live side by side. The
 * constructor builds the four keys, then fills the backing fields either from SecurePlayerPrefs or
 * from a supplied Hashtable. Each property setter writes the new value straight back to
 * SecurePlayerPrefs. asHashtable emits the same keys, so its output can be passed back into the
 * constructor.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Stats
{
	public string prefix = string.Empty;
	private string[] keys;
	public static class IDX
	{
		public const int HIGHSCORE = 0;
		public const int WORDS = 1;
		public const int LONGEST = 2;
		public const int GAMES = 3;
	}

	public Stats( string prefix, Hashtable hashtable = null )
	{
		this.prefix = prefix;
		// The order of this array must match the IDX constants; the games count is stored under
		// the "FINISHED" suffix, not "GAMES".
		keys = new string[] { prefix+"HIGHSCORE", prefix+"WORDS", prefix+"LONGEST", prefix+"FINISHED" };
		if( hashtable == null ) {
			// A missing key falls back to 0, or to an empty string for the longest word.
			_highscore = SecurePlayerPrefs.HasKey( keys[IDX.HIGHSCORE] ) ? SecurePlayerPrefs.GetInt( keys[IDX.HIGHSCORE] ) : 0;
			_words = SecurePlayerPrefs.HasKey( keys[IDX.WORDS] ) ? SecurePlayerPrefs.GetInt( keys[IDX.WORDS] ) : 0;
			_longest = SecurePlayerPrefs.HasKey( keys[IDX.LONGEST] ) ? SecurePlayerPrefs.GetString( keys[IDX.LONGEST], false ) : string.Empty;
			_games = SecurePlayerPrefs.HasKey( keys[IDX.GAMES] ) ? SecurePlayerPrefs.GetInt( keys[IDX.GAMES] ) : 0;
		} else {
			// Convert.ToInt32 accepts boxed longs, doubles or numeric strings; loading here
			// assigns the fields directly, so nothing is written to prefs.
			_highscore = hashtable.ContainsKey( keys[IDX.HIGHSCORE] ) ? System.Convert.ToInt32( hashtable[keys[IDX.HIGHSCORE]] ) : 0;
			_words = hashtable.ContainsKey( keys[IDX.WORDS] ) ? System.Convert.ToInt32( hashtable[keys[IDX.WORDS]] ) : 0;
			// A value that is not a string becomes null here, not empty.
			_longest = hashtable.ContainsKey( keys[IDX.LONGEST] ) ? hashtable[keys[IDX.LONGEST]] as string : string.Empty;
			_games = hashtable.ContainsKey( keys[IDX.GAMES] ) ? System.Convert.ToInt32( hashtable[keys[IDX.GAMES]] ) : 0;
		}
	}

	private string _longest;
	public string longest {
		get { return _longest; }
		set { _longest = value; SecurePlayerPrefs.SetString( keys[IDX.LONGEST], value, false ); } }

	private int _highscore;
	public int highscore {
		get { return _highscore; }
		set { _highscore = value; SecurePlayerPrefs.SetInt( keys[IDX.HIGHSCORE], value ); } }

	private int _words;
	public int words {
		get { return _words; }
		set { _words = value; SecurePlayerPrefs.SetInt( keys[IDX.WORDS], value ); } }

	private int _games;
	public int games {
		get { return _games; }
		set { _games = value; SecurePlayerPrefs.SetInt( keys[IDX.GAMES], value ); } }

	/// <summary>
	/// Reads through the getters, so it returns the values currently held in memory.
	/// </summary>
	public Hashtable asHashtable() {
		Hashtable hashtable = new Hashtable();
		hashtable.Add( keys[IDX.HIGHSCORE], highscore );
		hashtable.Add( keys[IDX.WORDS], words );
		hashtable.Add( keys[IDX.LONGEST], longest );
		hashtable.Add( keys[IDX.GAMES], games );
		return hashtable;
	}
}
