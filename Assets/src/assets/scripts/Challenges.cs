using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Persistent singleton holding the three live challenges: easy in slot 0, medium in 1, hard in 2.
/// </summary>
public class Challenges : MonoBehaviour {
	// Challenge types
	const byte SIMPLE = 0;
	const byte NUMERIC = 1;
	const byte RULE = 2;
	
	// Array of all challenges, indices:
	// 0: Easy challenge index
	// 1: Medium challenge index
	// 2: Hard challenge index
	public static Challenge[] current;
	
	// Challenge for the How To Play screen
	public static Challenge example;
	
	// Challenge previews
	public static PreviewChallenge p1, p2;
	
	// Generic challenge stuff
	Rect[] rtxt;
	Vector2[] midp;
	Rect area;
	
	// This class is a static singleton instance
	public static Challenges instance;
	
	// -------------------------------------------
	// Completed challenges
	// -------------------------------------------
	
	public static List<string> completed_easy;
	public static List<string> completed_medm;
	public static List<string> completed_hard;
	
	Button close;
	
	public static bool doubled = false;
	
	// Challenge data counts MUST MATCH the following handmade arrays
	
	public static readonly byte[] T_easy = new byte[] { 0, 1, 0, 0, 0, 1, 1, 1, 0, 0, 1, 1, 0, 1, 0, 1, 1 };
	public static readonly byte[] T_medm = new byte[] { 1, 0, 0, 1, 0, 0, 1, 1, 2, 0, 1, 2, 1, 1, 0 };
	public static readonly byte[] T_hard = new byte[] { 1, 1, 1, 1, 1, 0, 1, 1, 1 };
	
	static readonly string[] dirs = new string[] { "Easy/", "Med/", "Hard/" };
	
	// Number of games played
	public static int games {
		get { return Account.gamesplayed; }
		set { Account.gamesplayed = value; }
	}
	
	void Start () {
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		float w = Screen.width;
		float h = Const.height;
		area = new Rect(w * 0.01f, h * 0.025f, w * 0.98f, h * 0.95f);
		
		// Challenge layout
		Challenge.width = area.width * 0.3275f;
		Challenge.height = area.height * 0.475f;
		// The three cards plus two gaps fill the area exactly. Each gap is (1 - 3 * 0.3275) / 2 =
		// 0.00875 of the width, so Challenge.x works out to area.x.
		Challenge.gap = (area.width - Challenge.width * 3f) * 0.5f;
		Challenge.x = area.x + (area.width - Challenge.gap * 2f - Challenge.width * 3f) * 0.5f;
		Challenge.y = area.y + (area.height - Challenge.height) * 0.5f;
		
		// Challenge textures
		Challenge.rback = Resources.Load("Challenge/Ref-Back", typeof(Texture2D)) as Texture2D;
		Challenge.rfront = Resources.Load("Challenge/Ref-Front", typeof(Texture2D)) as Texture2D;
		Challenge.sbar = Resources.Load("Challenge/Progress", typeof(Texture2D)) as Texture2D;
		Challenge.gemmat = new Material(Const.guitex);
		Challenge.gemmat.color = Const.colr[29];
		// Loaded only once, because deals also draw Challenge.filled.
		if (Challenge.filled == null) {
			Challenge.filled = Resources.Load("Challenge/Filled", typeof(Texture2D)) as Texture2D;
		}
		Challenge.unfilled = Resources.Load("Challenge/Unfilled", typeof(Texture2D)) as Texture2D;
		
		// Current challenges
		current = new Challenge[3];
		// The account indices only ever grow, and the modulo wraps them back to the first
		// challenge after the last.
		current[0] = CreateChallengeFromData(GetData(0, Account.easyidx % T_easy.Length), 0);
		current[1] = CreateChallengeFromData(GetData(1, Account.medmidx % T_medm.Length), 1);
		current[2] = CreateChallengeFromData(GetData(2, Account.hardidx % T_hard.Length), 2);
		// The gems overload always builds a UseChallenge, whatever category the data has.
		example = CreateChallengeFromData(GetData(0, 0), 2, 0);
		
		// Header texts
		rtxt = new Rect[2];
		Rect r = new Rect(area.x, area.y + area.height * 0.025f, area.width, area.height * 0.15f);
		rtxt[0] = Fonts.Adjust(ref r, 0.9f);
		// The subtitle starts below the header by the header's scaled text height.
		r.y += Fonts.poe.CalcSize(new GUIContent("Challenges:")).y * Fonts.ratio.y * 0.9f;
		r.height = Fonts.rob.CalcSize(new GUIContent("Complete challenges to earn extra gems")).y * Fonts.ratio.y * 0.6f;
		rtxt[1] = Fonts.Adjust(ref r, 0.6f);
		midp = new Vector2[3];
		midp[0] = rtxt[0].center;
		midp[1] = rtxt[1].center;
	}
	
	// Returns a challenge data based on its index and order
	public static GameSaveData.ChallengeData GetData (int idx, int order) {
		string path = "Challenges/" + dirs[idx] + order;
		byte type;
		switch (idx) {
			// Easy
			case 0: type = T_easy[order]; break;
			// Medium
			case 1: type = T_medm[order]; break;
			// Hard
			default: type = T_hard[order]; break;
		}
		
		// Any type other than SIMPLE or NUMERIC loads as RuleData.
		switch (type) {
			case SIMPLE: return ProtoLoader.loadObjectFromResources<GameSaveData.ChallengeData>(path);
			case NUMERIC: return ProtoLoader.loadObjectFromResources<GameSaveData.NumericData>(path);
			default: return ProtoLoader.loadObjectFromResources<GameSaveData.RuleData>(path);
		}
	}
	
	// Completes a challenge when that challenge has been fully completed
	public static void CompleteChallenge (int idx, bool skipped = false) {
		// Get current challenge data for adding to complete challenges list
		string s = "";
		switch (idx) {
			case 0:
				s = (Type.GetString(GetData(idx, Account.easyidx % T_easy.Length)));
			break;
			case 1:
				s = (Type.GetString(GetData(idx, Account.medmidx % T_medm.Length)));
			break;
			default:
				s = (Type.GetString(GetData(idx, Account.hardidx % T_hard.Length)));
			break;
		}
		
		// When skipped, log it to the analytics server
		if (!skipped) {
			// Only completed_easy is tested, because all three lists are always created together.
			if (completed_easy == null) {
				completed_easy = new List<string>();
				completed_medm = new List<string>();
				completed_hard = new List<string>();
			}
			
			switch (idx) {
				case 0:
					completed_easy.Add(s);
				break;
				case 1:
					completed_medm.Add(s);
				break;
				default:
					completed_hard.Add(s);
				break;
			}
		} else {
			A3.ChallengeSkip(s);
		}
		
		// Create new challenge
		GameSaveData.ChallengeData newch = null;
		switch (idx) {
			case 0:
				// Pre-increment: the index is advanced and saved before the lookup, so the
				// replacement is the next challenge in order.
				newch = (GetData(idx, ++Account.easyidx % T_easy.Length));
			break;
			case 1:
				newch = (GetData(idx, ++Account.medmidx % T_medm.Length));
			break;
			default:
				newch = (GetData(idx, ++Account.hardidx % T_hard.Length));
			break;
		}
		
		// Do not reward or log to the analytics server when skipping challenges
		if (!skipped) {
			int reward = 1 + idx;
			
			if (doubled) reward *= 2;
			
			// Every reward gets a fresh GUID, and it is logged before the gems are added.
			A3.FlowInGems("challenge_reward", "challenge_completed", reward, Guid.NewGuid().ToString());
			Account.gems += reward;
		}
		
		current[idx] = CreateChallengeFromData(newch, idx);
		
		if (skipped) {
			// Put a timer when skipping challenges
			Account.lastrefresh = DateTime.Now.ToString();
			Timer.Start("REFRESH", true, 3600);
		}
	}
	
	static Challenge CreateChallengeFromData (GameSaveData.ChallengeData data, int idx, int gems) {
		return new UseChallenge(data, idx, gems);
	}
	
	// Creates a new challenge instance from a GameSaveData.ChallengeData instance
	static Challenge CreateChallengeFromData (GameSaveData.ChallengeData data, int idx) {
		// data must be non-null. SCORE data must be NumericData, since a failed "as" cast yields
		// null. Any category other than SCORE, SPELL or USE becomes a clear challenge.
		switch (data.category) {
			// Score ch.
			case Type.Category.SCORE: return new ScoreChallenge(data as GameSaveData.NumericData, idx);
			
			// Points ch.
			case Type.Category.SPELL:
				// Create numeric spell ch.
				if (data is GameSaveData.NumericData) {
					return new NumericSpellChallenge(data as GameSaveData.NumericData, idx);
				
				// Create search spell ch.
				} else if (data is GameSaveData.RuleData) {
					return new RuleSpellChallenge(data as GameSaveData.RuleData, idx);
				
				// Create empty instance
				} else {
					return new Challenge(data, idx, -1);
				}
			
			// Use ch.
			case Type.Category.USE: return new UseChallenge(data, idx);
			
			// Clear ch.
			default:
				// Clear numeric ch.
				if (data is GameSaveData.NumericData) {
					return new ClearChallenge(data as GameSaveData.NumericData, idx);
				
				// Clear simple ch.
				} else {
					return new ClearChallenge(data, idx);
				}
		}
	}
	
	// Challenge drawing and animating ----------
	
	public void DrawInst () {
		current[0].Draw();
		current[1].Draw();
		current[2].Draw();
		
		Fonts.Poe(ref rtxt[0], ref midp[0], "Challenges:", 0.9f, 6);
		Fonts.Rob(ref rtxt[1], ref midp[1], "Complete challenges to earn extra gems.", 0.6f, 1);
	}
	
	public void DrawSummaryInst () {
		current[0].DrawSummary();
		current[1].DrawSummary();
		current[2].DrawSummary();
	}
	
	public void DrawStartGameInst () {
		DrawInst();
	}
	
	public static void Draw () {
		instance.DrawInst();
	}
	
	public static void DrawSummary () {
		instance.DrawSummaryInst();
	}
	
	public static void DrawStartGame () {
		instance.DrawStartGameInst();
	}
	
	// Challenge checking
	// Different checkers for each challenge type
	
	// When boosts are used
	public static bool CheckBoosts (int type, bool timerred, int challengeidx = 0) {
		// An exact match of the boost type completes any challenge. The "close" variants also need
		// the timer to be red.
		if (!current[challengeidx].completed) {
			if (current[challengeidx].data.type == type) {
				current[challengeidx].completed = true;
			}
		}
		if (!current[challengeidx].completed) {
			switch (current[challengeidx].data.type) {
				case Type.Use.CLOSECHILL: {
					// Quick freeze during timer red
					if (type == Type.Use.CHILLOUT && timerred) {
						current[challengeidx].completed = true;
					}
				} break;
				case Type.Use.CLOSESKIP: {
					// Skip during timer red
					if (type == Type.Use.SKIP && timerred) {
						current[challengeidx].completed = true;
					}
				} break;
			}	
		}
		// This also returns true when the challenge was already completed before this call.
		return current[challengeidx].completed;
	}

	public static void Check (
		ref string answer, ref int[] clicks, ref int multiplier,
		ref int boardscore, ref int wordscore, List<string> words,
		ref int wordcount, ref bool cleared, ref int freezewords, bool fromcontinue,
		ref string longest, ref bool bonusbuddyspelled, bool redtimer,
		bool yellowtimer, bool greentimer, ref bool isbonus, ref float rushtime
	) {
		// i = challenge indices (0, 1, 2)
		for (int i = 0; i < 3; i++) {
			// For incomplete challenges
			if (!current[i].completed) {
				current[i].completed = CheckIndividual(
					i, current[i].data, ref answer, ref clicks, ref multiplier,
					ref boardscore, ref wordscore, words, ref wordcount,
					ref cleared, ref freezewords, ref fromcontinue, ref longest,
					ref bonusbuddyspelled, ref redtimer, ref yellowtimer,
					ref greentimer, ref isbonus, ref rushtime
				);
			}
		}
	}
	
	public static bool CheckIndividual (
		int i, GameSaveData.ChallengeData data, ref string answer, ref int[] clicks, ref int multiplier,
		ref int boardscore, ref int wordscore, List<string> words,
		ref int wordcount, ref bool cleared, ref int freezewords, ref bool fromcontinue,
		ref string longest, ref bool bonusbuddyspelled, ref bool redtimer,
		ref bool yellowtimer, ref bool greentimer, ref bool isbonus, ref float rushtime
	) {
		// SCORE, SPELL and USE always return inside this switch. Only the remaining (clear)
		// category reaches the code below.
		switch (data.category) {
			// For score event challenges
			// Only check immediately after a word
			case Type.Category.SCORE: {
				switch (data.type) {
					// Board score
					case Type.Score.BOARD: {
						// Update percentage
						current[i].percent = (float) boardscore / (data as GameSaveData.NumericData).goal;
						return boardscore >= (data as GameSaveData.NumericData).goal;
					}
					
					// Word score
					default: {
						// Update percentage
						current[i].percent = (float) wordscore / (data as GameSaveData.NumericData).goal;
						return wordscore >= (data as GameSaveData.NumericData).goal;
					}
				}
			}
			
			// For points spell challenges
			// Only check immediately after a word
			case Type.Category.SPELL: {
				switch (data.type) {
					// Max points
					case Type.Spell.LONG: {
						// True when this word ties the longest length seen, so a tie also counts.
						return answer.Length == longest.Length;
					}
					
					// Max and timer red
					case Type.Spell.CLOSE: {
						return redtimer && isbonus;
					}
					
					// Max and bigword
					case Type.Spell.BONUS: {
						return isbonus;
					}
					
					// Word count
					case Type.Spell.BOARD: {
						// Update percentage
						current[i].percent = (float) words.Count /
											(data as GameSaveData.NumericData).goal;
						// Equality, not >=. Only the word that brings the count exactly to goal
						// completes it.
						return words.Count == (data as GameSaveData.NumericData).goal;
					}
					
					// Freeze words
					case Type.Spell.CHILL: {
						// Update percentage
						current[i].percent = (float) freezewords /
											(data as GameSaveData.NumericData).goal;
						return freezewords >= (data as GameSaveData.NumericData).goal;
					}
					
					// Tiles contribute tilecount times on a word
					case Type.Spell.SAME: {
						// Counts uses per tile, so every clicks value must be 0..12. For goal 3,
						// one tile clicked three times gives counts 1, 2, 3, which raises max to
						// 2, then to 3, and 3 equals goal.
						int[] times = new int[13];
						
						int max = 1;
						int goal = (data as GameSaveData.NumericData).goal;
						for (int j = 0; j < answer.Length; j++) {
							int newcount = ++times[clicks[j]];
							
							// If it ever happens true, we can return true
							if (newcount > max && ++max == goal) {
								return true;
							}
						}
						
						return false;
					}
					
					// Unique tiles in word = 'goal'
					case Type.Spell.TILES: {
						// Distinct tiles, not letters: two tiles with the same letter count as
						// two.
						return GetTilesFromClicks(ref clicks, answer.Length) >= (data as GameSaveData.NumericData).goal;
					}
					
					// At least 'goal' letters
					case Type.Spell.LENGTH: {
						return answer.Length >= (data as GameSaveData.NumericData).goal;
					}
					
					// 'goal' letters and rule...
					case Type.Spell.FRUGAL: {
						// Exactly goal letters, built from at most rule distinct tiles.
						return answer.Length == (data as GameSaveData.RuleData).goal &&
							GetTilesFromClicks(ref clicks, answer.Length) <= (data as GameSaveData.RuleData).rule;
					}
					
					// Start and end with the same letter
					case Type.Spell.LOOP: {
						// Compares tile indices, so the word must start and end on the same tile.
						// answer must be non-empty.
						return clicks[0] == clicks[answer.Length - 1];
					}
					
					// Palindrome
					case Type.Spell.PALINDROME: {
						// Only 5-letter words can count.
						return answer.Length == 5 && answer[0] == answer[4] && answer[1] == answer[3];
					}
					
					// Score multiplier x
					default: {
						return multiplier == (data as GameSaveData.NumericData).goal;
					}
				}
			}
			
			// For use challenges
			// Only check immediately after a word
			case Type.Category.USE: {
				switch (data.type) {
					// Bonus Buddy Spell
					case Type.Use.BUDDYSPELL: {
						return bonusbuddyspelled;
					}
				}
				return false;
			}
		}
		
		// For cleared challenges
		// Only check immediately after clear
		if (!cleared) return false;
		switch (data.type) {
			// Rush Clear
			case Type.Clear.RUSH: {
				// Strictly less than goal. A clear at exactly goal does not count.
				return rushtime < ((data as GameSaveData.NumericData).goal);
			}
			
			// Freezer Clear
			case Type.Clear.CHILL: {
				return freezewords > 0;
			}
			
			// Timer red when neither the game mode nor the boosts are Rush
			case Type.Clear.RED: {
				return redtimer;
			}
			
			// Timer yellow when neither the game mode nor the boosts are Rush
			case Type.Clear.YELLOW: {
				return yellowtimer;
			}
			
			// Timer green when neither the game mode nor the boosts are Rush
			case Type.Clear.GREEN: {
				return greentimer;
			}
			
			// Word count
			default: {
				// The clear must take goal words or fewer.
				return words.Count <= (data as GameSaveData.NumericData).goal;
			}
		}
	}
	
	// Gets number of tiles used in the selection from the selected indices
	static int GetTilesFromClicks (ref int[] clicks, int length) {
		// Counts the distinct values among the first length entries of clicks. Entries past length
		// are ignored.
		List<int> tiles = new List<int>();
		for (int i = 0; i < length; i++) {
			if (!tiles.Contains(clicks[i])) tiles.Add(clicks[i]);
		}
		return tiles.Count;
	}
}
