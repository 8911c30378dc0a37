/*
 * Runs a timed word game on 13 hex tiles in rows of 4, 5 and 4. The player drags across
 * neighbouring tiles, and on release the string is checked against the board's word list; a valid
 * word scores, marks its tiles used and adds time, and a fully used board leads to the next one.
 * Start builds the first board and then deactivates the object until Continue starts play. Update
 * drives a state machine held in activ (the IDX constants), and OnGUI draws the HUD from the same
 * fields, many of which HOTween animates by name. When time runs out, the game offers a gem-paid
 * continue built from the unfound puzzle word that covers the most unused tiles; without one, the
 * Win coroutine ends the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

/// <summary>
/// Sits on a camera object; the static cam field lets static entry points reach this component.
/// </summary>
public class Game : MonoBehaviour {
	
	/// <summary>
	/// Order in which AnimateInTiles slides the 13 tiles in, each 0.1 s after the previous one, so
	/// the last starts 1.2 s after the first.
	/// </summary>
	private static readonly int[] animate_in_sequence = {8, 3, 12, 7, 11, 2, 6, 10, 1, 5, 9, 0, 4};
	
	/// <summary>
	/// Game-over message used by Win: the listed tile indexes turn to show letters of the text
	/// while every other tile drops away.
	/// </summary>
	private static readonly WinMessage[] win_messages = { new WinMessage("TIMESUP", 4, new int[] {4, 5, 6, 7, 8, 11, 12}) };
	
	/// <summary>
	/// Starting timer value and the cap on every time gain: words, bonus words, freeze boosts and
	/// the 10 s granted between boards.
	/// </summary>
	private const float START_TIME = 40f;
	
	/// <summary>
	/// Horizontal distance between tile centres in world units; radius_w is half of it and shifts
	/// the middle row by half a tile.
	/// </summary>
	private const float hex_width = 6.6f;
	private const float radius_w = 3.3f;
	
	/// <summary>
	/// Score thresholds for scorereward: Win finds the highest one not above the score and stores
	/// its position plus one, so 6000 points gives 3 and 400 points leaves it at 0.
	/// </summary>
	private static int[] goalpoints = {500, 2000, 5000, 10000, 25000};
	
	/// <summary>
	/// Set in Start from this object's camera; OnExitStatic and ContinueFromAd use it to reach this
	/// component.
	/// </summary>
	private static Camera cam;
	
	/// <summary>
	/// Current state, one of the IDX constants; Update, OnGUI, BackButton and the tween callbacks
	/// all branch on it.
	/// </summary>
	private static int activ;
	
	/// <summary>
	/// Neighbour lists for the 13 tiles, numbered row by row (0-3, 4-8, 9-12); while dragging, only
	/// a neighbour of the last added tile can supply the next letter. The mirrors used by
	/// FlipPuzzle keep these neighbour relations.
	/// </summary>
	private static int[][] adjacents = {
		new int[] {1, 4, 5},
		new int[] {0, 2, 5, 6},
		new int[] {1, 3, 6, 7},
		new int[] {2, 7, 8},
		
		new int[] {0, 5, 9},
		new int[] {0, 1, 4, 6, 9, 10},
		new int[] {1, 2, 5, 7, 10, 11},
		new int[] {2, 3, 6, 8, 11, 12},
		new int[] {3, 7, 12},
		
		new int[] {4, 5, 10},
		new int[] {5, 6, 9, 11},
		new int[] {6, 7, 10, 12},
		new int[] {7, 8, 11}};
	
	/// <summary>
	/// Letters of the current board after FlipPuzzle, one per tile index.
	/// </summary>
	private string puzzle = string.Empty;
	/// <summary>
	/// Letters picked so far in the current drag; clicks holds the matching tile indexes.
	/// </summary>
	private string answer = string.Empty;
	/// <summary>
	/// Answer of the randomly chosen bonus challenge for this board.
	/// </summary>
	private string bonus;
	/// <summary>
	/// Newline-separated found words for the history panel, trimmed so it holds at most the five
	/// most recent, in the order they were found.
	/// </summary>
	private string answers = string.Empty;
	/// <summary>
	/// Last submitted string, faded out with plast in the colour chosen by lastcorrect.
	/// </summary>
	private string last = string.Empty;
	/// <summary>
	/// Puzzle answer offered for the paid continue after time runs out.
	/// </summary>
	private string highest;
	
	private int _score;
	/// <summary>
	/// Bonus words found this game; each new one is scored as a word four letters longer, so the
	/// first earns GetLongestWordBonus(5) = 100 and the second 250.
	/// </summary>
	private int bonuswords = 0;
	/// <summary>
	/// Base points per word, raised by one when the game's word count reaches 5, 10, 20, 50 and the
	/// later milestones.
	/// </summary>
	private int scorebase = 5;
	/// <summary>
	/// Index of the bonus challenge in p.challenges; the bonus buddy sits on the last tile of the
	/// challenge before it, or on tile 6 when it is the first.
	/// </summary>
	private int bonusidx = 0;
	/// <summary>
	/// Unused tiles covered by the continue word; a nonzero value marks the continue phase, hides
	/// the bonus text and is reported to Challenges.Check.
	/// </summary>
	private int highestcount = 0;
	/// <summary>
	/// Orientation picked by FlipPuzzle (0 keeps the file order); FlipIndexes uses it to map
	/// challenge paths onto the shown board.
	/// </summary>
	private int flipidx = 0;
	/// <summary>
	/// Valid words across the whole game; it is not reset between boards.
	/// </summary>
	private int wordcount = 0;
	/// <summary>
	/// Points earned on the current board; NextBoard zeroes it.
	/// </summary>
	private int boardscore = 0;
	/// <summary>
	/// Boards finished or skipped; ReadFile picks harder puzzle lists as it grows. Inside
	/// TryToAddWord a local bool of the same name hides it.
	/// </summary>
	private int cleared = 0;
	private int x2idx = 0;
	
	/// <summary>
	/// Tile added most recently while dragging, or -1; it keeps a tile from being added again on
	/// each frame the pointer stays over it.
	/// </summary>
	private int last_swipe_idx = -1;
	/// <summary>
	/// Tile carrying the x4 pawn, or -1 when no tile had a rare letter to hold it.
	/// </summary>
	private int x4idx = -1;
	/// <summary>
	/// Tile for the bonus buddy, or -1 once the buddy has been collected or dropped.
	/// </summary>
	private int bbidx = -1;
	/// <summary>
	/// Gems charged for a continue; each use raises it by one, up to 10.
	/// </summary>
	private int continuecost = 2;
	private int bsel = -1;
	/// <summary>
	/// Words found during the current freeze, passed to Challenges.Check and reset when the freeze
	/// runs out.
	/// </summary>
	private int freezewords = 0;
	
	/// <summary>
	/// Seconds of play on this board, counted by CheckIfInARush in 0.1 s steps up to 8 and passed
	/// to Challenges.Check.
	/// </summary>
	private float rush_time;
	
	/// <summary>
	/// Whether Update lowers the timer; it is off while a time tween runs and is turned back on
	/// 0.25 s after the tween ends, through InvokeSetTimed.
	/// </summary>
	private bool timed = true;
	/// <summary>
	/// True until CheckIfInARush has counted 8 s of play on the board.
	/// </summary>
	private bool in_a_rush = true;
	
	private GameObject x2inst;
	private GameObject x4inst;
	private GameObject bbinst;
	
	/// <summary>
	/// Rate of the timer; NextBoard multiplies it by 1.125, so after two boards it is 0.75 × 1.125²
	/// ≈ 0.949.
	/// </summary>
	private float mod = 0.75f;
	
	#region Public
	/// <summary>
	/// Seconds left, counted down in Update and tweened upward by name through HOTween when time is
	/// added.
	/// </summary>
	[HideInInspector]
	public float time;
	
	/// <summary>
	/// Progress values tweened by name and read by OnGUI: prush for the rush banner (0 to 2), plast
	/// for the last attempt, pbon1 and pbon2 for the bonus text, pcont for the continue panel and
	/// phelp for the help tip.
	/// </summary>
	[HideInInspector]
	public float prush;
	[HideInInspector]
	public float plast;
	[HideInInspector]
	public float pbon1;
	[HideInInspector]
	public float pbon2;
	[HideInInspector]
	public float pcont;
	[HideInInspector]
	public float phelp;
	
	/// <summary>
	/// Floating score popups; OnGUI removes each one whose p has reached 0.
	/// </summary>
	[HideInInspector]
	public List<Bonus> bonuses;
	#endregion
	
	#region Private
	/// <summary>
	/// Screen width and Const.height, cached in Start; w is also the off-screen slide distance in
	/// AnimateInTiles.
	/// </summary>
	private static float w;
	private static float h;
	
	/// <summary>
	/// Challenge reward: TryToAddWord sets it to the sum of each completed slot's number (1, 2 or
	/// 3), and met boost challenges add one each. totalchallreward keeps the running total by
	/// swapping out the old value for the new one.
	/// </summary>
	public static int challreward = 0;
	public static int totalchallreward = 0;
	
	public static int scorereward = 0;
	
	public static bool loading = false;
	public static bool loaded = false;
	
	private Puzzle p;
	private Tile[] tiles;
	private Bonus bscore;
	
	/// <summary>
	/// Tile index of each letter in answer, in order.
	/// </summary>
	private int[] clicks;
	/// <summary>
	/// Tile path of the continue word, with the path's starting tile put in front.
	/// </summary>
	private int[] highestindexes;
	/// <summary>
	/// Valid words for the current board, loaded under the same resource name as the puzzle.
	/// </summary>
	private string[] wordlist;
	
	private Tweener timetween;
	private Tweener lasttween;
	private Tweener helptween;
	private Tweener conttween;
	
	private ContinueArea continuearea;
	
	private string statsidx;
	private Stats stats;
	
	private string unflipped;
	
	/// <summary>
	/// Words found on this board, kept sorted with string.CompareTo and emptied by Next.
	/// </summary>
	private List<string> words;
	/// <summary>
	/// Puzzles already played this game, so ReadFile does not pick one twice.
	/// </summary>
	private List<string> past;
	
	private string longest = string.Empty;
	/// <summary>
	/// Longest entry in the board's word list; on a tie in length, the first one wins.
	/// </summary>
	private string boardlongest;
	
	private bool gotbonus;
	private bool lastcorrect;
	private bool frozen = false;
	/// <summary>
	/// Seconds left in a chill-out freeze, which starts at 15; freezeboost collects the time earned
	/// while frozen and is added to the timer when the freeze ends.
	/// </summary>
	private float freezetime = 0;
	private float freezeboost = 0;
	
	/// <summary>
	/// Target of the running time tween; gains made while it runs are added to this target, not to
	/// time.
	/// </summary>
	private float timeto;
	
	private bool bdow = false;
	
	private bool howtoplaymessage = false;
	
	/// <summary>
	/// Setting the score also rebuilds bscore, the digit display at 82.5% of the screen width, so w
	/// must already be set.
	/// </summary>
	private int score {
		get {
			return _score;
		}
		set {
			_score = value;
			bscore = new Bonus(value, w * 0.825f, GameUI.scorey, GameUI.scoreheight);
		}
	}
	
	/// <summary>
	/// Bonus for a word of the given length: 0 below five letters, otherwise 25·e·(e+3) with e =
	/// length − 4, so 5 letters give 100, 6 give 250 and 7 give 450.
	/// </summary>
	private int GetLongestWordBonus(int length) {
		if(length < 5)
			return 0;
		
		int extra = length - 4;
		
		return 25 * extra * (extra + 3);
	}
	#endregion
	#region MonoBehaviour
	/// <summary>
	/// Builds the first board, its pawns and the HUD state, then deactivates the object; play
	/// begins once Continue is called, and ContinueFromAd reactivates the object first.
	/// </summary>
	private void Start () {
		statsidx = "RUSHED";
		stats = Account.stats[statsidx];
		
		// Resets the animated progress of the three current challenges.
		Challenges.current[0].animated = Challenges.current[1].animated = Challenges.current[2].animated = 0;
		w = Screen.width;
		h = Const.height;
		
		activ = 0;
		
		Game.cam = GetComponent<Camera>();
		// Only layer 8 is rendered, which is why every tile and pawn is moved onto that layer.
		cam.cullingMask = 1 << 8;
		
		challreward = scorereward = totalchallreward = 0;
		
		bonuses = new List<Bonus>();
		past = new List<string>();
		
		time = START_TIME;
		
		longest = string.Empty;
		
		if(GameUI.Area.left == null)
			GameUI.Load();
		
		if(Device.iPad)
			cam.orthographicSize = 19.5f;

		score = 0;
		
		ReadFile();
		
		// Row 0 starts 9.9 units (1.5 tile widths) left of the centre of the top area minus the
		// boost column, so its four tiles are centred there.
		float inity = 22f;
		
		float x = GameUI.Area.top.rect.x + (GameUI.Area.top.rect.width - GameUI.Area.boosts[0].rect.width) * 0.5f;
		float initx = cam.ScreenToWorldPoint(new Vector3(x, 0f, 0f)).x - 9.9f;
		
		tiles = new Tile[puzzle.Length];
		
		for(int i = 0; i < tiles.Length; i++) {
			// At the start of rows 1 and 2, the row moves down 5.65 and initx moves back so that
			// hex_width * i restarts. Tile 4 lands 3.3 left of tile 0, because initx drops by 6.6
			// × 5 − 3.3 = 29.7 while i adds 26.4. Tile 9 lines up with tile 0, because two drops
			// of 29.7 offset 59.4 added.
			if(i == 4 || i == 9) {
				inity -= 5.65f;
				initx -= hex_width * (i - (i == 4 ? -1 : 4)) - radius_w;
			}
			
			tiles[i] = new Tile(new Vector2(initx + hex_width * i, inity), puzzle[i]);
			tiles[i].game_object.layer = 8;
			tiles[i].child.layer = 8;
		}
		
		// The buddy tile is where the bonus word's path begins: each path is treated as continuing
		// from the previous challenge's last tile, with tile 6 before the first.
		if(bonusidx == 0)
			bbidx = 6;
		else {
			int[] idxs = FlipIndexes(p.challenges[bonusidx - 1].indexes);
			bbidx = idxs[idxs.Length - 1];
		}
		
		// The x4 pawn goes on a random tile holding X, Y, Z, J, K or Q, other than the buddy tile;
		// with no such tile there is no x4 pawn and x4idx stays -1.
		List<int> avails = new List<int>();
		
		for(int i = 0; i < puzzle.Length; i++) {
			switch(puzzle[i]) {
				case 'X' :
				case 'Y' :
				case 'Z' :
				case 'J' :
				case 'K' :
				case 'Q' :
					if(i != bbidx)
						avails.Add(i);
					
					break;
			}
		}
		
		if(avails.Count > 0) {
			x4inst = Instantiate(Pawns.x4) as GameObject;
			x4inst.layer = 8;
			x4inst.transform.GetChild(0).gameObject.layer = 8;
			
			x4idx = avails[Random.Range(0, avails.Count)];
			
			x4inst.transform.localScale *= 0.525f;
			x4inst.transform.parent = tiles[x4idx].transform;
			x4inst.transform.localPosition = new Vector3(0f, 0f, -0.2f + tiles[x4idx].transform.position.x * 0.0025f);
		}
		
		x2inst = Instantiate(Pawns.x2) as GameObject;
		x2inst.layer = 8;
		x2inst.transform.GetChild(0).gameObject.layer = 8;
		
		// The x2 pawn takes a random tile other than the x4 and buddy tiles.
		do
			x2idx = Random.Range(0, 13);
		while(x2idx == x4idx || x2idx == bbidx);
		
		Vector3 pos = tiles[x2idx].pos;
		
		// Shifts the pawn's depth by -0.2 plus 0.0025 per unit of the tile's x.
		pos.z -= 0.2f - tiles[x2idx].transform.position.x * 0.0025f;
		
		x2inst.transform.position = pos;
		
		x2inst.transform.localScale *= 0.525f;
		x2inst.transform.parent = tiles[x2idx].transform;

		SetCurrentChallenge();
		
		// Stays hidden until ContinueFromAd reactivates it.
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs one frame of the state machine in this order: overlay and pause handling, the Back key,
	/// background colour, boost buttons or the continue panel, the timer and its expiry, and
	/// finally drag input and word submission on release.
	/// </summary>
	private void Update() {
		// While an overlay is open, the continue state only watches the buy-gems popup (0
		// declines, 1 opens the gem shop), paused states stop here, and the other states carry on.
		if(OverlayExists()) {
			switch(activ) {
			case IDX.CONT :
				switch(GameUI.Conf.buygems.Check()) {
				case 0 :
					A3.ScreenDisplay("rushed", "rushed_keep_playing_out_of_gems_popup_no_button");
					break;
				case 1 :
					A3.ScreenDisplay("shop_gems", "rushed_keep_playing_out_of_gems_popup_buy_button");
					Shop.Open(2, 12);
					break;
				}
				return;
			case IDX.AUTO :
				break;
			case IDX.GEMS:
				break;
			case IDX.PAUS :
			case IDX.PAWA :
			case IDX.PAST :
			case IDX.PACO :
				return;
			}
		} else {
			// Once no overlay is left, each paused state returns to the state it was paused from.
			if(activ == IDX.PAUS)
				activ = IDX.PLAY;
			else if(activ == IDX.PAST)
				activ = IDX.STRT;
			else if(activ == IDX.PAWA)
				activ = IDX.WAVE;
			else if(activ == IDX.PACO)
				activ = IDX.CONT;
			
			if(Const.CheckMenu()) {
				A3.ScreenDisplay("shop", "rushed_menu_button");
				BackButton();
				return;
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			BackButton();
			return;
		}
		
		// In the last 9 s the background blends from colour 9 toward colour 17; at 4.5 s left it
		// is halfway.
		if(!frozen) {
			if(time < 9)
				cam.backgroundColor = Color32.Lerp(Const.colr[9], Const.colr[17].ToColor(), (9 - time) / 9f);
			else if(cam.backgroundColor.b != 0.957f)
				cam.backgroundColor = Const.colr[9];
		}
		
		if(activ == IDX.PLAY) {
			// CheckButtons reports which boost was pressed: bonus buddy, chill out or board skip.
			// A boost with no stock opens the shop and pauses instead.
			switch(Extensions.CheckButtons(ref bsel, ref bdow, GameUI.Item.bonusbuddy.image.rect, GameUI.Item.chillout.image.rect, GameUI.Item.boardskip.image.rect)) {
			case 0 :
				if(Account.buddies > 0) {
					// Ignored if the bonus is already won or a buddy is already on the board.
					if(gotbonus || bbinst != null)
						return;
					
					Vector3 pos = tiles[bbidx].pos;
					pos.z -= 0.2f - tiles[bbidx].transform.position.x * 0.0025f;
					bbinst = Instantiate(Pawns.bb, pos, Pawns.bb.transform.rotation) as GameObject;
					bbinst.transform.localScale *= 0.525f;
					bbinst.transform.parent = tiles[bbidx].transform;
					bbinst.layer = 8;
					bbinst.transform.GetChild(0).gameObject.layer = 8;
					
					// The buddy fades in from alpha 0 while growing from 0.01 to its normal scale.
					Color clr = Const.colr[18];
					clr.a = 0;
					
					bbinst.renderer.material.color = clr;
					
					clr.a = 1;
					
					HOTween.To(bbinst.renderer.material, 1f, new TweenParms().Prop("color", clr).Ease(EaseType.EaseOutExpo));
					
					Vector3 scl = bbinst.transform.localScale;
					bbinst.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
					
					HOTween.To(bbinst.transform, 1f, new TweenParms().Prop("localScale", scl).Ease(EaseType.EaseOutElastic));
					
					A3.FlowOutBoosts("buddies", "boost_buddy");
					--Account.buddies;
					QuickCheckBoosts(Type.Use.BONUSBUDDY);
					GameUI.Item.bonusbuddy.count.val = Account.buddies.ToString();
					// The label scale shrinks as the count gains digits: 0.4 up to 9, 0.35 up to
					// 99, 0.3 up to 999 and 0.275 above that.
					GameUI.Item.bonusbuddy.count.multi = Account.buddies < 10 ? 0.4f : Account.buddies < 100 ? 0.35f : Account.buddies < 1000 ? 0.3f :0.275f;
				} else {
					A3.ScreenDisplay("shop_boosts", "rushed_bonus_buddy_button");
					
					activ = IDX.PAUS;
					Shop.Open(1, 11);
				}
				return;
			case 1 :
				if(Account.chills > 0) {
					if(frozen)
						return;
					
					// A freeze lasts 15 s. Killing the time tween leaves time wherever the tween
					// had reached, and gains made meanwhile collect in freezeboost.
					frozen = Pawns.flakes = true;
					freezeboost = 0f;
					freezetime = 15f;
					
					if(timetween != null)
						timetween.Kill();
					
					A3.FlowOutBoosts("chills", "boost_chill");
					--Account.chills;
					QuickCheckBoosts(Type.Use.CHILLOUT);
					GameUI.Item.chillout.count.val = Account.chills.ToString();
					GameUI.Item.chillout.count.multi = Account.chills < 10 ? 0.4f : Account.chills < 100 ? 0.35f : Account.chills < 1000 ? 0.3f :0.275f;
				} else {
					A3.ScreenDisplay("shop_boosts", "rushed_chill_out_button");
					
					activ = IDX.PAUS;
					Shop.Open(1, 11);
				}
				return;
			case 2:
				if(Account.skips > 0) {
					A3.FlowOutBoosts("skips", "boost_skip");
					--Account.skips;
					
					// Skipping during a freeze ends it at once and pays out the freezeboost
					// collected so far.
					if(frozen) {
						freezetime = 0f;
						frozen = Pawns.flakes = false;
						
						if(freezeboost > 0) {
							timeto = Mathf.Min(time + freezeboost, START_TIME);
							timetween = HOTween.To(this, 0.5f, new TweenParms().Prop("time", timeto).OnComplete(InvokeSetTimed));
						}
					}
					
					A3.ScreenDisplay("rushed_finished_popup_board_complete", "rushed_skip_button");
					QuickCheckBoosts(Type.Use.SKIP);
					NextBoard(true);
					GameUI.Item.boardskip.count.val = Account.skips.ToString();
					GameUI.Item.boardskip.count.multi = Account.skips < 10 ? 0.4f : Account.skips < 100 ? 0.35f : Account.skips < 1000 ? 0.3f :0.275f;
				} else {
					A3.ScreenDisplay("shop_boosts", "rushed_skip_button");
					
					activ = IDX.PAUS;
					Shop.Open(1, 11);
				}
				return;
			}
		} else if(activ == IDX.CONT) {
			// In the continue phase the counter opens the gem shop. The panel's first choice pays
			// to spell the word automatically, and its second gives up and ends the game.
			if(Const.counter.Check()) {
				A3.ScreenDisplay("shop_gems", "rushed_keep_playing_buy_gems_button");
				
				Shop.Open(2, 12);
				return;
			} else
				switch(continuearea.Check()) {
				case 0 :
					if(Account.gems >= continuecost) {
						activ = IDX.AUTO;
						StartCoroutine("AutoSpell");
						Const.counter.Fade();
					} else {
						A3.ScreenDisplay("rushed_keep_playing_out_of_gems_popup", "rushed_keep_playing_buy_gems_button");
						
						GameUI.Conf.buygems.Open();
					}
					
					break;
				case 1 :
					Const.counter.Fade();
					MakeTilesVisible();
					
					StartCoroutine("Win");
					
					if(conttween != null && !conttween.isComplete)
						conttween.Kill();
					
					HOTween.To(this, 0.5f, "pcont", 0f);
					
					break;
				}
		}
		
		// The player may also trace the offered word by hand, but only the next tile of
		// highestindexes is tested. Releasing on the full word pays for the continue; any other
		// release is shown as a wrong attempt and cleared.
		if(activ == IDX.CONT) {
			if(Input.GetMouseButton(0)) {
				if(answer.Length < highest.Length) {
					Ray ray = cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit = new RaycastHit();
					if(tiles[highestindexes[answer.Length]].collider.Raycast(ray, out hit, 100f))
						AddLetter(highestindexes[answer.Length]);
				}
			} else if(Input.GetMouseButtonUp(0)) {
				if(answer.Equals(highest)) {
					if(Account.gems >= continuecost)
						ContinueFromGameOver();
					else {
						A3.ScreenDisplay("rushed_keep_playing_out_of_gems_popup", "rushed_keep_playing_word_spelled");
						
						GameUI.Conf.buygems.Open();
						Clear();
					}
				} else
					TryToAddWord(false);
			}
		}
		
		// The timer, its expiry and normal drag input run only during play.
		if(activ != IDX.PLAY)
			return;
		
		if(!frozen) {
			if(timed) {
				// The timer falls by mod seconds for each real second.
				time = time - Time.deltaTime * mod;
				
				// On expiry, the game looks for the unfound puzzle word whose path covers the most
				// unused tiles, including the tile the path starts from.
				if(time < 0) {
					timed = false;
					Clear();
					
					List<int> available_indexes = new List<int>();
					
					for(int i = 0; i < tiles.Length; i++)
						if(!tiles[i].used)
							available_indexes.Add(i);
					
					// Each path is treated as starting on the previous challenge's last tile, or
					// tile 6 for the first, so that tile is counted with it; last_end_idx carries
					// it into the next pass.
					int last_end_idx = 6;
					int[] indexes = new int[0];
					
					highestindexes = new int[0];
					List<int> indexlist = new List<int>();
					
					highestcount = 0;
					highest = string.Empty;
					
					int highestchallidx = 0;
					
					for(int i = 0; i < p.challenges.Length; i++) {
						if(words != null && words.Contains(p.challenges[i].answer))
							continue;
						
						indexes = FlipIndexes(p.challenges[i].indexes);
						
						for(int j = 0; j < indexes.Length; j++)
							if(available_indexes.Contains(indexes[j]) && !indexlist.Contains(indexes[j]))
								indexlist.Add(indexes[j]);
						
						if(available_indexes.Contains(last_end_idx) && !indexlist.Contains(last_end_idx))
							indexlist.Add(last_end_idx);
						
						last_end_idx = indexes[indexes.Length - 1];
						
						// Strictly greater keeps the earliest challenge when counts tie.
						if(indexlist.Count > highestcount) {
							highestcount = indexlist.Count;
							highest = p.challenges[i].answer;
							highestindexes = indexes;
							highestchallidx = i;
						}
						
						indexlist.Clear();
					}
					
					// If a candidate exists, the game enters the continue phase, shows the panel
					// priced at continuecost and dims every tile off the word's path. Without a
					// candidate, Win ends the game.
					if(highestcount > 0) {
						activ = IDX.CONT;
						
						if(phelp > 0) {
							if(helptween != null && !helptween.isComplete)
								helptween.Kill();
							
							helptween = HOTween.To(this, 1.0f, "phelp", 0f);
						}
						
						pcont = 0f;
						
						conttween = HOTween.To(this, 1f, new TweenParms().Prop("pcont", 1f).Ease(EaseType.EaseOutExpo));
						Const.counter.Appear();
						
						continuearea = new ContinueArea(new Rect(GameUI.Area.left.rect.width + GameUI.Area.top.rect.width * 0.025f, Const.height * 0.84f, GameUI.Area.top.rect.width * 0.95f, Const.height * 0.16f), highest, continuecost);
						
						indexes = new int[highestindexes.Length + 1];
						// The path's starting tile is prepended so the traced or auto-spelled
						// letters begin there.
						indexes[0] = (highestchallidx > 0 ? FlipIndexes(p.challenges[highestchallidx - 1].indexes)[p.challenges[highestchallidx - 1].indexes.Length - 1] : 6);
						for(int i = 1; i < indexes.Length; i++)
							indexes[i] = highestindexes[i - 1];
						
						highestindexes = indexes;
						
						foreach(Tile t in tiles) {
							if(HOTween.IsTweening(t.renderer.material))
								HOTween.Kill(t.renderer.material);
							
							t.faded = true;
							t.renderer.material.color = Const.colr[12];
							t.child.renderer.material.color = Const.colr[11];
						}
						
						foreach(int idx in indexes) {
							tiles[idx].faded = false;
							tiles[idx].renderer.material.color = Const.colr[tiles[idx].used ? 9 : 0];
							tiles[idx].child.renderer.material.color = Const.colr[6];
						}
						
						// Pawns off the path are dimmed to alpha 50.
						if(!indexes.Has(x2idx)) {
							x2inst.renderer.material.color = new Color32(195, 227, 118, 50);
							x2inst.transform.GetChild(0).renderer.material.color = Const.colr[12];
						}
						
						if(x4idx >= 0 && !indexes.Has(x4idx)) {
							x4inst.renderer.material.color = new Color32(240, 57, 83, 50);
							x4inst.transform.GetChild(0).renderer.material.color = Const.colr[12];
						}
						
						if(bbinst != null && !gotbonus && !indexes.Has(bbidx)) {
							bbinst.renderer.material.color = new Color32(197, 46, 114, 50);
							bbinst.transform.GetChild(0).renderer.material.color = Const.colr[12];
						}
						
						return;
					} else
						StartCoroutine("Win");
				}
			}
		} else {
			if(activ == IDX.PLAY) {
				// The freeze counts down in real time, not scaled by mod.
				freezetime -= Time.deltaTime;
				
				// When the freeze ends, unfinished CHILL challenges lose their progress display
				// and the timer receives the saved freezeboost, capped at START_TIME.
				if(freezetime < 0) {
					foreach(Challenge c in Challenges.current)
						if(!c.completed && c.data.type == Type.Spell.CHILL)
							HOTween.To(c, 1f, new TweenParms().Prop("animated", 0f).Ease(EaseType.EaseOutExpo));
					
					freezewords = 0;
					timed = frozen = Pawns.flakes = false;
					timeto = Mathf.Min(time + freezeboost, START_TIME);
					timetween = HOTween.To(this, 0.5f, new TweenParms().Prop("time", timeto).OnComplete(InvokeSetTimed));
				}
			}

			// The background moves from colour 23 at the start of a freeze to colour 9 as
			// freezetime reaches 0.
			cam.backgroundColor = Color32.Lerp(Const.colr[23], Const.colr[9].ToColor(), (15f - freezetime) / 15f);
		}

		// While the pointer is held, the first letter can be any tile under it. Later letters are
		// tested only against the last tile's neighbours, and the first neighbour hit ends the
		// search.
		if(Input.GetMouseButton(0)) {
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();
			
			if(answer.Length == 0) {
				for(int i = 0; i < tiles.Length; i++) {
					if(tiles[i].collider.Raycast(ray, out hit, 100f)) {
						// last_swipe_idx only blocks the tile added just before; returning to a
						// tile picked earlier in the word is not blocked.
						if(last_swipe_idx != i) {
							AddLetter(i);
							last_swipe_idx = i;
						}

						break;
					}
				}
			} else if(answer.Length < 24) {
				// Words stop growing at 24 letters.
				int last_idx = clicks[answer.Length - 1];

				for(int i = 0; i < adjacents[last_idx].Length; i++) {
					int idx = adjacents[last_idx][i];

					if(tiles[idx].collider.Raycast(ray, out hit, 100f)) {
						if(last_swipe_idx != idx) {
							if(activ == IDX.PLAY || (activ == IDX.CONT && answer.Length < highest.Length && highestindexes[answer.Length] == idx)) {
								AddLetter(idx);
								last_swipe_idx = idx;
							}
						}

						break;
					}
				}
			}
		}
		
		// On release, a short attempt while the score is under 50 brings up the help tip, in its
		// how-to-play form for a single letter. The string counts as a word only if it has at
		// least three letters and is in the board's list.
		if(!(answer.Equals(string.Empty)) && Input.GetMouseButtonUp(0)) {
			if(answer.Length < 3 && score < 50) {
				if(helptween != null && !helptween.isComplete)
					helptween.Kill();
				
				helptween = HOTween.To(this, 1f, "phelp", 1.0f);
				howtoplaymessage = answer.Length == 1;
			}
			
			TryToAddWord(answer.Length > 2 && wordlist.Has(answer));
		}
	}
	/// <summary>
	/// True when the number of unused tiles equals highestcount.
	/// </summary>
	private bool WillClear() {
		int cl = 0;
		
		foreach(Tile t in tiles)
			if(!t.used)
				cl++;
		
		return cl == highestcount;
	}
	
	/// <summary>
	/// After a boost is used, challenge slots 0 and 1 check it; slot 2 is not checked here. Each
	/// newly met challenge animates to full and adds one to both reward counters.
	/// </summary>
	private void QuickCheckBoosts(int type) {
		if(!Challenges.current[0].completed && Challenges.CheckBoosts(type, time < 10f, 0)) {
			Challenges.current[0].percent = 0f;
			HOTween.To(Challenges.current[0], 1f, new TweenParms().Prop("animated", 1f).Ease(EaseType.EaseOutExpo));
			++challreward;
			++totalchallreward;
		}
		
		if(!Challenges.current[1].completed && Challenges.CheckBoosts(type, time < 10f, 1)) {
			Challenges.current[1].percent = 0f;
			HOTween.To(Challenges.current[1], 1f, new TweenParms().Prop("animated", 1f).Ease(EaseType.EaseOutExpo));
			++challreward;
			++totalchallreward;
		}
	}
	
	/// <summary>
	/// Undoes the continue-phase dimming: tiles get their used or unused colour, and pawns still on
	/// the board return to full alpha.
	/// </summary>
	private void MakeTilesVisible() {
		foreach (Tile t in tiles) {
			t.renderer.material.color = Const.colr[t.used ? 9 : 0];
			t.child.renderer.material.color = Const.colr[6];
		}
		
		x2inst.renderer.material.color = new Color32(195, 227, 118, 255);
		x2inst.transform.GetChild(0).renderer.material.color = Const.colr[0];
					
		if(x4idx != -1) {
			x4inst.renderer.material.color = new Color32(240, 57, 83, 255);
			x4inst.transform.GetChild(0).renderer.material.color = Const.colr[0];
		}
		
		if(bbinst != null && !gotbonus) {
			bbinst.renderer.material.color = new Color32(197, 46, 114, 255);
			bbinst.transform.GetChild(0).renderer.material.color = Const.colr[0];
		}
	}
	
	/// <summary>
	/// Charges the continue, raises the next price (2, 3, … up to 10), returns to play and scores
	/// the continue word as a normal word. That also refills the timer from below zero: a
	/// six-letter word at base 5 earns 30 points and about 6 s. highestcount is cleared only
	/// afterwards, so Challenges.Check still sees the word as a continue.
	/// </summary>
	private void ContinueFromGameOver() {
		A3.FlowOutGems("in-game", "keep_playing", continuecost, System.Guid.NewGuid().ToString());
		
		Account.gems -= continuecost;
		continuecost = Mathf.Min(continuecost + 1, 10);
		
		MakeTilesVisible();
		
		if(conttween != null && !conttween.isComplete)
			conttween.Kill();
		
		HOTween.To(this, 0.5f, "pcont", 0f);
		
		activ = IDX.PLAY;
		TryToAddWord(true);
		highestcount = 0;
	}
	
	/// <summary>
	/// Handles a released drag. A new valid word is stored and scored, marks its tiles used,
	/// updates challenges and time, and may finish the board. Every release, valid or not, becomes
	/// the fading last attempt, and the selection is cleared.
	/// </summary>
	private void TryToAddWord(bool is_a_word) {
		last_swipe_idx = -1;
		
		if(is_a_word) {
			// A word already found scores nothing, but lastcorrect still shows it in the correct
			// colour.
			if(words == null || !words.Contains(answer)) {
				// An empty history means this is the board's first word, so the list starts over.
				if(answers.Equals(string.Empty)) {
					words = new List<string>(new string[] {answer});
					answers = answer;
				} else {
					bool insert = false;
					
					for(int j = 0; j < words.Count; j++)
						if(answer.CompareTo(words[j]) < 0) {
							words.Insert(j, answer);
							insert = true;
							break;
						}
					
					if(!insert)
						words.Add(answer);
					
					// From the sixth word on, the oldest line is dropped before appending, so the
					// panel keeps five words.
					if(words.Count > 5)
						answers = answers.Substring(answers.IndexOf("\n") + 1);
					
					answers = answers + "\n" + answer;
				}
				
				if(frozen)
					++freezewords;
				
				int points;
				
				// Points by length: base ×1 up to 3 letters, ×2 for 4, ×4 for 5, ×6 for 6, and ×8
				// plus ×4 for each letter past 7. At base 5, an 8-letter word gets 40 + 20 = 60.
				switch(answer.Length) {
				case 1 :
				case 2 :
				case 3 :
					points = scorebase; break;
				case 4 :
					points = scorebase * 2; break;
				case 5 :
					points = scorebase * 4; break;
				case 6 :
					points = scorebase * 6; break;
				default :
					points = (scorebase * 8) + (answer.Length - 7) * scorebase * 4; break;
				}
				
				// The pre-increment counts this word before the milestone test.
				if(++wordcount == 5 || wordcount == 10 || wordcount == 20 || wordcount == 50 || wordcount == 100 || wordcount == 200 || wordcount == 500 || wordcount == 1000 || wordcount == 2000 || wordcount == 3000 || wordcount == 5000 || wordcount == 10000)
					scorebase++;

				// Each letter on the x2 tile doubles the points and each letter on the x4 tile
				// quadruples them, so a word using both tiles gets ×8.
				int bttlmult = 1;
				for(int j = 0; j < answer.Length; j++) {
					if(clicks[j] == x2idx)
						bttlmult *= 2;
					else if(clicks[j] == x4idx)
						bttlmult *= 4;
				}

				int totalpoints = points * bttlmult;
				
				// A new game-longest word earns the length bonus for every length from one past
				// the old record (at least 5) up to the new length. Going from 3 letters to 6 adds
				// 0 + 100 + 250 = 350.
				if(answer.Length > longest.Length) {
					int oldwordsize = longest.Length == 0 ? 5 : longest.Length + 1;
					
					longest = answer;
					
					Stats s = Account.stats[statsidx];
					
					if(longest.Length > s.longest.Length)
						s.longest = longest;
					
					int swb = 0;

					for(int j = oldwordsize; j <= longest.Length; j++)
						swb += GetLongestWordBonus(j);

					if(swb > 0)
						totalpoints += swb;
				}
				
				bool clearedbonusletters = false;
				bool gotthebonus = false;
				
				// The bonus word pays once per board and refills the timer fully. If a buddy was
				// placed, it is dropped and destroyed 5 s later.
				if(!gotbonus && answer.Equals(bonus)) {
					gotbonus = true;
					
					totalpoints += GetLongestWordBonus(++bonuswords + 4);
					
					if(bbinst != null) {
						gotthebonus = true;
						bbidx = -1;
						
						Drop(bbinst);
						
						Vector3 bbpos = bbinst.transform.position;
						
						bbinst.transform.rotation = Pawns.bb.transform.rotation;
						bbinst.transform.position = new Vector3(bbpos.x, bbpos.y, -75f);
						
						Invoke("KillBB", 5f);
					}
					
					++Account.bonuswords;
					
					clearedbonusletters = true;
					
					// Replaces the bonus question with the answer, places a check mark to its
					// right and puts the title to its left.
					float tw = Fonts.tbonuswidth;
					float answerw = Fonts.rob.CalcSize(new GUIContent(bonus)).x * (Device.iPad ? 0.5f : 0.6f) * Fonts.ratio.x;
					
					float texw = h * 0.07910959f;
					float checkh = h * 0.07f;
					
					GameUI.Item.bonuscheck = new ImageAlpha8(new Rect(GameUI.Area.left.rect.width + (GameUI.Area.top.rect.width - GameUI.Area.boosts[0].rect.width + answerw + tw) * 0.5f, h * 0.9f, texw, checkh), ColorPicker.checkmarktex, Challenge.greenmat);
					Rect r2 = GameUI.Item.bonuscheck.rect;
					r2.x -= answerw * 1.05f;
					r2.width = answerw;
					r2.height = h * 0.1f;
					
					GameUI.Text.bonus = new RobText(r2, bonus, Device.iPad ? 0.5f : 0.6f, 6);
					
					r2.x -= tw * 1.05f;
					r2.width = tw;
					
					GameUI.Text.bonustitle = new PoeText(r2, "Bonus:", Device.iPad ? 0.35f : 0.4f, 6);
				}
				
				if(Stat.stars == null) {
					Stat.stars = Resources.Load("Stars/Particles", typeof(GameObject)) as GameObject;
				}
				
				// Stars burst from the word's last tile, one particle for every four points.
				Vector3 pos2 = tiles[clicks[answer.Length - 1]].pos;
				pos2.z -= 50;
				
				GameObject go = Instantiate(Stat.stars, pos2, Stat.stars.transform.rotation) as GameObject;
				go.layer = 8;
				go.GetComponent<ParticleSystem>().Emit((int)(totalpoints * 0.25f));
				
				score += totalpoints;
				boardscore += totalpoints;
				
				Tile t = tiles[clicks[answer.Length - 1]];
				Vector3 pos = cam.WorldToScreenPoint(t.transform.position);
				
				// Popup size grows with points, capped at 200: u = h·0.1·(−0.00002r² + 0.0086r +
				// 0.7587), which is about 0.076h at 0 and 0.168h at 200.
				int r = totalpoints > 200 ? 200 : totalpoints;
				float u = h * 0.1f * (-0.000020f * r * r + 0.0086f * r + 0.7587f);
				
				bonuses.Add(new Bonus(totalpoints, pos.x, h - pos.y - h * 0.15f, u));
				
				for(int i = 0; i < answer.Length; i++)
					tiles[clicks[i]].used = true;
				
				// This local hides the field of the same name; it is true when every tile is used.
				bool cleared = true;
				
				for(int i = 0; i < tiles.Length; i++) {
					if(!tiles[i].used) {
						cleared = false;
						break;
					}
				}
				
				bool clearedfroz = false;
				
				// A cleared board stops the rush counter and ends any freeze; clearedfroz
				// remembers the freeze so its saved time is still paid out.
				if(cleared) {
					if(in_a_rush)
						StopCoroutine("CheckIfInARush");
					
					if(frozen) {
						clearedfroz = true;
						freezetime = 0f;
						frozen = Pawns.flakes = false;
					}
				}
				
				float[] oldper;
				
				// Percentages are captured before the check so that only changed bars are
				// re-animated.
				oldper = new float[] { Challenges.current[0].percent, Challenges.current[1].percent, Challenges.current[2].percent };
				
				Challenges.Check(ref answer, ref clicks, ref bttlmult, ref boardscore, ref totalpoints, words, ref wordcount, ref cleared, ref freezewords, highestcount > 0, ref boardlongest, ref gotthebonus, time < 10f, time > 9f && time < 20f, time > 20f, ref clearedbonusletters, ref rush_time);
				
				for(int i = 0; i < 3; i++) {
					if(Challenges.current[i].percent != 1 && Challenges.current[i].completed)
						Challenges.current[i].percent = 1f;
					
					if(oldper[i] != Challenges.current[i].percent) {
						if(HOTween.IsTweening(Challenges.current[i]))
							HOTween.Kill(Challenges.current[i]);
						
						HOTween.To(Challenges.current[i], 1f, new TweenParms().Prop("animated", Challenges.current[i].percent).Ease(EaseType.EaseOutExpo));
					}
				}
				
				// The old reward is swapped for a recount in which completed slots give 1, 2 and
				// 3.
				totalchallreward -= challreward;
				
				challreward = 0;
				
				for(int i = 0; i < 3; i++)
					if(Challenges.current[i].completed)
						challreward += (i + 1);
				
				totalchallreward += challreward;
				
				if(phelp > 0f) {
					if(helptween != null && !helptween.isComplete)
						helptween.Kill();
					
					helptween = HOTween.To(this, 1.0f, "phelp", 0f);
				}
				
				// Outside a freeze, the gain is a fifth of the base points (before multipliers and
				// bonuses), or a full refill for the bonus word, capped at START_TIME. If a time
				// tween is still running, the gain adds to its target instead of the current time.
				// During a freeze, the gain goes into freezeboost.
				if(!frozen) {
					timed = false;
					
					if(timetween != null && !timetween.isComplete) {
						timeto = clearedbonusletters ? START_TIME : Mathf.Min(timeto + (points * 0.2f), START_TIME);
						timetween.Kill();
					} else if(clearedfroz && freezeboost > 0)
						timeto = clearedbonusletters ? START_TIME : Mathf.Min(time + freezeboost + (points * 0.2f), START_TIME);
					else
						timeto = clearedbonusletters ? START_TIME : Mathf.Min(time + (points * 0.2f), START_TIME);
					
					timetween = HOTween.To(this, 0.5f, new TweenParms().Prop("time", timeto).OnComplete(InvokeSetTimed));
				} else {
					if(clearedbonusletters)
						freezeboost = START_TIME;
					else
						freezeboost += (points / 5f);
				}

				if(cleared) {
					A3.ScreenDisplay("rushed_finished_popup_board_complete", "rushed_word_spelled");
					NextBoard();
				}
			}
		}
		
		// Set on every release; OnGUI fades the attempt in colour 4 for a word and colour 5
		// otherwise.
		lastcorrect = is_a_word;
		last = answer;
		
		if(lasttween != null)
			lasttween.Kill();
		
		plast = 1;
		lasttween = HOTween.To(this, 1f, new TweenParms().Prop("plast", 0f).Ease(EaseType.EaseInOutExpo));
		
		Clear();
	}
	
	/// <summary>
	/// Ends a board: counts its words into stats, opens the board summary and enters WAVE, from
	/// which Continue moves on. Each board makes the timer run 12.5% faster.
	/// </summary>
	private void NextBoard(bool skipped = false) {
		if(words != null && words.Count > 0)
			stats.words += words.Count;
		
		Finished.Open(score, words, wordlist, bonus, gotbonus, false, -1, skipped, string.Empty, statsidx);
		activ = IDX.WAVE;
		cleared++;
		
		boardscore = 0;
		
		mod *= 1.125f;
	}
	
	/// <summary>
	/// Paid continue: adds one tile of the path every 0.15 s, then completes the continue as if the
	/// player had traced it.
	/// </summary>
	private IEnumerator AutoSpell() {
		for(int i = 0; i < highestindexes.Length; i++) {
			AddLetter(highestindexes[i]);
			yield return new WaitForSeconds(0.15f);
		}
		
		ContinueFromGameOver();
	}
	
	private void DrawOverlays() {
		Ready.Draw();
		Prize.Draw();
		Finished.Draw();
		Intermediate.Draw();
		Shop.Draw();
	}
	
	/// <summary>
	/// Draws only on repaint events. When a popup fully covers the screen, the camera is switched
	/// off and only popups are drawn; otherwise the HUD is drawn with the popups on top.
	/// </summary>
	void OnGUI() {
		if(!Event.current.type.Equals(EventType.Repaint))
			return;
		
		if((Shop.open && Shop.fullyvisible) || (Intermediate.open && Intermediate.fullyvisible) || (Prize.open && Prize.fullyvisible) || (Finished.open && Finished.fullyvisible)) {
			DrawOverlays();
			
			if(cam.enabled)
				cam.enabled = false;
		} else {
			if(!cam.enabled)
				cam.enabled = true;
			
			GameUI.Text.answer.Draw(answer);
			
			GameUI.Area.top.Draw();
			
			if(frozen)
				GUI.DrawTexture(GameUI.Area.timer, Images.Pre.timerchill, ScaleMode.StretchToFill);
			else
				GameUI.DrawTimer(time);
			
			bscore.digits.Draw();
			
			foreach(Image i in GameUI.Area.boosts)
				i.Draw();
			
			GameUI.Text.boosts.Draw();
			
			// Boost buttons appear disabled while they cannot be used: the buddy once placed or
			// after the bonus is won, and chill out while frozen.
			GameUI.Item.bonusbuddy.Draw(bbinst != null || gotbonus, bdow && bsel == 0, true);
			GameUI.Item.chillout.Draw(frozen, bdow && bsel == 1, true);
			GameUI.Item.boardskip.Draw(false, bdow && bsel == 2, true);
			
			// The bonus line is hidden in the continue phase. It slides in with pbon1 and pbon2,
			// and its title uses colour 18 while a buddy is on the board.
			if(highestcount == 0) {
				if(!gotbonus) {
					if(pbon2 < 1f) {
						GUI.color = Const.colr[6];
						GameUI.Text.bonustitle.col = (bbidx != -1 && bbinst != null) ? 18 : 6;
						GameUI.Text.bonustitle.DrawOffset(pbon2);
						GUI.color = Const.colr[6];
						GameUI.Text.bonus.DrawOffset(pbon1);
						GUI.color = Const.colr[0];
					} else {
						GameUI.Text.bonustitle.col = (bbidx != -1 && bbinst != null) ? 18 : 6;
						GameUI.Text.bonustitle.Draw();
						GameUI.Text.bonus.Draw();
					}
				} else {
					GameUI.Text.bonustitle.Draw();
					GameUI.Text.bonus.Draw();
					GameUI.Item.bonuscheck.Draw();
				}
			}
			
			// The continue panel, and a strip over the right 40% of the top area, fade in with
			// pcont.
			if(pcont > 0f) {
				continuearea.Draw(pcont);
				
				Color c = Const.colr[2];
				c.a = pcont;
				
				GUI.color = c;
				
				Rect r = GameUI.Area.top.rect;
				r.x += r.width * 0.6f;
				r.width *= 0.4f;
				
				GUI.DrawTexture(r, Const.pixl, ScaleMode.StretchToFill);
				GUI.color = Const.colr[0];
				
				Const.counter.Draw(true, true);
				
				GUI.matrix = Matrix4x4.identity;
			}
			
			// The rush banner shows while prush is between 0 and 2.
			if(prush > 0 && prush < 2f) {
				GameUI.Item.rushback.DrawOffset(prush);
				GameUI.Item.rushfront.DrawOffset(prush);
			}
			
			if(plast > 0) {
				Color c = Const.colr[lastcorrect ? 4 : 5];
				c.a = plast;
				
				GUI.color = c;

				GameUI.Text.answer.DrawAlpha(last);
			}
			
			GameUI.Area.left.Draw();
			GameUI.Border.left.Draw();
			GameUI.Border.top.Draw();
			GameUI.Border.words.Draw();
			
			Const.DrawMenu();
			
			Challenges.DrawSummary();
			
			GameUI.Text.wordcount.Draw();
			
			GameUI.Text.history.DrawLowerLeft(answers);
			
			if(phelp > 0f)
				GameUI.Item.helper.Draw(phelp, !howtoplaymessage);
			
			if(bonuses.Count > 0) {
				// Iterating backwards keeps RemoveAt from skipping entries.
				for(int i = bonuses.Count - 1; i >= 0; --i) {
					Bonus b = bonuses[i];
					
					if(b.p == 0f)
						bonuses.RemoveAt(i);
				}
				
				foreach(Bonus b in bonuses) {

					GUI.color = new Color(1.0f, 1.0f, 1.0f, b.p);

					// Each popup fades with p, and its digits sit at y + u·p.
					foreach(PartialImage i in b.digits.digits) {
						i.rect.y = b.y + b.u * b.p;
						
						i.Draw();
					}
				}
				
				GUI.color = Color.white;
			}
			
			// The frost corners fade as freezetime drops below 15, and the whole seconds left are
			// shown.
			if(frozen && freezetime > 0) {
				Color c = GameUI.Mat.corner.color;
				c.a = Mathf.Min(freezetime / 15f, 1f);
				GameUI.Mat.corner.color = c;
				
				foreach(ImageAlpha8 i in GameUI.Item.corners)
					i.Draw();
				
				GameUI.Text.time.Draw(((int) freezetime).ToString());
			}
			
			GameUI.Conf.buygems.Draw(false);
			
			DrawOverlays();
		}
	}
	
	/// <summary>
	/// Opens the menu shop and moves to the paused form of the current state, which Update undoes
	/// once no overlay is open. It does nothing after game over, during auto-spell, while claiming
	/// a prize or while already paused.
	/// </summary>
	private void BackButton() {
		if(activ != IDX.OVER && activ != IDX.AUTO && activ != IDX.GEMS && activ != IDX.PAUS) {
			A3.ScreenDisplay("shop", "rushed_menu_button");
			Shop.Open(0, activ == IDX.CONT ? 12 : 0);
			activ = activ == IDX.CONT ? IDX.PACO : activ == IDX.WAVE ? IDX.PAWA : activ == IDX.STRT ? IDX.PAST : IDX.PAUS;
		}
	}
	#endregion
	#region AddLetter
	/// <summary>
	/// Loads a new board. It picks an unplayed puzzle from a list chosen by boards cleared (0–2
	/// easy, 3–4 medm, 5–8 hard, then brut), loads its challenges and word list, flips it and lays
	/// out the bonus question.
	/// </summary>
	private void ReadFile() {
		if(cleared <= 2)
			do
				puzzle = PuzzleList.easy[Random.Range(0, PuzzleList.easy.Length)];
			while(past.Contains(puzzle));
		else if(cleared <= 4)
			do
				puzzle = PuzzleList.medm[Random.Range(0, PuzzleList.medm.Length)];
			while(past.Contains(puzzle));
		else if(cleared <= 8)
			do
				puzzle = PuzzleList.hard[Random.Range(0, PuzzleList.hard.Length)];
			while(past.Contains(puzzle));
		else
			do
				puzzle = PuzzleList.brut[Random.Range(0, PuzzleList.brut.Length)];
			while(past.Contains(puzzle));
		
		past.Add(puzzle);
		
		unflipped = puzzle;
		
		p = new Puzzle(ProtoLoader.loadObjectFromResources<GameSaveData.PuzzleBonus[]>("Puzzles/" + puzzle));
		wordlist = ProtoLoader.loadObjectFromResources<string[]>("Words/" + puzzle);
		
		boardlongest = wordlist[0];
		
		// Only a strictly longer word replaces the current one, so the first wins a tie.
		int cmp = boardlongest.Length;
		
		for(int i = 1; i < wordlist.Length; i++)
			if(wordlist[i].Length > cmp) {
				boardlongest = wordlist[i];
				cmp = boardlongest.Length;
			}
		
		// p's paths stay in file order and are mapped through FlipIndexes whenever they are used.
		FlipPuzzle();
		
		bonusidx = Random.Range(0, p.challenges.Length);

		bonus = p.challenges[bonusidx].answer;
		
		string bonusquestion = p.challenges[bonusidx].question;

		// The first and last straight double quotes become opening and closing curly quotes.
		int quoteidx = bonusquestion.IndexOf('"');

		if(quoteidx >= 0) {
			bonusquestion = bonusquestion.Substring(0, quoteidx) + "“" + bonusquestion.Substring(quoteidx + 1);
			quoteidx = bonusquestion.LastIndexOf('"');
			bonusquestion = bonusquestion.Substring(0, quoteidx) + "”" + bonusquestion.Substring(quoteidx + 1);
		}

		// The question is followed by the answer length, for example " (5)".
		string bq = bonusquestion + " (" + bonus.Length.ToString() + ")";
		
		float tw = Fonts.tbonuswidth;
		float questionw = Fonts.rob.CalcSize(new GUIContent(bq)).x * (Device.iPad ? 0.5f : 0.6f) * Fonts.ratio.x;
		
		// The question is centred over the board area, with the "Bonus:" title placed 1.05
		// title-widths to its left.
		Rect r = new Rect(GameUI.Area.left.rect.width + (GameUI.Area.top.rect.width - GameUI.Area.boosts[0].rect.width) * 0.5f - (questionw - tw) * 0.5f, h * 0.9f, questionw, h * 0.1f);
		
		GameUI.Text.bonus = new RobText(r, bq, Device.iPad ? 0.5f : 0.6f, 6);
		
		r.x -= tw * 1.05f;
		r.width = tw;
		
		GameUI.Text.bonustitle = new PoeText(r, "Bonus:", Device.iPad ? 0.35f : 0.4f, 6);

		clicks = new int[24];
	}
	
	/// <summary>
	/// Picks one of four orientations: 1 mirrors each row left to right, 2 swaps the top and bottom
	/// rows, 3 reverses the whole board (both at once), and 0 leaves it as it is.
	/// </summary>
	private void FlipPuzzle() {
		flipidx = Random.Range(0, 4);
		
		switch(flipidx) {
		case 1 :
			puzzle = new string(GetPuzzleFromIndexes(3, 2, 1, 0, 8, 7, 6, 5, 4, 12, 11, 10, 9), 0, 13);
			break;
		case 2 :
			puzzle = new string(GetPuzzleFromIndexes(9, 10, 11, 12, 4, 5, 6, 7, 8, 0, 1, 2, 3), 0, 13);
			break;
		case 3 :
			puzzle = new string(GetPuzzleFromIndexes(12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0), 0, 13);
			break;
		}
	}
	
	/// <summary>
	/// Builds the new board by taking puzzle[input[i]] for each new position i.
	/// </summary>
	private char[] GetPuzzleFromIndexes(params int[] input) {
		char[] toReturn = new char[input.Length];
		
		for(int i = 0; i < input.Length; i++)
			toReturn[i] = puzzle[input[i]];
		
		return toReturn;
	}
	
	/// <summary>
	/// Maps each tile index of a path through neworder. The orders used are their own inverses, so
	/// the table that moved the letters also moves the indexes: with order 1, file tile 0 is shown
	/// at position 3, and neworder[0] = 3.
	/// </summary>
	private int[] GetIndexesFromIndexes(int[] fromfile, int[] neworder) {
		int[] toReturn = new int[fromfile.Length];
		
		for(int i = 0; i < fromfile.Length; i++)
			toReturn[i] = neworder[fromfile[i]];
		
		return toReturn;
	}

	/// <summary>
	/// Shows the tiles and slides each one in from w units to the left, staggered by
	/// animate_in_sequence. One second later the rush banner tweens in, and SetPlay runs when it
	/// completes.
	/// </summary>
	private void AnimateInTiles() {
		cam.enabled = true;
		float totalanim = 0;

		foreach(int i in animate_in_sequence) {
			Tile t = tiles[i];
			
			t.game_object.SetActive(true);
			
			Vector3 pos = t.pos;
			t.transform.Translate(new Vector3(-w, 0f, 0f));
			
			HOTween.To(t.transform, 1.0f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutQuint).Delay(totalanim));
			
			totalanim += 0.1f;
		}
		
		prush = 0f;
		
		HOTween.To(this, 0.75f, new TweenParms().Prop("prush", 1f).Ease(EaseType.EaseOutExpo).Delay(1f).OnComplete(SetPlay));
	}

	/// <summary>
	/// Time-tween completion callback; it resumes the countdown 0.25 s later.
	/// </summary>
	private void InvokeSetTimed()
	{
		Invoke("SetTimed", 0.25f);
	}

	private void SetTimed()
	{
		timed = true;
	}

	/// <summary>
	/// Starts the rush counter and play, or a pause if the menu was opened during the intro. It
	/// also brings in the bonus text and sends the rush banner out (prush 1 to 2).
	/// </summary>
	private void SetPlay() {
		StartCoroutine("CheckIfInARush");
		activ = activ == IDX.PAST ? IDX.PAUS : IDX.PLAY;
		HOTween.To(this, 1.5f, new TweenParms().Prop("pbon1", 1f).Ease(EaseType.EaseOutExpo).Delay(0.05f));
		HOTween.To(this, 1.5f, new TweenParms().Prop("pbon2", 1f).Ease(EaseType.EaseOutExpo).Delay(0.25f));
		HOTween.To(this, 0.5f, new TweenParms().Prop("prush", 2f).Ease(EaseType.EaseInExpo));
	}
	
	/// <summary>
	/// Appends tile idx to the word. It stops the tile's running shake and colour tweens, records
	/// it in clicks, lights it in its pawn's colour and shakes it, then gives the previous tile the
	/// trail colour of its own pawn.
	/// </summary>
	private void AddLetter(int idx) {
		if(HOTween.IsTweening(tiles[idx].transform)) {
			HOTween.Kill(tiles[idx].transform);
			tiles[idx].transform.localRotation = Quaternion.identity;
		}
		
		if(HOTween.IsTweening(tiles[idx].renderer.material))
			HOTween.Kill(tiles[idx].renderer.material);
		
		// A nonzero sel_count marks the tile as touched on this board, which ChangeChallenge uses
		// to reset it.
		++tiles[idx].sel_count;
		clicks[answer.Length] = idx;
		answer = answer.Equals(string.Empty) ? new string(tiles[idx].letter, 1) : answer + new string(tiles[idx].letter, 1);

		tiles[idx].renderer.material.color = idx == x4idx ? Const.colr[17].ToColor() : idx == x2idx ? Const.colr[15].ToColor() : idx == bbidx && bbinst != null ? Const.colr[8].ToColor() : Const.GTbright.color;
		tiles[idx].child.renderer.material.color = Const.colr[0];
		
		HOTween.Shake(tiles[idx].transform, 1f, "localRotation", Quaternion.Euler(0f, CoinToss() ? -30f : 30f, (CoinToss() ? -1 : 1) * Random.Range(5f, 7.5f)), 10, 0.75f);
		
		if(answer.Length > 1) {
			int selidx = clicks[answer.Length - 2];
			tiles[selidx].renderer.material.color = selidx == x4idx ? Const.colr[16].ToColor() : selidx == x2idx ? Const.colr[4].ToColor() : selidx == bbidx && bbinst != null ? Const.colr[18].ToColor() : Const.GTbutton.color;
		}
	}
	
	private bool CoinToss() {
		return Random.Range(0, 2) == 0;
	}
	
	/// <summary>
	/// Fades each picked tile back to its used or unused colour over 0.4 s and empties the word;
	/// old entries in clicks are overwritten as the next word is built.
	/// </summary>
	private void Clear() {
		for(int i = 0; i < answer.Length; i++) {
			if(HOTween.IsTweening(tiles[clicks[i]].renderer.material))
				HOTween.Kill(tiles[clicks[i]].renderer.material);
			
			HOTween.To(tiles[clicks[i]].renderer.material, 0.4f, "color", Const.colr[tiles[clicks[i]].used ? 9 : 0].ToColor());
			tiles[clicks[i]].child.renderer.material.color = Const.colr[6];
		}
		
		answer = string.Empty;
	}
	
	/// <summary>
	/// Starts a fresh word buffer of 30 slots, more than the 24-letter drag limit.
	/// </summary>
	private void SetCurrentChallenge() {
		clicks = new int[30];
		answer = string.Empty;
	}
	#endregion

	/// <summary>
	/// Starts the next board after the summary: resets the bars of board challenges, stops the rush
	/// counter, empties the found words and bonus state, then builds the new board.
	/// </summary>
	private void Next() {
		for(int i = 0; i < 3; i++)
			if(Challenges.current[i].data.type == Type.Score.BOARD || Challenges.current[i].data.type == Type.Spell.BOARD)
				Challenges.current[i].animated = 0;
		
		StopCoroutine("CheckIfInARush");
		answers = string.Empty;
		gotbonus = false;
		
		if(words != null)
			words.Clear();
		
		ChangeChallenge();
	}
	
	/// <summary>
	/// Counts play time on the board in 0.1 s ticks, counting only ticks spent in PLAY; after 80
	/// such ticks it clears in_a_rush and ends.
	/// </summary>
	private IEnumerator CheckIfInARush() {
		for(;;) {
			yield return new WaitForSeconds(0.1f);
			
			if(activ == IDX.PLAY && (rush_time += 0.1f) >= 8f) {
				in_a_rush = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Loads the next board onto the same tiles. It resets touched tiles, removes an unused buddy,
	/// picks new pawn tiles and turns every tile, changing its letter partway through the turn.
	/// </summary>
	private void ChangeChallenge() {
		ReadFile();
		
		// A tile that was never touched cannot be used, so only tiles with a sel_count are reset.
		foreach(Tile t in tiles) {
			if(t.sel_count > 0) {
				t.renderer.material.color = Const.colr[0];
				t.sel_count = 0;
				t.used = false;
			}
		}
		
		if(bbinst != null && !gotbonus)
			Destroy(bbinst);
		
		if(bonusidx == 0)
			bbidx = 6;
		else {
			int[] idxs = FlipIndexes(p.challenges[bonusidx - 1].indexes);
			bbidx = idxs[idxs.Length - 1];
		}
		
		List<int> avails = new List<int>();
		
		for(int i = 0; i < puzzle.Length; i++) {
			if(Extensions.Rare(puzzle[i]) && i != bbidx)
				avails.Add(i);
		}
		
		// If a rare-letter tile exists, x4 moves there, or is created if it had been dropped;
		// otherwise it is dropped.
		int oldx4idx = x4idx;
		
		if(avails.Count > 0) {
			x4idx = avails[avails.Count == 1 ? 0 : Random.Range(0, avails.Count)];
			
			if(x4inst == null) {
				x4inst = Instantiate(Pawns.x4) as GameObject;
				x4inst.layer = 8;
				x4inst.transform.GetChild(0).gameObject.layer = 8;
				
				x4inst.transform.localScale *= 0.525f;
				x4inst.transform.parent = tiles[x4idx].transform;
				x4inst.transform.localPosition = new Vector3(0f, 0f, -0.2f + tiles[x4idx].transform.position.x * 0.0025f);
			} else
				Invoke("Movex4", 0.5f);
		} else if(x4inst != null) {
			x4idx = -1;
			x4inst.transform.parent = null;
			
			x4inst.transform.rotation = Pawns.x4.transform.rotation;
			Invoke("Dropx4", 0.2f);
		}
		
		int oldx2idx = x2idx;
		
		// x2 must move to a different tile and avoid the x4 and buddy tiles.
		do
			x2idx = Random.Range(0, 13);
		while(x2idx == oldx2idx || x2idx == x4idx || x2idx == bbidx);

		for(int i = 0; i < tiles.Length; i++) {
			// Tiles involved with pawns turn in 0.5 s and the rest in 0.75–1.25 s; the new letter
			// is captured now for ChangeTextWhenUpsideDown.
			HOTween.To(tiles[i].transform, new[] {x2idx, oldx2idx, x4idx, oldx4idx, bbidx}.Has(i) ? 0.5f : Random.Range(0.75f, 1.25f), new TweenParms().Prop("rotation", new Vector3(0f, (tiles[i].flipped ? 180f : 360f), 0f), true).Ease(EaseType.EaseInOutElastic).OnUpdate(ChangeTextWhenUpsideDown, new object[] {i, puzzle[i]}));
			tiles[i].flipped = tiles[i].flipped ? false : tiles[i].flipped;
		}

		// x2 starts moving after 0.5 s, and its arrival resumes play.
		Invoke("MovePawn", 0.5f);

		SetCurrentChallenge();
	}

	/// <summary>
	/// Linear search for check in array.
	/// </summary>
	private bool CheckPawnIdxInArray(int[] array, int check) {
		for(int i = 0; i < array.Length; i++)
			if(array[i] == check)
				return true;

		return false;
	}

	/// <summary>
	/// Detaches the x2 pawn and tweens it to its new tile over 1.25 s; AttachToTile then re-parents
	/// it.
	/// </summary>
	private void MovePawn() {
		x2inst.transform.parent = null;

		Vector3 pos = tiles[x2idx].transform.position;
		pos.z -= 0.2f - tiles[x2idx].transform.position.x * 0.0025f;

		HOTween.To(x2inst.transform, 1.25f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInOutExpo).OnComplete(AttachToTile));
	}
	
	private void Movex4() {
		x4inst.transform.parent = null;
		
		Vector3 pos = tiles[x4idx].transform.position;
		pos.z -= 0.2f - tiles[x4idx].transform.position.x * 0.0025f;
		
		HOTween.To(x4inst.transform, 1.25f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInOutExpo).OnComplete(AttachToTilex4));
	}
	
	private void MoveBB() {
		bbinst.transform.parent = null;
		
		Vector3 pos = tiles[bbidx].transform.position;
		pos.z -= 0.2f - tiles[bbidx].transform.position.x * 0.0025f;
		
		HOTween.To(bbinst.transform, 1.25f, new TweenParms().Prop("position", pos).Ease(EaseType.EaseInOutExpo).OnComplete(AttachToTileBB));
	}
	
	/// <summary>
	/// Resets the rush counter for the new board and returns to PLAY, or to PAUS if the menu was
	/// opened between boards.
	/// </summary>
	private void AttachToTile() {
		in_a_rush = true;
		
		rush_time = 0f;
		StartCoroutine("CheckIfInARush");
		x2inst.transform.parent = tiles[x2idx].transform;
		activ = activ == IDX.PAWA ? IDX.PAUS : IDX.PLAY;
	}
	
	private void AttachToTilex4() {
		x4inst.transform.parent = tiles[x4idx].transform;
	}
	
	private void AttachToTileBB() {
		bbinst.transform.parent = tiles[bbidx].transform;
	}

	/// <summary>
	/// Ends the game. It records stats and the score reward and drops the pawns. The message tiles
	/// then turn to show the game-over text while the rest fall, those tiles drop too, and the
	/// final summary opens.
	/// </summary>
	private IEnumerator Win() {
		if(words != null && words.Count > 0)
			stats.words += words.Count;
		
		activ = IDX.OVER;
		
		int goal = goalpoints.Length - 1;
		
		while(goal >= 0 && goalpoints[goal] > score)
			--goal;

		if(goal >= 0)
			scorereward = goal + 1;

		HOTween.To(cam, 1f, "backgroundColor", Const.colr[9].ToColor());
		
		++stats.games;
		
		if(score > stats.highscore)
			stats.highscore = score;
		
		answer = string.Empty;
		
		WinMessage win = win_messages[0];
		
		Dropx2();
		
		if(x4idx >= 0)
			Dropx4();
		
		if(bbinst != null && !gotbonus)
			DropBB();
		
		// Tiles turn one after another, 0.05 s apart.
		for(int i = 0; i < tiles.Length; i++) {
			if(win.HasIndex(i)) {
				if(HOTween.IsTweening(tiles[i].transform))
				{
					HOTween.Kill(tiles[i].transform);
					tiles[i].transform.rotation = Quaternion.identity;
				}

				HOTween.To(tiles[i].transform, Random.Range(0.75f, 1.25f), new TweenParms().Prop("rotation", new Vector3(0f, 360f, 0f), true).Ease(EaseType.EaseInOutElastic).OnUpdate(ChangeTextWhenUpsideDown, new object[] {i, win.text[win.GetIndexOf(i)]}));
			} else {
				HOTween.To(tiles[i].transform, Random.Range(0.75f, 1.25f), new TweenParms().Prop("rotation", Quaternion.Euler(0f, 180f, 0f)).Ease(EaseType.EaseInOutElastic).OnComplete(DropAway, new object[] {i}));
			}

			yield return new WaitForSeconds(0.05f);
		}

		yield return new WaitForSeconds(1.5f);

		for(int i = 0; i < tiles.Length; i++) {
			if(win.HasIndex(i)) {
				// A random depth shift of up to 5 either way staggers the falling message tiles.
				tiles[i].transform.Translate(0f, 0f, Random.Range(-5f, 5f));
				Drop(tiles[i]);
			}
		}

		yield return new WaitForSeconds(0.5f);

		A3.ScreenDisplay("rushed_finished_popup_game_over", "rushed_give_up_button");
		A3.MatchStop("game_over", score, cleared + 1);
		++Challenges.games;
		Finished.Open(score, words, wordlist, bonus, gotbonus, true, cleared, false, longest, statsidx);
	}

	/// <summary>
	/// Converts a challenge path from file order to the shown board according to flipidx; for
	/// orientation 0 it returns the same array.
	/// </summary>
	private int[] FlipIndexes(int[] old) {
		switch(flipidx) {
		case 1 :
			return GetIndexesFromIndexes(old, new[] {3, 2, 1, 0, 8, 7, 6, 5, 4, 12, 11, 10, 9});
		case 2 :
			return GetIndexesFromIndexes(old, new[] {9, 10, 11, 12, 4, 5, 6, 7, 8, 0, 1, 2, 3});
		case 3 :
			return GetIndexesFromIndexes(old, new[] {12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1, 0});
		}

		return old;
	}

	/// <summary>
	/// HOTween update callback that passes the tween's time progress, plus the tile and letter
	/// stored in its parameters.
	/// </summary>
	private void ChangeTextWhenUpsideDown(TweenEvent ev) {
		ChangeTextWhenUpsideDown(ev.tween.elapsed / ev.tween.duration, (int) ((object[]) ev.parms)[0], (char) ((object[]) ev.parms)[1]);
	}
	
	/// <summary>
	/// Swaps the letter once more than half the tween's time has passed.
	/// </summary>
	private void ChangeTextWhenUpsideDown(float percent, int idx, char c) {
		if(percent > 0.5f && tiles[idx].letter != c)
			tiles[idx].letter = c;
	}

	private void DropAway(TweenEvent ev) {
		int idx = (int) ((object[]) ev.parms)[0];

		Drop(tiles[idx]);
	}

	private void Drop(Tile t) {
		Drop(t.game_object);
	}
	
	/// <summary>
	/// Drops the x2 pawn, moves it to z −75 with the prefab's rotation, adds a Kill component and
	/// clears the reference.
	/// </summary>
	private void Dropx2() {
		Drop(x2inst);
		Vector3 pos = x2inst.transform.position;
		x2inst.transform.rotation = Pawns.x2.transform.rotation;
		x2inst.transform.position = new Vector3(pos.x, pos.y, -75f);
		x2inst.AddComponent<Kill>();
		x2inst = null;
	}
	
	/// <summary>
	/// bbidx is cleared first so tiles stop taking the buddy colour.
	/// </summary>
	private void DropBB() {
		bbidx = -1;
		Drop(bbinst);
		Vector3 pos = bbinst.transform.position;
		bbinst.transform.rotation = Pawns.bb.transform.rotation;
		bbinst.transform.position = new Vector3(pos.x, pos.y, -75f);
		bbinst.AddComponent<Kill>();
		bbinst = null;
	}
	
	/// <summary>
	/// Runs 5 s after the bonus is won; once destroyed, Unity's null comparison treats bbinst as
	/// missing.
	/// </summary>
	private void KillBB() {
		Destroy(bbinst);
	}
	
	private void Dropx4() {
		Drop(x4inst);
		Vector3 pos = x4inst.transform.position;
		x4inst.transform.rotation = Pawns.x4.transform.rotation;
		x4inst.transform.position = new Vector3(pos.x, pos.y, -75f);
		x4inst.AddComponent<Kill>();
		x4inst = null;
	}

	/// <summary>
	/// Makes an object fall under physics. An object that already has a Rigidbody is left alone, so
	/// a second drop does nothing. The push is random: sideways ±1000, upward 1600–2400, with a
	/// spin of up to ±2500.
	/// </summary>
	private void Drop(GameObject g) {
		if(g.rigidbody != null) {
			return;
		}

		g.AddComponent<Rigidbody>();
		g.transform.parent = null;
		g.transform.Translate(Vector3.forward);

		g.rigidbody.isKinematic = false;
		g.rigidbody.AddForce(Random.Range(-10f, 10f) * 100f, -Random.Range(20f, 30f) * -80f, 0);
		g.rigidbody.AddTorque(new Vector3(0f, 0f, Random.Range(-25f, 25f) * 100f));
	}

	/// <summary>
	/// Called to move on from a popup. After game over, it opens the prize claim if challenges paid
	/// out, else loads Home. Between boards, it shows the prize first and zeroes challreward so the
	/// next call moves on; otherwise it adds 10 s and starts the next board. In any other state, it
	/// starts the first board.
	/// </summary>
	public void Continue() {
		if(activ == IDX.OVER) {
			if(challreward > 0) {
				A3.ScreenDisplay("claim_gems", "rushed_finished_popup_game_over_next_button");
				activ = IDX.GEMS;
				Prize.Open(true, challreward);
			} else {
				A3.ScreenDisplay("home", "rushed_finished_popup_game_over_next_button");
				
				Home.again = true;
				Application.LoadLevel("Home");
			}
		} else if(activ == IDX.WAVE) {
			if(challreward > 0) {
				A3.ScreenDisplay("claim_gems", "rushed_finished_popup_next_button");
				Prize.Open(false, challreward); challreward = 0;
			} else {
				A3.ScreenDisplay("rushed", "rushed_finished_popup_next_button");
				
				if(timetween != null && !timetween.isComplete) {
					timeto = Mathf.Min(timeto + 10f, START_TIME);
					timetween.Kill();
				} else
					timeto = Mathf.Min(time + 10f, START_TIME);
				
				timetween = HOTween.To(this, 0.5f, new TweenParms().Prop("time", timeto).Ease(EaseType.EaseInOutQuart));
				
				Invoke("Next", 0.15f);
			}
		} else {
			GameUI.Item.bonusbuddy.infinite = false;
			A3.ScreenDisplay("rushed", "intermediate_popup_rushed_play_button");
			A3.MatchStart(true, false, "main", "Rushed");
			Pawns.Load(8);
			Pawns.flakes = false;
			
			AnimateInTiles();
		}
	}
	
	/// <summary>
	/// Counts this board's words into stats and returns the score and the number of boards cleared.
	/// </summary>
	public Dictionary<string, object> OnExit() {
		if(words != null && words.Count > 0)
			stats.words += words.Count;
		
		Dictionary<string, object> dct = new Dictionary<string, object>();
		dct.Add("score", score);
		dct.Add("cleared", cleared);
		
		return dct;
	}
	
	/// <summary>
	/// Returns null when no game camera has been set up.
	/// </summary>
	public static Dictionary<string, object> OnExitStatic() {
		if(cam != null)
			return cam.GetComponent<Game>().OnExit();
		
		return null;
	}
	
	#region AdContinue
	/// <summary>
	/// Reactivates the object that Start deactivated and lets Continue proceed from the current
	/// state.
	/// </summary>
	public static void ContinueFromAd() {
		if(cam != null) {
			cam.gameObject.SetActive(true);
			cam.GetComponent<Game>().Continue();
		}
	}
	
	/// <summary>
	/// True while any popup that blocks board input is open.
	/// </summary>
	private bool OverlayExists() {
		return Shop.open || Intermediate.open || Prize.open || Finished.open || GameUI.Conf.buygems.open;
	}
	#endregion
	/// <summary>
	/// States: STRT before the first board, PLAY, WAVE between boards, OVER after the game, CONT
	/// for the continue offer, AUTO for its paid auto-spell and GEMS for the prize claim. PAUS,
	/// PAWA, PAST and PACO are the paused forms of PLAY, WAVE, STRT and CONT.
	/// </summary>
	private static class IDX {
		public const int STRT = 0;
		public const int PLAY = 1;
		public const int WAVE = 2;
		public const int OVER = 3;
		public const int CONT = 4;
		public const int AUTO = 5;
		public const int GEMS = 6;
		public const int PAUS = 7;
		public const int PAWA = 8;
		public const int PAST = 9;
		public const int PACO = 10;
	}
}
