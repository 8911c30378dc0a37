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
		keys = new string[] { prefix+"HIGHSCORE", prefix+"WORDS", prefix+"LONGEST", prefix+"FINISHED" };
		if( hashtable == null ) {
			_highscore = SecurePlayerPrefs.HasKey( keys[0] ) ? SecurePlayerPrefs.GetInt( keys[0] ) : 0;
			_words = SecurePlayerPrefs.HasKey( keys[1] ) ? SecurePlayerPrefs.GetInt( keys[1] ) : 0;
			_longest = SecurePlayerPrefs.HasKey( keys[2] ) ? SecurePlayerPrefs.GetString( keys[2], false ) : string.Empty;
			_games = SecurePlayerPrefs.HasKey( keys[3] ) ? SecurePlayerPrefs.GetInt( keys[3] ) : 0;
		} else {
			_highscore = hashtable.ContainsKey( keys[0] ) ? System.Convert.ToInt32( hashtable[keys[0]] ) : 0;
			_words = hashtable.ContainsKey( keys[1] ) ? System.Convert.ToInt32( hashtable[keys[1]] ) : 0;
			_longest = hashtable.ContainsKey( keys[2] ) ? hashtable[keys[2]] as string : string.Empty;
			_games = hashtable.ContainsKey( keys[3] ) ? System.Convert.ToInt32( hashtable[keys[3]] ) : 0;
		}
	}

	private string _longest;
	public string longest {
		get { return _longest; }
		set { _longest = value; SecurePlayerPrefs.SetString( keys[2], value, false ); } }

	private int _highscore;
	public int highscore {
		get { return _highscore; }
		set { _highscore = value; SecurePlayerPrefs.SetInt( keys[0], value ); } }

	private int _words;
	public int words {
		get { return _words; }
		set { _words = value; SecurePlayerPrefs.SetInt( keys[1], value ); } }

	private int _games;
	public int games {
		get { return _games; }
		set { _games = value; SecurePlayerPrefs.SetInt( keys[3], value ); } }

	public Hashtable asHashtable() {
		Hashtable hashtable = new Hashtable();
		hashtable.Add( keys[0], highscore );
		hashtable.Add( keys[1], words );
		hashtable.Add( keys[2], longest );
		hashtable.Add( keys[3], games );
		return hashtable;
	}
}
