/*
 * Runs a word game on a 13-tile hexagonal board. The player swipes across neighbouring tiles to
 * spell words, which are checked against the puzzle's word list, scored, and kept in a sorted
 * history. Start either restores a saved session or picks a new puzzle, then lays out the tiles
 * and multiplier pawns. Update turns held-mouse input into letters through AddLetter and hands
 * each released swipe to TryToAddWord, while OnGUI draws the HUD from fields that HOTween
 * animates. Once a board's word quota is met, NextBoard either chains Next and ChangeChallenge to
 * flip in a new puzzle or ends the game. After each accepted word the state is written through
 * SaveToHashtable, whose save_keys positions LoadFromHashtable must read back in the same way.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System;
using System.Collections;
using System.Collections.Generic;
using GameSaveData;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;

public class Casual : MonoBehaviour
{
	/// <summary>
	/// World-unit distance between neighbouring tile centres in a row; radius_w is half of it and
	/// offsets the middle row by half a tile.
	/// </summary>
	private const float hex_width = 6.6f;
	private const float radius_w = 3.3f;
	
	/// <summary>
	/// These progress values are tweened by HOTween through their string names ("prush", "plast",
	/// and so on), so renaming one silently breaks the tween calls that refer to it.
	/// </summary>
	[HideInInspector] public float prush;
	[HideInInspector] public float plast;
	[HideInInspector] public float pbon1;
	[HideInInspector] public float pbon2;
	[HideInInspector] public float phelp;
	[HideInInspector] public float pfrominstruction;

	/// <summary>
	/// Holds each of the 13 tile indexes exactly once and sets the order in which AnimateInTiles
	/// slides the tiles in, each 0.1 s after the previous live one.
	/// </summary>
	private static readonly int[] animate_in_sequence = new int[] { 8, 3, 12, 7, 11, 2, 6, 10, 1, 5, 9, 0, 4 };

	/// <summary>
	/// Number of words needed to clear a normal board; OnGUI handles 5, 10 and 15. The field is
	/// static, so it is set before the scene runs and is overwritten by a loaded save.
	/// </summary>
	public static int size = 5;

	/// <summary>
	/// Current game state, holding one of the IDX constants; it is static, so ContinueFromAd and
	/// later scene loads see the same value.
	/// </summary>
	private static int activ;

	private string puzzle = string.Empty;
	private string unflipped, answer, answers = string.Empty, last = string.Empty, bonus, highest, longest;
	/// <summary>
	/// The setter rebuilds the bscore digit display on every assignment, so the score has to be
	/// changed through this property rather than _score, or the shown number goes stale.
	/// </summary>
	private int score
	{
		get { return _score; }
		set { _score = value; bscore = new Bonus(value, Screen.width * 0.875f, GameUI.scorey, GameUI.scoreheight); }
	}
	/// <summary>
	/// cleared counts finished boards, and 3 means the bonus board. tcleared moves up only in Next,
	/// after the following board is built, so the progress bar advances late. last_swipe_idx is -1
	/// when no tile is under the current swipe.
	/// </summary>
	private int bonuswords = 0, bonusidx = 0, highestcount, flipidx, boardscore = 0, cleared = 0, tcleared = 0, last_swipe_idx = -1;

	public static bool hasload, loading;
	private static bool _loaded;
	private bool gotbonus = false, lastcorrect = false, howtoplaymessage = false, x2dropped = false, x4dropped = false;
	/// <summary>
	/// One flag per board (four in all) recording whether that board's bonus word was found; saved
	/// as the decimal digits of one integer.
	/// </summary>
	private bool[] gotbonuses;

	private static Camera cam;
	private Puzzle p;
	private Tweener lasttween, helptween, conttween;
	private List<string> words;
	/// <summary>
	/// clicks[k] is the tile index of the k-th letter of answer; scoring, highlighting and Clear
	/// all read it up to answer.Length.
	/// </summary>
	private int[] clicks, highestindexes, boardscores;
	private string[] wordlist, allbonuswords;
	/// <summary>
	/// An index of -1 means that pawn is not on the board.
	/// </summary>
	private int _score = 0, x2idx = -1, x4idx = -1, bbidx = -1;

	/// <summary>
	/// Neighbour lists for the three rows of 4, 5 and 4 tiles (0-3, 4-8, 9-12). A swipe may only
	/// continue from the last tile to one listed here; for example, tile 5 in the middle row
	/// touches 0, 1, 4, 6, 9 and 10.
	/// </summary>
	private int[][] adjacents = new int[][]
	{      
	/*0*/   new int[] { 1, 4, 5 },
	/*1*/   new int[] { 0, 2, 5, 6 },
	/*2*/   new int[] { 1, 3, 6, 7 },
	/*3*/   new int[] { 2, 7, 8 },
	/*4*/   new int[] { 0, 5, 9 },
	/*5*/   new int[] { 0, 1, 4, 6, 9, 10 },
	/*6*/   new int[] { 1, 2, 5, 7, 10, 11 },
	/*7*/   new int[] { 2, 3, 6, 8, 11, 12 },
	/*8*/   new int[] { 3, 7, 12 },
	/*9*/   new int[] { 4, 5, 10 },
	/*10*/  new int[] { 5, 6, 9, 11 },
	/*11*/  new int[] { 6, 7, 10, 12 },
	/*12*/  new int[] { 7, 8, 11 }
	};

	public GameObject x2inst, x4inst, bbinst;
	public Tile[] tiles;
	public List<Bonus> bonuses;
	public Bonus bscore;

	private static Casual inst;
	private static string statsidx; // CAS5, CAS10, CAS15
	private static Stats stats;

	private string _uniqueid = null;
	/// <summary>
	/// Built lazily from a new GUID in Base64 with '=', '+' and '/' stripped, so only letters and
	/// digits remain. A loaded save sets _uniqueid first, which keeps the same id across resumes.
	/// </summary>
	private string uniqueid
	{
		get
		{
			if (_uniqueid == null)
			{
				_uniqueid = Convert.ToBase64String(System.Guid.NewGuid().ToByteArray()).Replace("=", "").Replace("+", "").Replace("/", "");
			}
			return _uniqueid;
		}
	}

	/// <summary>
	/// Save and load address these by position (save_keys[9] is the score, and so on), so
	/// reordering the array breaks existing saves. ClearSave removes every key listed.
	/// </summary>
	private static string[] save_keys = new string[] { "UNFLIPPED", "FLIPPED", "ACTIVE_BONUS", "ACTIVE_WORDS", "ACTIVE_BONUS_IDX", "ACTIVE_CLEARED", "BOARD_SCORES", "ALL_BONUS_WORDS", "ACTIVE_BB", "ACTIVE_SCORE", "ACTIVE_X2", "ACTIVE_X4", "ACTIVE_DROP", "FLIP_IDX", "GOT_BONUSES", "ACTIVE_SIZE", "BOARD_SCORE", "ACTIVE_LONGEST", "HAS_BONUS_BUDDY", "CASUAL_TIMESTAMP", "CASUAL_UNIQUEID", "casual_match_session_id" };

	private bool bdow = false, bsel = false, hasbonusbuddy = false, isel = false, idow = false;
	private string casual_match_session_id = null;
	private List<int> drop = null;

	/// <summary>
	/// Gives 0 below five letters; otherwise, with e = length - 4, it returns 25*e*(e+3). For
	/// example, 5 letters gives 100, 6 gives 250, 7 gives 450 and 8 gives 700.
	/// </summary>
	private int GetLongestWordBonus(int length)
	{
		if (length < 5)
		{
			return 0;
		}
		else
		{
			int extraletters = length - 4;
			return 25 * extraletters * (extraletters + 3);
		}
	}

	/// <summary>
	/// Builds or rebuilds the board; Reset calls it again. Load must run before the puzzle is read,
	/// because hasload decides whether the saved puzzle or a random one is used.
	/// </summary>
	private void Start()
	{
		inst = this;
		Challenges.current[0].animated = Challenges.current[1].animated = Challenges.current[2].animated = 0;
		pfrominstruction = 0;
		activ = 0;
		cam = GetComponent<Camera>();
		// The camera renders only layer 10, which is why every tile, child and pawn created here
		// is moved onto layer 10.
		cam.cullingMask = 1 << 10;

		boardscores = new int[4];
		allbonuswords = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
		gotbonuses = new bool[4];
		longest = string.Empty;

		if (GameUI.Area.left == null)
		{
			GameUI.Load();
		}

		Instruction.Load();

		Load();

		if (hasload)
		{
			// The resource files are named by the unflipped puzzle, while the saved board string
			// is already flipped; ReadFile2 rebuilds the bonus question label from the restored
			// bonusidx.
			p = new Puzzle(ProtoLoader.loadObjectFromResources<GameSaveData.PuzzleBonus[]>("Puzzles/" + unflipped));
			wordlist = ProtoLoader.loadObjectFromResources<string[]>("Words/" + unflipped);
			ReadFile2();	
		}
		else
		{
			ReadFile();
			//find old indexes
			if (bonusidx == 0)
			{
				bbidx = 6;
			}
			else
			{
				int[] flippedindexes = FlipIndexes(p.challenges[bonusidx - 1].indexes);
				bbidx = flippedindexes[flippedindexes.Length - 1];
			}
		}

		bonuses = new List<Bonus>();

		float ypos = 22;
		// The row origin is centred over the top area minus the boost column width, converted to
		// world x, then moved 9.9 units left.
		float left = GameUI.Area.top.rect.x + (GameUI.Area.top.rect.width - GameUI.Area.boosts[0].rect.width) * 0.5f;
		float xpos = cam.ScreenToWorldPoint(new Vector3(left, 0, 0)).x - 9.9f;

		tiles = new Tile[puzzle.Length];

		for (int i = 0; i < tiles.Length; i++)
		{
			// Moves to the next row at tiles 4 and 9. In both cases (i - (i == 4 ? -1 : 4)) is 5,
			// so xpos drops by 6.6*5 - 3.3 = 29.7. Tile 4 then lands at the origin - 29.7 + 26.4,
			// half a tile left of tile 0, and tile 9 lines up under tile 0.
			if (i == 4 || i == 9)
			{
				ypos -= 5.65f;
				xpos -= (hex_width * (i - (i == 4 ? -1 : 4)) - radius_w);
			}

			tiles[i] = new Tile(new Vector2(xpos + hex_width * i, ypos), puzzle[i]);
			tiles[i].game_object.layer = 10;
			tiles[i].child.layer = 10;
		}

		// Restores saved pawns. The small z offset, scaled by each tile's world x, keeps pawns on
		// different tiles at slightly different depths.
		if (hasload && x4idx != -1)
		{
			x4inst = Instantiate(Pawns.x4) as GameObject;
			x4inst.layer = 10;
			x4inst.transform.GetChild(0).gameObject.layer = 10;
			x4inst.transform.localScale *= 0.525f;
			x4inst.transform.parent = tiles[x4idx].transform;

			x4inst.transform.localPosition = new Vector3(0, 0, -0.2f + tiles[x4idx].transform.position.x * 0.0025f);
		}

		if (hasload && x2idx != -1)
		{
			x2inst = Instantiate(Pawns.x2) as GameObject;
			x2inst.layer = 10;
			x2inst.transform.GetChild(0).gameObject.layer = 10;
			Vector3 pos = tiles[x2idx].pos;
			pos.z -= 0.2f - tiles[x2idx].transform.position.x * 0.0025f;
			x2inst.transform.position = pos;
			x2inst.transform.localScale *= 0.525f;
			x2inst.transform.parent = tiles[x2idx].transform;
		}

		// The buddy pawn is recreated only when the save recorded that one was on the board.
		if (hasload && hasbonusbuddy && bbidx != -1)
		{
			NewBBInst();
		}

		SetCurrentChallenge();
		// The board stays hidden until ContinueFromAd activates the object again.
		gameObject.SetActive(false);

		if (!hasload)
		{
			score = 0;
			drop = new List<int>();
		}
		else
		{
			// If a restored word equals the bonus word, the label is switched to its solved form
			// straight away.
			foreach (string w in words)
			{
				if (w.Equals(bonus))
				{
					gotbonus = true;
					GotBonus();
					break;
				}
			}

			if (drop == null)
			{
				drop = new List<int>();
			}
			else
			{
				// Tiles that fell in a restored session are destroyed and marked dead, along with
				// any pawn on them; input and AnimateInTiles both skip dead tiles.
				foreach (int i in drop)
				{
					if (x2idx == i)
						Destroy(x2inst);
					if (x4idx == i)
						Destroy(x4inst);
					Destroy(tiles[i].game_object);
					tiles[i].dead = true;
				}
			}
		}

		
		// A player with no played game in any stats entry whose key starts with "CAS" gets the
		// tutorial overlay; Update then waits for its okay button.
		if (!hasload)
		{
			bool hasplayedcasual = false;
			foreach (KeyValuePair<string, Stats> kv in Account.stats)
			{
				if (kv.Key.Substring(0, 3) == "CAS" && kv.Value.games > 0)
				{
					hasplayedcasual = true;
				}
			}
			if (!hasplayedcasual)
			{
				activ = IDX.TUTORIAL;
				pfrominstruction = 1;
			}
		}
	}

	/// <summary>
	/// Returns true if any of the three current challenges has the given type.
	/// </summary>
	private bool CheckIfChallengeExists(int check)
	{
		for (int i = 0; i < 3; i++)
		{
			if (Challenges.current[i].data.type == check)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// The checks run in a fixed order: an open shop freezes everything, the tutorial only listens
	/// for its okay button, and Escape and menu presses go to BackButton before any swipe handling.
	/// </summary>
	private void Update()
	{
		//// Only process this Scene if not in a shop.
		if (Shop.open)
		{
			return;
		}

		if (activ == IDX.TUTORIAL)
		{
			// Leaving the tutorial fades its overlay out through pfrominstruction and starts the
			// tile intro.
			if (Extensions.CheckButton(ref Instruction.okay.area, ref isel, ref idow))
			{
				A3.ScreenDisplay("casual", "casual_how_to_play_start_button");

				activ = IDX.PLAY;
				HOTween.To(this, 1, new TweenParms().Prop("pfrominstruction", 0).Ease(EaseType.EaseOutExpo));
				AnimateInTiles();
			}

			return;
		}

		if (Input.GetKeyDown(KeyCode.Escape))
		{
			BackButton();
			return;
		}

		// Once every overlay is closed, each paused state returns to its running counterpart: PAUS
		// to PLAY, PAST to STRT and PAWA to WAVE.
		if (!OverlayExists())
		{
			if (activ == IDX.PAUS)
			{
				activ = IDX.PLAY;
			}
			else if (activ == IDX.PAST)
			{
				activ = IDX.STRT;
			}
			else if (activ == IDX.PAWA)
			{
				activ = IDX.WAVE;
			}

			if (Const.CheckMenu())
			{
				BackButton();
				return;
			}
		}

		if (activ == IDX.PLAY)
		{
			if (Extensions.CheckButton(ref GameUI.Item.bonusbuddy2.image.rect, ref bsel, ref bdow))
			{
				// A buddy cannot be placed once the bonus is found or while one is already on the
				// board.
				if (gotbonus || bbinst != null)
				{
					return;
				}

				if (Account.buddies > 0)
				{
					NewBBInst();
					A3.FlowOutBoosts("buddies", "boost_buddy");
					Account.buddies--;
					GameUI.Item.bonusbuddy2.count.val = GameUI.Item.bonusbuddy.count.val = Account.buddies.ToString();

					// The count text shrinks as it gains digits, for example to 0.35 at 10 to 99
					// buddies.
					float multi;
					if (Account.buddies < 10)
						multi = 0.4f;
					else if (Account.buddies < 100)
						multi = 0.35f;
					else if (Account.buddies < 1000)
						multi = 0.3f;
					else
						multi = 0.275f;

					GameUI.Item.bonusbuddy2.count.multi = GameUI.Item.bonusbuddy.count.multi = multi;

					Save();
				}
				else
				{
					// With no buddies left, the button opens the shop instead and pauses play.
					A3.ScreenDisplay("shop_boosts", "casual_bonus_buddy_button");
					activ = IDX.PAUS;
					Shop.Open(1, 13);
				}

				return;
			}

			if (Input.GetMouseButton(0))
			{
				Ray r = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit = new RaycastHit();

				// The first letter may be any live tile under the pointer. After that, only
				// neighbours of the last chosen tile are tested, up to 24 letters.
				if (answer.Length == 0)
				{
					for (int i = 0; i < tiles.Length; i++)
					{
						if (tiles[i].dead)
						{
							continue;
						}

						if (tiles[i].collider.Raycast(r, out hit, 100f))
						{
							// Without this check the tile under a resting pointer would be added
							// again every frame. A tile can still be picked again after the swipe
							// passes over another tile.
							if (last_swipe_idx != i)
							{
								AddLetter(i);
								last_swipe_idx = i;
							}
							break;
						}
					}
				}
				else if (answer.Length < 24)
				{
					//Cache current tile array index and adjacent array
					int currTile = clicks[answer.Length - 1];
					int[] currAdjacents = adjacents[currTile];

					for (int i = 0; i < currAdjacents.Length; i++)
					{
						//Cache Candidate Tile again
						int candidate = currAdjacents[i];

						if (tiles[candidate].dead)
						{
							continue;
						}

						if (tiles[candidate].collider.Raycast(r, out hit, 100f))
						{
							if (last_swipe_idx != candidate && activ == IDX.PLAY)
							{
								AddLetter(candidate);
								last_swipe_idx = candidate;
							}
							break;
						}
					}
				}
			}

			if (!answer.Equals(string.Empty) && Input.GetMouseButtonUp(0))
			{
				// While the score is under 50, a release with fewer than three letters shows the
				// helper; howtoplaymessage records whether only one letter was chosen.
				if (answer.Length < 3 && score < 50)
				{
					if (helptween != null && !helptween.isComplete)
					{
						helptween.Kill();
					}

					helptween = HOTween.To(this, 1, "phelp", 1f);
					howtoplaymessage = answer.Length == 1;
				}

				// Answers under three letters are never looked up, so they always count as not a
				// word.
				TryToAddWord(is_a_word: answer.Length > 2 ? Extensions.Has(wordlist, answer) : false);
			}
		}
	}

	/// <summary>
	/// Puts the buddy pawn on tile bbidx, so bbidx must be a valid index. The pawn fades its alpha
	/// from 0 to 1 and grows from 0.01 to its scaled size with an elastic ease.
	/// </summary>
	private void NewBBInst()
	{
		Vector3 pos = tiles[bbidx].pos;
		pos.z -= 0.2f - tiles[bbidx].transform.position.x * 0.0025f;

		bbinst = Instantiate(Pawns.bb, pos, Pawns.bb.transform.rotation) as GameObject;
		bbinst.transform.localScale *= 0.525f;
		bbinst.transform.parent = tiles[bbidx].transform;
		bbinst.layer = 10;
		bbinst.transform.GetChild(0).gameObject.layer = 10;

		Color color = Const.colr[18];
		color.a = 0;
		bbinst.renderer.material.color = color;
		color.a = 1;

		HOTween.To(bbinst.renderer.material, 1, new TweenParms().Prop("color", color).Ease(EaseType.EaseOutExpo));
		Vector3 scale = bbinst.transform.localScale;
		bbinst.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		HOTween.To(bbinst.transform, 1, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutElastic));
	}

	/// <summary>
	/// Replaces the bonus question with the solved word. The checkmark sits to its right and the
	/// "Bonus:" title to its left, each placed by moving the same rect leftwards.
	/// </summary>
	private void GotBonus()
	{
		float tw = Fonts.tbonuswidth;
		float answerw = Fonts.rob.CalcSize(new GUIContent(bonus)).x * Fonts.ratio.x * (Device.iPad ? 0.5f : 0.6f);
		float h = Const.height;
		float texw = h * 0.07910959f;
		float checkh = h * 0.07f;
		Rect check = new Rect(GameUI.Area.left.rect.width + (GameUI.Area.top.rect.width + answerw + tw) * 0.5f, h * 0.9f, texw, checkh);

		GameUI.Item.bonuscheck = new ImageAlpha8(check, ColorPicker.checkmarktex, Challenge.greenmat);
		check.x -= answerw * 1.05f;
		check.width = answerw;
		check.height = h * 0.1f;

		GameUI.Text.bonus = new RobText(check, bonus, Device.iPad ? 0.5f : 0.6f, 6);
		check.x -= tw * 1.05f;
		check.width = tw;

		GameUI.Text.bonustitle = new PoeText(check, "Bonus:", Device.iPad ? 0.35f : 0.4f, 6);
	}

	/// <summary>
	/// Handles a released swipe. A new valid word is stored and scored, pawns and tiles may fall,
	/// and the board may advance or be saved. Every path records the attempt for the fading display
	/// and clears the selection.
	/// </summary>
	void TryToAddWord(bool is_a_word)
	{
		last_swipe_idx = -1;

		if (is_a_word)
		{
			// A word already found is accepted as correct but earns nothing.
			if (words == null || !words.Contains(answer))
			{
				if (answers.Equals(string.Empty))
				{
					words = new List<string>(new string[] { answer });
					answers = answer;
				}
				else
				{
					// Inserts before the first word that compares greater, so words and the
					// newline-joined answers string stay in the same sorted order, line for line.
					bool found = false;
					for (int i = 0; i < words.Count; i++)
					{
						if (answer.CompareTo(words[i]) < 0)
						{
							words.Insert(i, answer);
							List<string> lines = new List<string>(answers.Split('\n'));
							lines.Insert(i, answer);
							answers = string.Join("\n", lines.ToArray());
							found = true;
							break;
						}
					}

					if (!found)
					{
						words.Add(answer);
						answers = answers + "\n" + answer;
					}
				}

				// Base points are 5 up to three letters, 10 for four, 20 for five and 30 for six;
				// from seven letters it is 40 plus 20 per letter beyond seven, so eight letters
				// give 60.
				int pper = 5;
				int bscore;

				switch (answer.Length)
				{
					case 1:
					case 2:
					case 3:
						bscore = pper;
						break;

					case 4:
						bscore = pper * 2;
						break;

					case 5:
						bscore = pper * 4;
						break;

					case 6:
						bscore = pper * 6;
						break;

					default:
						bscore = pper * 8 + (answer.Length - 7) * pper * 4;
						break;
				}

				int multiplier = 1;

				// Each letter on the x2 tile doubles the score and each on the x4 tile quadruples
				// it, even when the swipe returns to the same tile. For example, passing the x2
				// tile twice gives ×4, and the bonus board doubles the result again.
				for (int i = 0; i < answer.Length; i++)
				{
					if (clicks[i] == x2idx)
					{
						multiplier *= 2;
					}
					else if (clicks[i] == x4idx)
					{
						multiplier *= 4;
					}
				}

				if (cleared == 3)
				{
					multiplier *= 2;
				}

				int finalscore = bscore * multiplier;

				if (answer.Length > longest.Length)
				{
					// Pays GetLongestWordBonus for every length from the previous record plus one
					// (or from 5 on the first record) up to the new length, so each length pays
					// once. For example, going from a 5-letter record to a 7-letter word adds 250
					// + 450 = 700.
					int first = longest.Length == 0 ? 5 : longest.Length + 1;
					longest = answer;

					Stats longeststats = Account.stats[statsidx];
					if (longest.Length > longeststats.longest.Length)
					{
						longeststats.longest = longest;
					}

					int longestbonus = 0;

					for (int i = first; i <= longest.Length; i++)
					{
						longestbonus += GetLongestWordBonus(i);
					}

					if (longestbonus > 0)
					{
						finalscore += longestbonus;
					}
				}

				// Only the first match per board counts. bonuswords is incremented before use, so
				// the first bonus word pays 100, the second 250, the third 450 and the fourth 700.
				if (!gotbonus && answer.Equals(bonus))
				{
					gotbonus = true;
					gotbonuses[cleared] = true;
					finalscore += GetLongestWordBonus(++bonuswords + 4);

					// The buddy pawn falls off and is destroyed five seconds later by KillBB.
					if (bbinst != null)
					{
						bbidx = -1;
						Drop(bbinst, false);
						Vector3 pos = bbinst.transform.position;
						bbinst.transform.rotation = Pawns.bb.transform.rotation;
						bbinst.transform.position = new Vector3(pos.x, pos.y, -75);
						Invoke("KillBB", 5);
					}

					GotBonus();
				}

				if (Stat.stars == null)
				{
					Stat.stars = Resources.Load("Stars/Particles", typeof(GameObject)) as GameObject;
				}

				score += finalscore;
				boardscore += finalscore;

				Vector3 npos = tiles[clicks[answer.Length - 1]].pos;
				npos.z -= 50;

				GameObject g = Instantiate(Stat.stars, npos, Stat.stars.transform.rotation) as GameObject;
				g.layer = 10;
				// Emits one particle per four points of the word's final score.
				g.GetComponent<ParticleSystem>().Emit((int)(finalscore * 0.25f));

				// On the bonus board, every accepted word drops a random live tile. The inner loop
				// skips tiles already dropped; the outer loop, until the bonus word is found, also
				// protects the bonus path and the buddy tile. A pawn on the chosen tile falls with
				// it.
				if (cleared == 3)
				{
					int[] orif = FlipIndexes(p.challenges[bonusidx].indexes);
					int bbi;
					if (bonusidx == 0)
					{
						bbi = 6;
					}
					else
					{
						int[] flippedindexes = FlipIndexes(p.challenges[bonusidx - 1].indexes);
						bbi = flippedindexes[flippedindexes.Length - 1];
					}

					int rng;
					do
					{
						do
						{
							rng = Random.Range(0, 13);
						}
						while (drop.Contains(rng));
					}
					while (!gotbonus && (rng == bbi || Extensions.Has(orif, rng)));

					drop.Add(rng);

					if (x2idx == rng)
						Dropx2();

					if (x4idx == rng)
						Dropx4();

					Drop(tiles[rng].game_object, true);
					tiles[rng].dead = true;
				}

				Tile t = tiles[clicks[answer.Length - 1]];
				Vector3 screenpos = cam.WorldToScreenPoint(t.transform.position);
				// The popup height is a quadratic in the score, capped at 200. At 0 it is 0.7587
				// of a tenth of the screen height; at 200 it is -0.8 + 1.72 + 0.7587 = 1.6787
				// tenths.
				int cappedscore = finalscore > 200 ? 200 : finalscore;
				float height = Const.height * 0.1f * ((-2e-5f) * cappedscore * cappedscore + 8.6e-3f * cappedscore + 7.587e-1f);
				bonuses.Add(new Bonus(finalscore, screenpos.x, (Const.height - screenpos.y) - (Const.height * 0.15f), height));

				if (answer.Length >= 5)
				{
					Dictionary<int, int> tilesused = new Dictionary<int, int>();
					for (int i = 0; i < answer.Length; i++)
					{
						if (!tilesused.ContainsKey(clicks[i]))
						{
							tilesused.Add(clicks[i], 1);
						}
					}
				}

				// A valid word hides the helper if it is showing.
				if (phelp > 0)
				{
					if (helptween != null && !helptween.isComplete)
						helptween.Kill();
					helptween = HOTween.To(this, 1, "phelp", 0f);
				}

				// The bonus board ends after 5 words and the others after size words; any other
				// valid word just saves progress.
				if (cleared == 3)
				{
					if (words.Count == 5)
					{
						A3.ScreenDisplay("casual_finished_popup_bonus_board_complete", "casual_bonus_word_spelled");
						NextBoard();
					}
					else
					{
						Save();
					}
				}
				else if (words.Count == size)
				{
					A3.ScreenDisplay("casual_finished_popup_board_complete", "casual_word_spelled");
					NextBoard();
				}
				else
				{
					Save();
				}
			}
		}

		// last keeps the attempt so OnGUI can fade it out through plast, coloured by whether it
		// was a word.
		lastcorrect = is_a_word;
		last = answer;

		if (lasttween != null)
		{
			lasttween.Kill();
		}

		plast = 1;
		lasttween = HOTween.To(this, 1, new TweenParms().Prop("plast", 0f).Ease(EaseType.EaseInOutExpo));
		Clear();
	}

	/// <summary>
	/// Writes every field of the session into a hashtable. ACTIVE_BB is present only while a buddy
	/// pawn exists, and ACTIVE_DROP only when tiles have fallen, so LoadFromHashtable tests for
	/// those keys rather than reading values.
	/// </summary>
	private Hashtable SaveToHashtable()
	{
		Hashtable hash = new Hashtable();

		hash.Add(save_keys[0], unflipped);
		hash.Add(save_keys[1], puzzle);
		hash.Add(save_keys[2], bonus);
		hash.Add(save_keys[3], words == null ? string.Empty : string.Join(",", words.ToArray()));
		hash.Add(save_keys[4], bonusidx);
		hash.Add(save_keys[5], cleared);
		hash.Add(save_keys[9], score);
		hash.Add(save_keys[10], x2idx);
		hash.Add(save_keys[11], x4idx);
		hash.Add(save_keys[8], bbidx);
		hash.Add(save_keys[15], size);
		hash.Add(save_keys[13], flipidx);
		hash.Add(save_keys[16], boardscore);
		hash.Add(save_keys[17], longest);
		hash.Add(save_keys[19], DateTime.Now.ToString());
		hash.Add(save_keys[20], uniqueid);
		hash.Add(save_keys[21], casual_match_session_id);

		if (bbinst != null)
		{
			hash.Add(save_keys[18], 1);
		}

		int lastgot = 0;
		// Packs the bonus flags as decimal digits, board i adding 10^i; for example, bonuses on
		// boards 0 and 2 give 101.
		for (int i = 0; i < 4; i++)
		{
			if (gotbonuses[i])
			{
				lastgot += (int)Mathf.Pow(10, i);
			}
		}

		hash.Add(save_keys[14], lastgot);

		string[] bs = new string[4];
		for (int i = 0; i < 4; i++)
		{
			bs[i] = boardscores[i].ToString();
		}
		hash.Add(save_keys[6], string.Join(",", bs));
		hash.Add(save_keys[7], string.Join(",", allbonuswords));

		if (drop != null && drop.Count > 0)
		{
			string[] dropstrings = new string[drop.Count];
			for (int i = 0; i < dropstrings.Length; i++)
			{
				dropstrings[i] = drop[i].ToString();
			}
			hash.Add(save_keys[12], string.Join(",", dropstrings));
		}

		return hash;
	}

	/// <summary>
	/// Serialises the session with Chunk. For a signed-in account (user_id &gt; 0) the keys are
	/// copied into Account.hashtable and sent through ZenmeRix.instance.SetDataMultiple. The chunk
	/// is always stored locally under CASUAL_CHUNK.
	/// </summary>
	private void Save()
	{
		Hashtable hash = SaveToHashtable();

		string lastchunk = hash.Chunk();

		if (Account.user_id > 0)
		{
			foreach (string key in hash.Keys)
			{
				Account.hashtable[key] = hash[key];
			}

			ZenmeRix.instance.SetDataMultiple(hash, null, null);
		}

		SecurePlayerPrefs.SetStringOffline("CASUAL_CHUNK", lastchunk);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns null when no local chunk exists, which LoadFromHashtable treats as having no save.
	/// </summary>
	public static Hashtable LoadHashtableFromPlayerPrefs()
	{
		if (!SecurePlayerPrefs.HasKey("CASUAL_CHUNK"))
		{
			return null;
		}

		string lastchunk = SecurePlayerPrefs.GetString("CASUAL_CHUNK", false);
		return Extend.Unchunk(lastchunk);
	}

	private void LoadFromHashtable(Hashtable hashtable)
	{
		// A save counts only if it has the UNFLIPPED key; without one every field keeps its
		// current value.
		hasload = hashtable != null && hashtable.ContainsKey(save_keys[0]);

		if (!hasload)
		{
			return;
		}

		unflipped = hashtable[save_keys[0]] as string;
		puzzle = hashtable[save_keys[1]] as string;
		bonus = hashtable[save_keys[2]] as string;

		// Empty entries are removed, so an empty saved word list gives no words rather than one
		// blank word.
		words = new List<string>((hashtable[save_keys[3]] as string).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
		answers = string.Join("\n", words.ToArray());

		bonusidx = Convert.ToInt32(hashtable[save_keys[4]]);
		tcleared = cleared = Convert.ToInt32(hashtable[save_keys[5]]);
		score = Convert.ToInt32(hashtable[save_keys[9]]);
		x2idx = Convert.ToInt32(hashtable[save_keys[10]]);
		x4idx = Convert.ToInt32(hashtable[save_keys[11]]);
		bbidx = Convert.ToInt32(hashtable[save_keys[8]]);
		flipidx = Convert.ToInt32(hashtable[save_keys[13]]);
		size = Convert.ToInt32(hashtable[save_keys[15]]);
		boardscore = Convert.ToInt32(hashtable[save_keys[16]]);

		allbonuswords = (hashtable[save_keys[7]] as string).Split(new char[] { ',' });
		longest = hashtable[save_keys[17]] as string;
		hasbonusbuddy = hashtable.ContainsKey(save_keys[18]);
		_uniqueid = hashtable[save_keys[20]] as string;
		casual_match_session_id = hashtable[save_keys[21]] as string;

		// Unpacks the digit-packed flags by walking down the powers of ten and subtracting each
		// one present. For example, 101 sets board 2, leaves 1, then sets board 0, adding 2 to
		// bonuswords, which is not reset here.
		int lastgot = Convert.ToInt32(hashtable[save_keys[14]]);
		for (int i = 4; i >= 0; i--)
		{
			int pow = (int)Mathf.Pow(10, i);
			if (lastgot >= pow)
			{
				bonuswords++;
				gotbonuses[i] = true;
				lastgot -= pow;
			}
		}

		string[] bs = (hashtable[save_keys[6]] as string).Split(new char[] { ',' });
		for (int i = 0; i < 4; i++)
		{
			boardscores[i] = Int32.Parse(bs[i]);
		}

		if (hashtable.ContainsKey(save_keys[12]))
		{
			string[] dropstrings = (hashtable[save_keys[12]] as string).Split(new char[] { ',' });
			drop = new List<int>();
			foreach (string d in dropstrings)
			{
				drop.Add(Int32.Parse(d));
			}
		}
	}

	private void Load()
	{
		LoadFromHashtable(LoadHashtable());
	}
 
	/// <summary>
	/// Prefers the account's copy when it holds a casual save; otherwise falls back to the local
	/// chunk.
	/// </summary>
	public static Hashtable LoadHashtable()
	{
		return Account.hashtable != null && Account.hashtable.ContainsKey(save_keys[0]) ? Account.hashtable : LoadHashtableFromPlayerPrefs();
	}

	/// <summary>
	/// Wipes the saved session locally, and from the account and ZenmeRix when online. With
	/// fromintermediate, the saved word count is first added to that mode's stats, and the board is
	/// then rebuilt through Reset on the live instance.
	/// </summary>
	public static void ClearSave(bool fromintermediate = false)
	{
		if (fromintermediate)
		{
			Hashtable backuphash = Account.hashtable != null ? Account.hashtable : LoadHashtableFromPlayerPrefs();
			if (backuphash.ContainsKey(save_keys[0]))
			{
				int backupwords = (backuphash[save_keys[3]] as string).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length;
				if (backupwords > 0)
				{
					Account.stats["CAS" + Convert.ToInt32(backuphash[save_keys[15]])].words += backupwords;
				}
			}
		}

		SecurePlayerPrefs.DeleteKey("CASUAL_CHUNK");

		if (!Account.offline)
		{
			foreach (string key in save_keys)
			{
				if (Account.hashtable.ContainsKey(key))
				{
					Account.hashtable.Remove(key);
				}
			}

			ZenmeRix.instance.RemoveData(save_keys, null, null);
		}

		hasload = false;

		if (fromintermediate)
		{
			inst.Reset();
		}
	}

	public static bool loaded
	{
		get { return _loaded; }
		set { _loaded = value; }
	}

	/// <summary>
	/// Destroys the tiles and pawns, zeroes the per-game counters, then reruns Start. After
	/// ClearSave, hasload is false, so Start picks a new puzzle.
	/// </summary>
	public void Reset()
	{
		foreach (Tile t in tiles)
		{
			Destroy(t.game_object);
		}

		if (x2inst != null)
		{
			Destroy(x2inst);
		}

		if (x4inst != null)
		{
			Destroy(x4inst);
		}

		bonuswords = 0;
		boardscore = 0;
		tcleared = cleared = 0;
		x2idx = x4idx = -1;

		tiles = null;
		answers = string.Empty;
		gotbonus = false;

		if (words != null)
		{
			words.Clear();
		}

		Start();
	}

	/// <summary>
	/// Called last in OnGUI, so these panels paint over the board and HUD.
	/// </summary>
	private void DrawOverlays()
	{
		Ready.Draw();
		Finished.Draw();
		Intermediate.Draw();
		Shop.Draw();
	}

	/// <summary>
	/// Draws only on Repaint events. While a shop, intermediate or finished panel fully covers the
	/// screen, only the panels are drawn and the board camera is switched off.
	/// </summary>
	private void OnGUI()
	{
		if (!Event.current.type.Equals(EventType.Repaint))
		{
			return;
		}

		if ((Shop.open && Shop.fullyvisible) || (Intermediate.open && Intermediate.fullyvisible) || (Finished.open && Finished.fullyvisible))
		{
			DrawOverlays();

			if (cam.enabled)
			{
				cam.enabled = false;
			}

			return;
		}
		else if (!cam.enabled)
		{
			cam.enabled = true;
		}

		GameUI.Text.answer.Draw(answer);

		if (highestcount == 0)
		{
			if (!gotbonus)
			{
				// Until pbon2 reaches 1, the bonus title and question slide in by their tweened
				// offsets.
				if (pbon2 < 1)
				{
					GUI.color = Const.colr[6];
					GameUI.Text.bonustitle.col = 6;
					GameUI.Text.bonustitle.DrawOffset(pbon2);

					GUI.color = Const.colr[6];
					GameUI.Text.bonus.DrawOffset(pbon1);

					GUI.color = Const.colr[0];
				}
				else
				{
					GameUI.Text.bonustitle.col = 6;
					GameUI.Text.bonustitle.Draw();
					GameUI.Text.bonus.Draw();
				}
			}
			else
			{
				GameUI.Text.bonustitle.Draw();
				GameUI.Text.bonus.Draw();
				GameUI.Item.bonuscheck.Draw();
			}
		}

		// The rush banner shows while prush is between 0 and 2: AnimateInTiles tweens it to 1 and
		// SetPlay carries it on to 2.
		if (prush > 0 && prush < 2)
		{
			GameUI.Item.rushback.DrawOffset(prush);
			GameUI.Item.rushfront.DrawOffset(prush);
		}

		if (plast > 0)
		{
			Color col = Const.colr[lastcorrect ? 4 : 5];
			col.a = plast;
			GUI.color = col;
			GameUI.Text.answer.DrawAlpha(last);
		}

		GameUI.Area.left.Draw();

		GameUI.Text.wordslefttitle.Draw();
		// Words left is 5 on the bonus board, otherwise size, minus the words found.
		GameUI.Text.wordsleft.Draw( ((cleared == 3 ? 5 : size) - (words == null ? 0 : words.Count)).ToString() );

		Const.DrawMenu();
		if (cleared == 3)
		{
			GameUI.Border.words.Draw();
			GameUI.Text.wordcount.Draw();
			GameUI.Text.history.DrawUpperLeft(answers);

		}
		else
		{
			switch (size)
			{
				case 5:
					GameUI.Border.words.Draw();
					GameUI.Text.wordcount.Draw();
					GameUI.Text.history.DrawUpperLeft(answers);
					break;
				case 10:
					GameUI.Border.words2.Draw();
					GameUI.Text.wordcount2.Draw();
					GameUI.Text.history2.DrawUpperLeft(answers);
					break;
				case 15:
					GameUI.Border.words3.Draw();
					GameUI.Text.wordcount3.Draw();
					GameUI.Text.history3.DrawUpperLeft(answers);
					break;
			}
		}

		GameUI.Border.left.Draw();
		GameUI.Border.top.Draw();

		if (pfrominstruction > 0)
		{
			Extensions.DrawOverlay(0.1f, pfrominstruction * 0.7f);

			GUI.color = new Color(1, 1, 1, pfrominstruction);
			foreach(PoeText t in Instruction.description)
			{
				t.DrawAlpha(pfrominstruction);
			}
			foreach (PoeText t in Instruction.buddy)
			{
				t.DrawAlpha(pfrominstruction);
			}

			if (pfrominstruction == 1)
				Instruction.okay.Draw(this.idow);
			else
				Instruction.okay.DrawOffset2(1 - pfrominstruction);

			GUI.color = Const.colr[0];

			GUI.matrix = Matrix4x4.identity;
		}

		foreach (Image img in GameUI.Area.boosts2)
		{
			img.Draw();
		}

		GameUI.Item.bonusbuddy2.Draw(bbinst != null || gotbonus, bdow);

		GameUI.Area.top.Draw();
		bscore.digits.Draw();

		// During the tutorial, the top bar to the right of the progress circles is dimmed along
		// with the overlay.
		if (activ == IDX.TUTORIAL)
		{
			GUI.color = new Color(0.1f, 0.1f, 0.1f, pfrominstruction * 0.7f);

			Rect blank = GameUI.Area.top.rect;
			blank.x = GameUI.Item.casualcircles[3].rect.xMax + (GameUI.Item.casualcircles[0].rect.x - GameUI.Area.top.rect.x);
			blank.width = Screen.width - blank.x;
			GUI.DrawTexture(blank, Const.pixl, ScaleMode.StretchToFill);

			GUI.color = Const.colr[0];
		}

		GameUI.Item.casualbar.Draw();

		float per = 0f;

		// tcleared picks how far along the bar the reached circle lies. Below 3, the gap to the
		// next circle is then filled in proportion to words found over size; for example, 2 of 5
		// words adds 40% of one gap.
		switch (tcleared)
		{
			case 0:
				per = (GameUI.Item.casualcircles[0].rect.width * 0.5f) / GameUI.Item.casualbar.rect.width;
				break;
			case 1:
				per = (GameUI.Item.casualcircles[1].rect.x - GameUI.Item.casualcircles[0].rect.x + GameUI.Item.casualcircles[0].rect.width * 0.5f) / GameUI.Item.casualbar.rect.width;
				break;
			case 2:
				per = (GameUI.Item.casualcircles[2].rect.x - GameUI.Item.casualcircles[0].rect.x + GameUI.Item.casualcircles[0].rect.width * 0.5f) / GameUI.Item.casualbar.rect.width;
				break;
		    case 3:
		        per = 1f;
		        break;
		}

		if (tcleared < 3)
		{
			if (words != null)
			{
				per += (GameUI.Item.casualcircles[1].rect.x - GameUI.Item.casualcircles[0].rect.x - GameUI.Item.casualcircles[0].rect.width) / GameUI.Item.casualbar.rect.width * (words.Count / (float)size);
			}
		}

		if (per > 0)
		{
			GUI.color = Const.colr[7];

			// The bar is clipped by a GUI group of width per, so only that fraction of the texture
			// shows.
			Rect crop = GameUI.Item.casualbar.rect;
			Rect r = crop;
			crop.width *= per;
			r.x = r.y = 0;

			GUI.BeginGroup(crop);
			GUI.DrawTexture(r, GameUI.Item.casualbar.tex, ScaleMode.StretchToFill);
			GUI.EndGroup();

			GUI.color = Const.colr[0];
		}

		// Each circle is tinted for a found bonus, plainly tinted for a cleared board, or drawn as
		// is.
		for (int i = 0; i < 4; i++)
		{
			if (gotbonuses[i])
			{
				GUI.color = Const.colr[4];
				GameUI.Item.casualcircles[i].Draw();
				GUI.color = Const.colr[0];
			}
			else if (cleared > i)
			{
				GUI.color = Const.colr[17];
				GameUI.Item.casualcircles[i].Draw();
				GUI.color = Const.colr[0];
			}
			else
			{
				GameUI.Item.casualcircles[i].Draw();
			}
		}

		GameUI.Text.bonuslabel.Draw(gotbonuses[3] ? 0 : 6);

		if (phelp > 0)
		{
			GameUI.Item.helper.Draw(phelp, !howtoplaymessage);
		}

		if (bonuses.Count > 0)
		{
			// Popups whose progress p has reached 0 are removed, walking backwards so RemoveAt
			// does not skip entries. The rest rise by u*p as they fade.
			for (int i = bonuses.Count - 1; i >= 0; i--)
			{
				Bonus b = bonuses[i];
				if (b.p == 0)
				{
					bonuses.RemoveAt(i);
					continue;
				}
			}

			foreach (Bonus b in bonuses)
			{
				GUI.color = new Color(1, 1, 1, b.p);
				foreach (PartialImage i in b.digits.digits)
				{
					i.rect.y = b.y + (b.u * b.p);
					i.Draw();
				}
			}

			GUI.color = Color.white;
		}

		//// Is there an overlay?
		DrawOverlays();
	}

	/// <summary>
	/// Game states. PAUS, PAST and PAWA are the paused forms of PLAY, STRT and WAVE, and Update and
	/// BackButton map between each pair.
	/// </summary>
	private static class IDX
	{
		public const int STRT = 0;
		public const int PLAY = 1;
		public const int PAUS = 2;
		public const int PAST = 3;
		public const int WIN = 4;
		public const int WAVE = 5;
		public const int PAWA = 6;
		public const int TUTORIAL = 7;
	}

	/// <summary>
	/// Does nothing once the game is won. Otherwise it opens the shop menu and moves to the paused
	/// form of the current state, or, from PAUS, closes the shop; in that branch activ is PAUS, so
	/// the mapping yields PLAY.
	/// </summary>
	private void BackButton()
	{
		if (activ == IDX.WIN)
		{
			return;
		}

		if (activ != IDX.PAUS)
		{
			A3.ScreenDisplay("shop", "casual_bonus_menu_button");
			activ = (activ == IDX.WAVE ? IDX.PAWA : (activ == IDX.STRT ? IDX.PAST : IDX.PAUS));
			Shop.Open(0, 1);
		}
		else
		{
			activ = (activ == IDX.PAWA ? IDX.WAVE : (activ == IDX.PAST ? IDX.STRT : IDX.PLAY));
			Shop.Close(false);
		}
	}

	private void ReadFile()
	{
		int rng;
		// The pool depends on the boards cleared: easy, then medm, then rare, then hard for the
		// bonus board.
		if (cleared == 0)
			puzzle = PuzzleList.easy[Random.Range(0, PuzzleList.easy.Length)];
		else if (cleared == 1)
			puzzle = PuzzleList.medm[Random.Range(0, PuzzleList.medm.Length)];
		else if (cleared == 2)
			puzzle = PuzzleList.rare[Random.Range(0, PuzzleList.rare.Length)];
		else
			puzzle = PuzzleList.hard[Random.Range(0, PuzzleList.hard.Length)];

		// The unflipped name is kept because the puzzle and word resources, and a resumed save,
		// are looked up by it.
		unflipped = puzzle;

		p = new Puzzle(ProtoLoader.loadObjectFromResources<GameSaveData.PuzzleBonus[]>("Puzzles/" + puzzle));
		wordlist = ProtoLoader.loadObjectFromResources<string[]>("Words/" + puzzle);

		// Rejects a challenge index while the puzzle letter at that same position is one that
		// Extensions.Rare flags.
		do
		{
			rng = Random.Range(0, p.challenges.Length);
		}
		while (Extensions.Rare(puzzle[rng]));

		bonusidx = rng;

		bonus = p.challenges[rng].answer;
		allbonuswords[cleared] = bonus;

		FlipPuzzle();
		ReadFile2();
	}

	/// <summary>
	/// Builds the bonus label from the challenge question. The first and last straight double
	/// quotes become curly quotes, the answer length is appended in brackets (for example " (6)"),
	/// and the text is centred over the board with "Bonus:" to its left.
	/// </summary>
	private void ReadFile2()
	{
		string q = p.challenges[bonusidx].question;
		int quoteidx = q.IndexOf('"');
		if (quoteidx >= 0)
		{
			q = q.Substring(0, quoteidx) + "“" + q.Substring(quoteidx + 1);
			quoteidx = q.LastIndexOf('"');
			q = q.Substring(0, quoteidx) + "”" + q.Substring(quoteidx + 1);
		}

		string question = q + " (" + bonus.Length.ToString() + ")";
		float tw = Fonts.tbonuswidth;
		float w = Fonts.rob.CalcSize(new GUIContent(question)).x * (Device.iPad ? 0.5f : 0.6f) * Fonts.ratio.x;
		Rect rect = new Rect(GameUI.Area.left.rect.width + (GameUI.Area.top.rect.width * 0.5f) - ((w - tw) * 0.5f), Const.height * 0.9f, w, Const.height * 0.1f);
		GameUI.Text.bonus = new RobText(rect, question, Device.iPad ? 0.5f : 0.6f, 6);

		rect.x -= tw * 1.05f;
		rect.width = tw;

		GameUI.Text.bonustitle = new PoeText(rect, "Bonus:", Device.iPad ? 0.35f : 0.4f, 6);

		clicks = new int[24];
	}

	/// <summary>
	/// flipidx 0 keeps the board, 1 mirrors each row, 2 swaps the top and bottom rows, and 3
	/// reverses all 13 tiles. Each table is its own inverse, which lets FlipIndexes reuse the same
	/// tables to move challenge paths.
	/// </summary>
	private void FlipPuzzle()
	{
		flipidx = Random.Range(0, 4);

		switch (flipidx)
		{
			case 1:
				puzzle = new string(GetPuzzleFromIndexes(
				// +0  +1  +2  +3  +4
					3, 2, 1, 0, 8,
					// +5  +6  +7  +8  +9
					7, 6, 5, 4, 12,
					// +10 +11 +12
					11, 10, 9), 0, 13);
				break;
			case 2:
				puzzle = new string(GetPuzzleFromIndexes(
				//  0  +1  +2  +3  +4
					9, 10, 11, 12, 4,
					// +5  +6  +7  +8  +9
					5, 6, 7, 8, 0,
					// +10 +11 +12
					1, 2, 3), 0, 13);
				break;
			case 3:
				puzzle = new string(GetPuzzleFromIndexes(
				// 0  1  2  3  4
					12, 11, 10, 9, 8,
					// 5  6  7  8  9
					7, 6, 5, 4, 3,
					// 10 11 12
					2, 1, 0), 0, 13);
				break;
		}
	}

	/// <summary>
	/// New position i takes the letter at old position input[i].
	/// </summary>
	private char[] GetPuzzleFromIndexes(params int[] input)
	{
		char[] npuzzle = new char[input.Length];
		for (int i = 0; i < input.Length; i++)
		{
			npuzzle[i] = puzzle[input[i]];
		}

		return npuzzle;
	}

	/// <summary>
	/// Maps each stored tile index through neworder. For example, with flip 1 an old index 0
	/// becomes 3, and GetPuzzleFromIndexes put the old letter 0 at position 3.
	/// </summary>
	private int[] GetIndexesFromIndexes(int[] fromfile, int[] neworder)
	{
		int[] nindexes = new int[fromfile.Length];
		for (int i = 0; i < fromfile.Length; i++)
		{
			nindexes[i] = neworder[fromfile[i]];
		}

		return nindexes;
	}

	/// <summary>
	/// Each live tile is shifted left by Screen.width world units and tweened back to its place,
	/// staggered by 0.1 s. One second later the rush banner runs and calls SetPlay when done.
	/// </summary>
	private void AnimateInTiles()
	{
		cam.enabled = true;

		float totalanim = 0;
		foreach (int i in animate_in_sequence)
		{
			Tile t = tiles[i];
			t.game_object.SetActive(true);

			if (t.dead)
			{
				continue;
			}

			Vector3 pos = t.pos;
			t.transform.Translate(new Vector3(-Screen.width, 0, 0));
			HOTween.To(t.transform, 1, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutQuint).Delay(totalanim));
			totalanim += 0.1f;
		}

		prush = 0;
		HOTween.To(this, 0.75f, new TweenParms().Prop("prush", 1f).Ease(EaseType.EaseOutExpo).Delay(1).OnComplete(SetPlay));
	}

	/// <summary>
	/// A pause taken during the intro (PAST) stays paused as PAUS. Otherwise play starts, the bonus
	/// labels slide in and the rush banner leaves.
	/// </summary>
	private void SetPlay()
	{
		activ = (activ == IDX.PAST ? IDX.PAUS : IDX.PLAY);
		HOTween.To(this, 1.5f, new TweenParms().Prop("pbon1", 1f).Ease(EaseType.EaseOutExpo).Delay(0.05f));
		HOTween.To(this, 1.5f, new TweenParms().Prop("pbon2", 1f).Ease(EaseType.EaseOutExpo).Delay(0.25f));
		HOTween.To(this, 0.5f, new TweenParms().Prop("prush", 2f).Ease(EaseType.EaseInExpo));
	}

	/// <summary>
	/// Appends a tile's letter to the answer. Running shake and colour tweens on the tile are
	/// killed first so they do not fight the new ones. The newest tile gets a bright colour chosen
	/// by any pawn on it, and the previous tile drops to a dimmer one.
	/// </summary>
	private void AddLetter(int idx)
	{
		if (tiles[idx].dead)
		{
			return;
		}

		if (HOTween.IsTweening(tiles[idx].transform))
		{
			HOTween.Kill(tiles[idx].transform);
			tiles[idx].transform.localRotation = Quaternion.identity;
		}

		if (HOTween.IsTweening(tiles[idx].renderer.material))
		{
			HOTween.Kill(tiles[idx].renderer.material);
		}

		tiles[idx].sel_count++;
		clicks[answer.Length] = idx;
		answer = answer.Equals(string.Empty) ? new string(tiles[idx].letter, 1) : answer + new string(tiles[idx].letter, 1);

		tiles[idx].renderer.material.color = (idx == bbidx && bbinst != null ? Const.colr[8].ToColor() : (idx == x4idx ? Const.colr[17].ToColor() : (idx == x2idx ? Const.colr[15].ToColor() : Const.GTbright.color)));
		tiles[idx].child.renderer.material.color = Const.colr[0];

		HOTween.Shake(tiles[idx].transform, 1f, "localRotation", Quaternion.Euler(0, CoinToss() ? -30 : 30, (CoinToss() ? -1 : 1) * Random.Range(5f, 7.5f)), 10, 0.75f);
		if (answer.Length > 1)
		{
			int idx2 = clicks[answer.Length - 2];
			tiles[idx2].renderer.material.color = (idx2 == bbidx && bbinst != null ? Const.colr[18].ToColor() : (idx2 == x4idx ? Const.colr[16].ToColor() : (idx2 == x2idx ? Const.colr[4].ToColor() : Const.GTbutton.color)));
		}
	}

	private bool CoinToss()
	{
		return Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// Must run before answer is emptied, since it walks clicks up to answer.Length to fade each
	/// used tile back to white over 0.4 s.
	/// </summary>
	private void Clear()
	{
		for (int i = 0; i < answer.Length; i++)
		{
			if (HOTween.IsTweening(tiles[clicks[i]].renderer.material))
			{
				HOTween.Kill(tiles[clicks[i]].renderer.material);
			}

			HOTween.To(tiles[clicks[i]].renderer.material, 0.4f, "color", Color.white);
			tiles[clicks[i]].child.renderer.material.color = Const.colr[6];
		}

		answer = string.Empty;
	}

	private void SetCurrentChallenge()
	{
		// Gives a fresh 30-slot buffer, above the 24-letter swipe limit in Update.
		clicks = new int[30];
		answer = string.Empty;
	}

	/// <summary>
	/// Banks the board's words and score. Play continues after the first two boards, and after the
	/// third only if all three bonus words were found; otherwise the game ends. For example, a
	/// third board with two bonus words ends the game, and the bonus board always does.
	/// </summary>
	private void NextBoard()
	{
		stats.words += words.Count;
		boardscores[cleared] = boardscore;

		if (cleared < 2 || (cleared == 2 && bonuswords == 3))
		{
			// Entering WAVE blocks swipes until AttachToTile sets PLAY once the pawns have moved.
			activ = IDX.WAVE;
			cleared++;

			Finished.Open(score,
				words,
				wordlist,
				bonus,
				gotbonus,
				false,
				-1,
			false,
				string.Empty,
				statsidx,
				cleared == 3 && bonuswords == 3,
				boardscores,
				allbonuswords,
				gotbonuses,
				size
			);
			StartCoroutine("Next");
		}
		else
		{
			stats.games++;

			if (score > stats.highscore)
			{
				stats.highscore = score;
			}

			A3.MatchStop("game_over", score, cleared+1);

			// The finished game's save is removed so the next start picks a new puzzle.
			ClearSave();

			activ = IDX.WIN;
			Finished.Open(score,
				words,
				wordlist,
				bonus,
				gotbonus,
				true,
				3,
			false,
				longest,
				statsidx, false,
				boardscores,
				allbonuswords,
				gotbonuses,
				size
			);
		}

		string highestword = string.Empty;
		foreach (string w in words)
		{
			if (w.Length > highestword.Length)
			{
				highestword = w;
			}
		}

		// Reset here because boardscores has already kept this board's total.
		boardscore = 0;
	}

	/// <summary>
	/// Waits until the finished panel covers the screen, then rebuilds fallen tiles on the same row
	/// layout as Start, anchored at 0.6 of the screen width. StartCoroutine runs ChangeChallenge up
	/// to its first yield, so the new puzzle and pawn indexes exist before Save.
	/// </summary>
	private IEnumerator Next()
	{
		while (!Finished.fullyvisible)
		{
			yield return 0;
		}

		float tmpypos = 22;
		float tmpxpos = cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.6f, 0, 0)).x - 9.9f;

		for (int i = 0; i < tiles.Length; i++)
		{
			if (i == 4 || i == 9)
			{
				tmpypos -= 5.65f;
				tmpxpos -= (hex_width * (i - (i == 4 ? -1 : 4)) - radius_w);
			}

			if (tiles[i] == null || tiles[i].dead)
			{
				tiles[i] = new Tile(new Vector2(tmpxpos + hex_width * i, tmpypos), puzzle[i]);
				tiles[i].game_object.layer = 10;
				tiles[i].child.layer = 10;
			}
		}

		//Resets challenge complete animation
		for (int i = 0; i < 3; i++)
		{
			if (Challenges.current[i].data.type == Type.Spell.BOARD || Challenges.current[i].data.type == Type.Score.BOARD)
			{
				Challenges.current[i].animated = 0;
			}
		}

		answers = string.Empty;
		gotbonus = false;

		if (words != null)
		{
			words.Clear();
		}

		tcleared++;
		StartCoroutine("ChangeChallenge");
		Save();
	}

	/// <summary>
	/// Loads the next puzzle and places the pawns. From the third board on, x4 goes on a tile
	/// holding X, Y, Z, J, K or Q if one exists; otherwise it falls away. x2 moves to a tile other
	/// than its old one, x4's or the buddy's.
	/// </summary>
	private IEnumerator ChangeChallenge()
	{
		ReadFile();

		foreach (Tile t in tiles)
		{
			if (t.sel_count > 0)
			{
				t.renderer.material.color = Const.colr[0];
				t.sel_count = 0;
				t.used = false;
			}
		}

		if (bbinst != null && !gotbonus)
			Destroy(bbinst);

		//find old indexes
		if (bonusidx == 0)
		{
			bbidx = 6;
		}
		else
		{
			int[] flippedindexes = FlipIndexes(p.challenges[bonusidx - 1].indexes);
			bbidx = flippedindexes[flippedindexes.Length - 1];
		}

		int oldx4idx = x4idx;
		if (cleared >= 2)
		{
			List<int> indices = new List<int>();
			for (int i = 0; i < puzzle.Length; i++)
			{
				if (puzzle[i] == 'X' || puzzle[i] == 'Y' || puzzle[i] == 'Z' || puzzle[i] == 'J' || puzzle[i] == 'K' || puzzle[i] == 'Q')
				{
					indices.Add(i);
				}
			}

			if (indices.Count > 0)
			{
				x4idx = indices[indices.Count == 1 ? 0 : Random.Range(0, indices.Count)];

				if (x4inst == null)
				{
					x4inst = Instantiate(Pawns.x4) as GameObject;
					x4inst.layer = 10;
					x4inst.transform.GetChild(0).gameObject.layer = 10;
					x4inst.transform.localScale *= 0.525f;
					x4inst.transform.parent = tiles[x4idx].transform;
					x4inst.transform.localPosition = new Vector3(0, 0, -0.2f + tiles[x4idx].transform.position.x * 0.0025f);
				}
				else
				{
					Invoke("Movex4", 0.5f);
				}
			}
			else if (x4inst != null)
			{
				x4idx = -1;
				x4inst.transform.parent = null;

				x4inst.transform.rotation = Pawns.x4.transform.rotation;
				Invoke("Dropx4", 0.2f);
			}
		}

		int oldx2idx = x2idx;
		do
		{
			x2idx = Random.Range(0, 13);
		}
		while ((x2idx == oldx2idx || x2idx == x4idx || x2idx == bbidx));

		// The tiles flip only after the finished panel closes. Pawn tiles flip in 0.5 s and others
		// in 0.75 to 1.25 s, and each letter is swapped halfway through its own tween.
		while (Finished.open)
		{
			yield return 0;
		}

		for (int i = 0; i < tiles.Length; i++)
		{
			HOTween.To(tiles[i].transform,
				CheckPawnIdxInArray(new int[] { x2idx, oldx2idx, x4idx, oldx4idx }, i) ? 0.5f : Random.Range(0.75f, 1.25f),
				new TweenParms()
				.Prop("rotation", new Vector3(0, tiles[i].flipped ? 180 : 360, 0), true)
				.Ease(EaseType.EaseInOutElastic)
				.OnUpdate(ChangeTextWhenUpsideDown, new object[] { i, puzzle[i] })
			);

			if (tiles[i].flipped)
			{
				tiles[i].flipped = false;
			}
		}

		Invoke("MovePawn", 0.5f);

		SetCurrentChallenge();
	}

	/// <summary>
	/// Linear membership test over a small array.
	/// </summary>
	private bool CheckPawnIdxInArray(int[] idxs, int check)
	{
		for (int i = 0; i < idxs.Length; i++)
		{
			if (idxs[i] == check)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Creates a new x2 pawn if the old one fell or this is the second board, then tweens it to its
	/// tile. AttachToTile, run on completion, is what ends the WAVE state.
	/// </summary>
	private void MovePawn()
	{
		if (x2dropped || cleared == 1)
		{
			x2inst = Instantiate(Pawns.x2) as GameObject;
			x2inst.layer = 10;
			x2inst.transform.GetChild(0).gameObject.layer = 10;

			do
			{
				x2idx = Random.Range(0, 13);
			}
			while (x2idx == x4idx);

			Vector3 pos = tiles[x2idx].pos;
			pos.z -= 0.2f - tiles[x2idx].transform.position.x * 0.0025f;
			x2inst.transform.position = pos;
			x2inst.transform.localScale *= 0.525f;
			x2inst.transform.parent = tiles[x2idx].transform;
		}

		if (x4dropped && x4inst != null)
		{
			x4inst.transform.rotation = Pawns.x4.transform.rotation;
		}

		x2dropped = x4dropped = false;

		if (x2inst != null)
		{
			x2inst.transform.parent = null;
			Vector3 pos = tiles[x2idx].transform.position;
			pos.z -= 0.2f - tiles[x2idx].transform.position.x * 0.0025f;

			HOTween.To(x2inst.transform, 1.25f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInOutExpo).OnComplete(AttachToTile));
		}
	}

	/// <summary>
	/// Detaches the x4 pawn and tweens it to its new tile, reattaching it in AttachToTilex4.
	/// </summary>
	private void Movex4()
	{
		x4inst.transform.parent = null;
		Vector3 pos = tiles[x4idx].transform.position;
		pos.z -= 0.2f - tiles[x4idx].transform.position.x * 0.0025f;

		HOTween.To(x4inst.transform, 1.25f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInOutExpo).OnComplete(AttachToTilex4));
	}

	private void AttachToTile()
	{
		x2inst.transform.parent = tiles[x2idx].transform;
		// Resumes play, or stays paused when the change happened during a pause.
		activ = activ == IDX.PAWA ? IDX.PAUS : IDX.PLAY;
	}

	private void AttachToTilex4()
	{
		x4inst.transform.parent = tiles[x4idx].transform;
	}

	/// <summary>
	/// Flip 0 returns the stored indexes unchanged.
	/// </summary>
	private int[] FlipIndexes(int[] old)
	{
		switch (flipidx)
		{
			case 1:
				return GetIndexesFromIndexes(old, new int[] {
					// +0  +1  +2  +3  +4
						3, 2, 1, 0, 8,
						// +5  +6  +7  +8  +9
						7, 6, 5, 4, 12,
						// +10 +11 +12
						11, 10, 9 });
			case 2:
				return GetIndexesFromIndexes(old, new int[] {
				//  0  +1  +2  +3  +4
					9, 10, 11, 12, 4,
					// +5  +6  +7  +8  +9
					5, 6, 7, 8, 0,
					// +10 +11 +12
					1, 2, 3 });
			case 3:
				return GetIndexesFromIndexes(old, new int[] {
					// 0  1  2  3  4
						12, 11, 10, 9, 8,
						// 5  6  7  8  9
						7, 6, 5, 4, 3,
						// 10 11 12
						2, 1, 0 });
		}

		return old;
	}

	private void ChangeTextWhenUpsideDown(TweenEvent ev)
	{
		// Adapts the HOTween update event: parms holds the tile index and its new letter, and
		// progress is elapsed over duration.
		ChangeTextWhenUpsideDown(ev.tween.elapsed / ev.tween.duration, (int)((object[])ev.parms)[0], (char)((object[])ev.parms)[1]);
	}

	private void ChangeTextWhenUpsideDown(float percent, int idx, char c)
	{
		// The letter changes once, past the tween's midpoint.
		if (percent > 0.5f && tiles[idx].letter != c)
		{
			tiles[idx].letter = c;
		}
	}

	private void DropAway(TweenEvent ev)
	{
		int idx = (int)((object[])ev.parms)[0];
		Drop(tiles[idx]);
	}

	private void Drop(Tile t, bool bringtofront = false)
	{
		Drop(t.game_object, bringtofront);
	}

	/// <summary>
	/// Drops the pawn, restores its prefab rotation and pulls it to z -75 so it falls in front of
	/// the board. x2dropped tells MovePawn to spawn a replacement, and the field is cleared so
	/// nothing refers to the falling object.
	/// </summary>
	private void Dropx2()
	{
		Drop(x2inst);
		Vector3 pos = x2inst.transform.position;
		x2inst.transform.rotation = Pawns.x2.transform.rotation;
		x2inst.transform.position = new Vector3(pos.x, pos.y, -75);
		x2dropped = true;
		x2inst.AddComponent<Kill>();
		x2inst = null;
	}

	/// <summary>
	/// Same fall as Dropx2 for the buddy pawn; bbidx is cleared so AddLetter stops using the buddy
	/// colour.
	/// </summary>
	private void DropBB()
	{
		bbidx = -1;
		Drop(bbinst);
		Vector3 pos = bbinst.transform.position;
		bbinst.transform.rotation = Pawns.bb.transform.rotation;
		bbinst.transform.position = new Vector3(pos.x, pos.y, -75);
		bbinst.AddComponent<Kill>();
		bbinst = null;
	}

	private void KillBB()
	{
		Destroy(bbinst);
	}

	private void Dropx4()
	{
		Drop(x4inst);
		Vector3 pos = x4inst.transform.position;
		x4inst.transform.rotation = Pawns.x4.transform.rotation;
		x4inst.transform.position = new Vector3(pos.x, pos.y, -75);
		x4dropped = true;
		x4inst.AddComponent<Kill>();
		x4inst = null;
	}

	/// <summary>
	/// Makes an object fall with physics. A null object, or one that already has a rigidbody, is
	/// skipped, so repeated calls add force only once. It gets a sideways force of ±1000, an upward
	/// force of 1600 to 2400, and a spin about z of up to ±2500.
	/// </summary>
	private void Drop(GameObject g, bool bringtofront = false)
	{
		if (g == null || g.rigidbody != null)
		{
			return;
		}

		if (bringtofront)
		{
			Vector3 pos = g.transform.position;
			g.transform.position = new Vector3(pos.x, pos.y, -70);
		}

		g.AddComponent<Rigidbody>();
		g.transform.parent = null;
		g.transform.Translate(Vector3.forward);
		g.rigidbody.isKinematic = false;
		g.rigidbody.AddForce(
		Random.Range(-10f, 10f) * 100f,
		-Random.Range(20f, 30f) * -80f,
		0);
		g.rigidbody.AddTorque(new Vector3(0, 0, Random.Range(-25f, 25f) * 100f));
	}

	/// <summary>
	/// When the game is won, returns to Home set to play again. Otherwise, unless a board change is
	/// in progress, it loads pawns, slides the tiles in (the tutorial's okay button does that
	/// instead) and records a match session id, flagged as a resume when a save was loaded.
	/// </summary>
	public void Continue()
	{
		GameUI.Item.bonusbuddy.infinite = false;

		if (activ == IDX.WIN)
		{
			A3.ScreenDisplay("casual_play_again", "casual_finished_popup_game_over_next_button");

			Home.again = true;
			Application.LoadLevel("Home");
		}
		else if (activ != IDX.WAVE)
		{
			Pawns.Load(10);
			Pawns.flakes = false;
			if (activ != IDX.TUTORIAL)
				AnimateInTiles();

			casual_match_session_id = A3.MatchStart((!hasload), true, (hasload ? "resume_match" : "main"), "CAS" + size.ToString());
		}
	}

	/// <summary>
	/// Static entry point that needs a prior Start to have set cam. It selects the stats entry for
	/// the current size before reactivating and continuing the board.
	/// </summary>
	public static void ContinueFromAd()
	{
		if (cam != null)
		{
			statsidx = "CAS" + Casual.size;
			stats = Account.stats[statsidx];

			cam.gameObject.SetActive(true);
			cam.GetComponent<Casual>().Continue();
		}
	}

	private bool OverlayExists()
	{
		return Intermediate.open || Finished.open || Shop.open;
	}

	/// <summary>
	/// Lays out the tutorial text once. Each phrase is its own PoeText, placed after the previous
	/// one with Fonts.space, and the highlighted phrases use colour 8. The buddy hint sits left of
	/// the boost column, centred on its height.
	/// </summary>
	private static class Instruction
	{
		public static PoeText[] description;
		public static PoeText[] buddy;
		public static Button okay;
		public static bool loaded = false;
		public static void Load()
		{
			if (loaded)
				return;

			string[] texts = new string[]
			{
				"Find the", "Bonus Word", "in all 3 boards", "to unlock the", "Bonus Board", "!",
				"You can use", "Bonus Buddies", "to help to get to the answer!"
			};

			string descriptiontext = "Find the Bonus Word in all 3 boards\nto unlock the Bonus Board!";
			string buddytext = "You can use Bonus Buddies\nto help to get to the answers!";

			float descscale = Fonts.ratio.x * 0.4f;

			float spacing = Fonts.poeheight * 0.1f;
			float poelineheight = Fonts.poeheight * 0.4f;
			float descheight = Fonts.poe.CalcSize(new GUIContent(descriptiontext)).y * descscale;
			Vector2 buddysize = Fonts.poe.CalcSize(new GUIContent(buddytext));
			float descwidth = buddysize.x * descscale;
			float desclineheight = buddysize.y * descscale;

			float boostsheight = 0;
			foreach (Image img in GameUI.Area.boosts)
			{
				boostsheight += img.rect.height;
			}

			Rect descpos = new Rect(GameUI.Area.left.rect.xMax + spacing, GameUI.Area.top.rect.yMax + spacing, Screen.width, descheight);
			Rect descpossub = new Rect(GameUI.Area.boosts[0].rect.x - spacing - descwidth, GameUI.Area.boosts[0].rect.y + boostsheight * 0.5f - desclineheight * 0.5f, descwidth, desclineheight);

			description = new PoeText[6];

			Rect descposextra = descpos;
			descposextra.height = poelineheight;
			descposextra.width = Fonts.poe.CalcSize(new GUIContent(texts[0])).x * descscale;
			description[0] = new PoeText(descposextra, texts[0], 0.4f, 0);

			descposextra.x += descposextra.width + Fonts.space;
			descposextra.width = Fonts.poe.CalcSize(new GUIContent(texts[1])).x * descscale;
			description[1] = new PoeText(descposextra, texts[1], 0.4f, 8);

			descposextra.x += descposextra.width + Fonts.space;
			descposextra.width = Fonts.poe.CalcSize(new GUIContent(texts[2])).x * descscale;
			description[2] = new PoeText(descposextra, texts[2], 0.4f, 0);

			descposextra.x = descpos.x;
			descposextra.y = descpos.yMax - poelineheight;
			descposextra.width = Fonts.poe.CalcSize(new GUIContent(texts[3])).x * descscale;
			description[3] = new PoeText(descposextra, texts[3], 0.4f, 0);

			descposextra.x += descposextra.width + Fonts.space;
			descposextra.width = Fonts.poe.CalcSize(new GUIContent(texts[4])).x * descscale;
			description[4] = new PoeText(descposextra, texts[4], 0.4f, 8);

			descposextra.x += descposextra.width + Fonts.space;
			descposextra.width = Fonts.poe.CalcSize(new GUIContent(texts[5])).x * descscale;
			description[5] = new PoeText(descposextra, texts[5], 0.4f, 0);

			buddy = new PoeText[3];

			Rect descposextra2 = descpossub;
			descposextra2.height = poelineheight;
			descposextra2.width = Fonts.poe.CalcSize(new GUIContent(texts[6])).x * descscale;
			buddy[0] = new PoeText(descposextra2, texts[6], 0.4f, 0);

			descposextra2.x += descposextra2.width + Fonts.space;
			descposextra2.width = Fonts.poe.CalcSize(new GUIContent(texts[7])).x * descscale;
			buddy[1] = new PoeText(descposextra2, texts[7], 0.4f, 8);

			descposextra2.x = descpossub.x;
			descposextra2.y = descpossub.yMax - poelineheight;
			descposextra2.width = Fonts.poe.CalcSize(new GUIContent(texts[8])).x * descscale;
			buddy[2] = new PoeText(descposextra2, texts[8], 0.4f, 0);

			float okayheight = Const.height * 0.15f;
			float okaywidth = Screen.width * 0.4f;

			// The start button is centred horizontally: it starts at 30% of the screen width and
			// is 40% wide.
			okay = new Button(new Rect(Screen.width * 0.3f, Const.height * 0.75f, okaywidth, okayheight), "Start Playing", 0.5f, true);
			loaded = true;
		}
	}
}
