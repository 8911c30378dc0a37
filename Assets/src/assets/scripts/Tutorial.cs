/*
 * Runs the scripted first-play lesson on its own camera: a fixed 13-letter board where the player
 * must swipe five set words in order, guided by a pointing hand, a sliding sidebar and a boost
 * overlay. Start builds the board and hides the object; ContinueFromInformation reactivates it and
 * calls StartTutorial, after which Update reads swipes and OnGUI draws each frame. The step index
 * activ drives everything: the word in sequence, the tile path in targets, which coroutine runs
 * and what OnGUI shows. Assigning message advances activ, and each activ assignment replaces the
 * static active_step. Several public fields are animated by HOTween through their names.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween.Core.Easing;
using Holoville.HOTween;
using System.Collections;

public class Tutorial : MonoBehaviour {
	[HideInInspector]
	public float time;
	
	private const float START_TIME = 40;
	
	/// <summary>
	/// Progress values from 0 to 1 that HOTween animates by field name, so renaming one breaks its
	/// tween: plast fades the last answer, psidebar slides the sidebar, and ppopu and pinst are
	/// tweened in Start and StartTutorial.
	/// </summary>
	[HideInInspector]
	public float plast = 0;
	[HideInInspector]
	public float ppopu = 0;
	[HideInInspector]
	public float pinst = 0;
	[HideInInspector]
	public float psidebar = 0;
	
	[HideInInspector]
	public List<Bonus> bonuses;
	
	/// <summary>
	/// Screen rectangles of the pointing hand and its fingertip, in GUI coordinates (y grows
	/// downward), tweened by name from StartTutorial and GoToLetter.
	/// </summary>
	[HideInInspector]
	public Rect rhand;
	[HideInInspector]
	public Rect rtip;
	
	private GameObject x2inst;
	private GameObject x4inst;
	private GameObject bbinst;
	
	private string puzzle, answer;
	
	/// <summary>
	/// Horizontal spacing between neighbouring tiles in world units, and half of it, used to shift
	/// the middle row by half a tile.
	/// </summary>
	private const float hex_width = 6.6f;
	private const float radius_w = 3.3f;
	
	private bool last_was_correct = false;
	
	private Tile[] tiles;
	/// <summary>
	/// Tile index of each letter in the current answer; seven slots fit the longest word, JANUARY,
	/// and Update never lets answer grow past the length of the step's path.
	/// </summary>
	private int[] clicks;
	
	private Popup popup;
	private Tweener handtween, sidebartween;
	private Material mhand;
	
	private Bonus bscore;
	private int _score;

	private static Camera cam;
	private static float w, h;
	
	private RobText lastanswer, instruction;
	private PoeText instructedword;

	private BorderBox sidebarback;
	
	public static bool loading = false, loaded = false;
	
	private int _activ;
	
	/// <summary>
	/// Step indices into sequence and targets, in the order the lesson plays them.
	/// </summary>
	private static class IDX {
		public const int RUSH = 0;
		public const int BANA = 1;
		public const int BONU = 2;
		public const int JANU = 3;
		public const int AJAR = 4;
		public const int HAWA = 5;
	}
	
	private string _message = string.Empty;
	
	private Vector3 originalpos;
	
	private string last = string.Empty;
	
	/// <summary>
	/// Word for each step; the BONU step has no word because it waits for the bonus button instead
	/// of a swipe.
	/// </summary>
	private string[] sequence = {"RUSH", "BANANA", string.Empty, "JANUARY", "AJAR", "HAWAII" };
	
	/// <summary>
	/// Tiles carrying the multiplier pawns; -1 until the AJAR step places them on tiles 5 and 0, so
	/// earlier steps never match.
	/// </summary>
	private int x2idx = -1, x4idx = -1;
	
	/// <summary>
	/// Tile path for each step, indexing the puzzle string JBIWYANIARUSH: {9,10,11,12} is R U S H,
	/// and the AJAR path revisits tile 5 so both A's come from the same tile.
	/// </summary>
	private int[][] targets = new int[][] {
		new int[] {9, 10, 11, 12},
		new int[] {1, 5, 6, 5, 6, 5},
		new int[] {0 /*S*/, 5, 6, 10, 5, 9, 4},
		new int[] { 0, 5, 6, 10, 5, 9, 4},
		new int[] {5 /*A*/, 0, 5, 9 /*R*/ },
		new int[] {12, 8, 3, 8, 7, 2},
	};
	
	RobText[] boostinstructions;
	
	private bool bsel;
	private bool bdow;
	
	private static Dictionary<string, int> ct;
	
	/// <summary>
	/// Every assignment also advances activ by one, so setting the next step's text is what moves
	/// the lesson forward; StartTutorial writes _message directly so no step is skipped.
	/// </summary>
	private string message { get { return _message; } set { _message = value; activ++; } }
	
	private static TutorialStep _active_step = null;
	
	/// <summary>
	/// Replacing a non-null step with another reports "completed" for the old one first; setting
	/// null, or setting the first step while none is active, sends nothing.
	/// </summary>
	public static TutorialStep active_step {
		get { return _active_step; }
		set {
			if(_active_step != null && value != null)
			{
				A3.TutorialStepEvent("completed");
			}
			
			_active_step = value;
		}
	}
	
	/// <summary>
	/// Indexes sequence with the new value, so it must stay within 0 to 5; each assignment also
	/// restarts the "tutorial_step" timer.
	/// </summary>
	public int activ { get { return _activ; } set { active_step = new TutorialStep( value + 1, sequence[value] ); Timer.Start("tutorial_step"); _activ = value;  } }
	
	/// <summary>
	/// Each assignment rebuilds bscore at the top-right score position, so w must be set before the
	/// first assignment in Start.
	/// </summary>
	private int score { get { return _score; } set { _score = value; bscore = new Bonus(value, w*0.825f, GameUI.scorey, GameUI.scoreheight); } }
	
	// Use this for initialization
	void Start () {
		w = Screen.width;
		h = Const.height;
		cam = GetComponent<Camera>();
		// 512 is the bit for layer 9 alone, the layer every tile and pawn of the lesson is moved
		// to.
		cam.cullingMask = 512;
		cam.backgroundColor = Const.colr[9];
		answer = string.Empty;
		
		HOTween.To(this, 1, new TweenParms().Prop("ppopu", 1).Ease(EaseType.EaseOutBack));
		
		bonuses = new List<Bonus>();
		
		time = 10;
		if(GameUI.Area.left == null)
			GameUI.Load();
		
		if(Device.iPad)
			cam.orthographicSize = 19;
		
		score = 0;
		
		instruction = new RobText(new Rect( 0, h*0.9f, w, h*0.1f ), "", 0.6f);
		
		puzzle = "JBIWYANIARUSH";
		
		clicks = new int[7];
		
		float ini_y = 22;
		float ini_x = w*0.5f, ini_xx = cam.ScreenToWorldPoint(new Vector3( ini_x, 0, 0 )).x -9.9f;

		tiles = new Tile[puzzle.Length];
		
		// Lays out three rows of 4, 5 and 4 tiles, each 5.65 lower. At i=4 the row start moves
		// left by 6.6*5-3.3=29.7, so tile 4 sits half a tile left of tile 0; at i=9 it moves left
		// by 29.7 again, which puts tile 9 straight under tile 0.
		for (int i = 0; i < puzzle.Length; i++) {
				
			if(i==4 || i==9) {
				ini_y -= 5.65f;
				ini_xx -= hex_width*(i-(i==4?-1:4))-radius_w;
			}

			tiles[i] = new Tile(new Vector2(ini_xx+hex_width*i, ini_y), puzzle[i]);
			tiles[i].game_object.layer = 9;
			tiles[i].child.layer = 9;
		}
		
		// All tiles start dimmed; only the RUSH row (tiles 9 to 12) gets the focus colours.
		foreach(Tile t in tiles) {
			t.renderer.material.color = Const.colr[12];
			
			t.child.renderer.material.color = Const.colr[11];
			
		}
		
		for(int i = 9; i<=12; i++) {
		
			tiles[i].renderer.material.color = Const.colr[0];
			tiles[i].child.renderer.material.color = Const.colr[1];
		}
		
		lastanswer = new RobText(new Rect(0, h*0.15f, w, h*0.1f), string.Empty, 0.8f);
		
		sidebarback = new BorderBox(new Rect(w*0.01f, h*0.275f, w*0.18f, h*0.55f));
		sidebarback.midp = sidebarback.area.center;
		
		boostinstructions = new RobText[4];
		
		string unf = "You can use boosts to help yourself during a game.\n" +
					"If time is about to run out, you can freeze it!\n" +
					"If you can't figure out how to use a tile, you can\n" +
					"skip the board!\n\n" +
					"Every board has a hidden bonus word. To know the first";
		
		// binx is the height of the text block, from the font's measured height scaled by
		// Fonts.ratio; the last line is split into three texts so "Bonus Buddy" can use style 8,
		// each placed after the previous one's width plus a space.
		float binx = Fonts.rob.CalcSize(new GUIContent(unf)).y*Fonts.ratio.y*0.5f;
		boostinstructions[0] = new RobText(new Rect( w*0.05f, h*0.3f, w*0.75f, binx ), unf, 0.5f, 0);

		string unf4 = "letter of this word tap the Bonus Buddy button now!";
		
		float bx4 = Fonts.rob.CalcSize(new GUIContent(unf4)).y*Fonts.ratio.y*0.5f;
		float bx3 = Fonts.rob.CalcSize(new GUIContent("letter of this word tap the")).x*Fonts.ratio.x*0.5f;
		float bx2 = Fonts.rob.CalcSize(new GUIContent("Bonus Buddy")).x*Fonts.ratio.x*0.5f;
		float bx1 = Fonts.rob.CalcSize(new GUIContent("button now!")).x*Fonts.ratio.x*0.5f;
		
		Rect ra = new Rect( w*0.05f, h*0.3f + binx, bx3, bx4 );

		boostinstructions[1] = new RobText(ra, "letter of this word tap the", 0.5f, 0);
		ra.x += ra.width + Fonts.space;
		ra.width = bx2;
		boostinstructions[2] = new RobText(ra, "Bonus Buddy", 0.5f, 8);
		ra.x += ra.width + Fonts.space;
		ra.width = bx1;
		boostinstructions[3] = new RobText(ra, "button now!", 0.5f, 0);
		
		// Hidden until ContinueFromInformation reactivates the camera object and calls
		// StartTutorial.
		gameObject.SetActive(false);
		
		originalpos = transform.position;
	
		GameUI.Item.bonusbuddy.infinite = true;
	
	}
	
	void Update() {
		// While the shop is open, input is ignored; the menu key or Escape opens it and skips the
		// rest of the frame.
		if(Shop.open)
			return;
		
		if(Const.CheckMenu() || Input.GetKeyDown(KeyCode.Escape)) {
			Shop.Open(0, 3);
			return;
		}
		
		// The bonus step takes no swipes: only a press on the bonus buddy button moves on. The
		// press places that pawn on tile 0 (the J), shows the clue with the word length 7, and the
		// message assignment moves activ to JANU, so this block runs once.
		if(activ == IDX.BONU) {
			if(Extensions.CheckButton(ref GameUI.Item.bonusbuddy.image.rect, ref bsel, ref bdow)) {
				bbinst = PlacePawn(Pawns.bb, 0);
				string bq = "the first month of the year (" + sequence[IDX.JANU].Length + ")";
				float questionw = Fonts.rob.CalcSize(new GUIContent(bq)).x * 0.6f * Fonts.ratio.x;
				// The clue is centred with room on its left for the "Bonus:" title, which is then
				// placed 1.05 title widths left of the clue.
				Rect r = new Rect((w - questionw + Fonts.tbonuswidth) * 0.5f, h * 0.9f, questionw, h * 0.1f);
				GameUI.Text.bonus = new RobText(r, bq, 0.6f, 6);
				r.x -= Fonts.tbonuswidth * 1.05f;
				r.width = Fonts.tbonuswidth;
				GameUI.Text.bonustitle = new PoeText(r, "Bonus:", 0.4f, 6);
				message = "Swipe to spell " + sequence[IDX.JANU];
				StartCoroutine("GoToSidebarJanuary");
				StartCoroutine("Highlight");
			}
			return;
		}
		
		RaycastHit hit = new RaycastHit();
		
		// While the button is held, a letter is added only when the pointer is over the next tile
		// of this step's path, so the player can spell nothing but the scripted word.
		if(Input.GetMouseButton(0)) {
			if(answer.Length < targets[activ].Length && tiles[targets[activ][answer.Length]].collider.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, 100f))
				AddLetter(targets[activ][answer.Length]);
		} else if(answer.Length > 0 && Input.GetMouseButtonUp(0)) {
			last = answer;
			last_was_correct = answer.Equals(sequence[activ]);
			plast = 1;
			HOTween.To(this, 1f, new TweenParms().Prop("plast", 0f).Ease(EaseType.EaseInOutExpo));
			
			if(!last_was_correct) {
				Clear();
				return;
			}
			
			// Rush's points at its first base of 5 (Game.TryToAddWord), times each ring passed over
			int points = 5 * (answer.Length < 4 ? 1 : answer.Length < 7 ? (answer.Length - 3) * 2 : (answer.Length - 5) * 4);
			// Worked values: RUSH scores 5*2=10, BANANA and HAWAII 5*6=30, JANUARY 5*(7-5)*4=40.
			// Each letter taken from the x2idx tile doubles and from the x4idx tile quadruples, so
			// AJAR over tiles 5,0,5,9 gives 10*2*4*2=160.
			for(int i = 0; i < answer.Length; i++)
				points *= clicks[i] == x2idx ? 2 : clicks[i] == x4idx ? 4 : 1;
			
			score += points;
			Vector3 pos = cam.WorldToScreenPoint(tiles[clicks[answer.Length - 1]].transform.position);
			bonuses.Add(new Bonus(points, pos.x, h - pos.y - h * 0.15f, h * 0.1f));
			
			// The path is marked used before Clear, so Clear fades these tiles to the background
			// colour instead of back to the focus colour.
			foreach(int i in targets[activ])
				tiles[i].used = true;
			
			Clear();
			
			// The last word ends the lesson before activ would step past the end of sequence; the
			// explicit "completed" is needed because setting active_step to null sends none.
			if(activ == IDX.HAWA) {
				A3.TutorialStepEvent("completed");
				active_step = null;
				Ready.Open();
				return;
			}
			
			// RemFocus dims the finished path, the message assignment advances activ, and AddFocus
			// lights the next path; the switch below therefore sees the new step, so finishing
			// RUSH lands on case BANA.
			RemFocus(targets[activ]);
			message = "Swipe to spell " + sequence[activ + 1];
			AddFocus(targets[activ]);
			
			switch(activ) {
			case IDX.BANA :
				ShiftInstructions();
				StartCoroutine("Highlight");
				break;
			case IDX.BONU :
				StopCoroutine("Highlight");
				StartCoroutine("GoToOverlayBonusBuddy");
				break;
			case IDX.AJAR :
				DropBB();
				// Places the multipliers on tiles 5 (A) and 0 (J) just before AJAR, whose path
				// uses both.
				x2inst = PlacePawn(Pawns.x2, x2idx = 5);
				x4inst = PlacePawn(Pawns.x4, x4idx = 0);
				StartCoroutine("GoToSidebarAjar");
				break;
			case IDX.HAWA :
				StartCoroutine("GoToSidebarHawaii");
				break;
			}
		}
	}
	
	
	#region steps
	
	/// <summary>
	/// Reverses ShiftInstructions for the overlay: the instruction moves back left, the sidebar
	/// slides out and the camera returns to its starting position, each over 2 seconds.
	/// </summary>
	private IEnumerator GoToOverlayBonusBuddy() {
		
		Rect target = instruction.scaled;
		
		target.x -= GameUI.Area.left.rect.width/Fonts.ratio.x*0.6f;
		
		HOTween.To(instruction, 2, new TweenParms().Prop("scaled", target).Ease(EaseType.EaseOutBack));
		
		sidebartween = HOTween.To(this, 2, new TweenParms().Prop("psidebar", 0.0f).Ease(EaseType.EaseOutBack));
		
		HOTween.To(transform, 2, new TweenParms().Prop("position", originalpos).Ease(EaseType.EaseOutBack));
		
		yield return new WaitForSeconds(1);
	}
	
	/// <summary>
	/// Stops any running sidebar tween, slides the panel out in 0.5 s, swaps its text once it is
	/// out of view and slides it back in over 1 s; the AJAR and HAWAII versions follow the same
	/// order with their own text.
	/// </summary>
	private IEnumerator GoToSidebarJanuary() {
		
		
		if(sidebartween != null && !sidebartween.isComplete)
			sidebartween.Kill();
		
		sidebartween = HOTween.To(this, 0.5f, new TweenParms().Prop("psidebar", 0.0f).Ease(EaseType.EaseOutBack));
		
		yield return new WaitForSeconds(0.5f);
		
		sidebarback.text.val = "Watch for the timer. If time runs out it's game over!  You can re-fill the timer by spelling the hidden bonus word.";
			
		sidebartween = HOTween.To(this, 1, new TweenParms().Prop("psidebar", 1).Ease(EaseType.EaseOutBack));
	}
	
	private IEnumerator GoToSidebarAjar() {
		
		if(sidebartween != null && !sidebartween.isComplete)
			sidebartween.Kill();
		
		sidebartween = HOTween.To(this, 0.5f, new TweenParms().Prop("psidebar", 0.0f).Ease(EaseType.EaseOutBack));
		
		yield return new WaitForSeconds(0.5f);
		
			
		sidebarback.text.val = "Earn massive points with multiplier rings! You can use a ring more than once, so spelling AJAR will give you 16x the points!";
			
		sidebartween = HOTween.To(this, 1, new TweenParms().Prop("psidebar", 1).Ease(EaseType.EaseOutBack));	
	}
	
	private IEnumerator GoToSidebarHawaii() {
		
		if(sidebartween != null && !sidebartween.isComplete)
			sidebartween.Kill();
		
		sidebartween = HOTween.To(this, 0.5f, new TweenParms().Prop("psidebar", 0.0f).Ease(EaseType.EaseOutBack));
		
		yield return new WaitForSeconds(0.5f);
				
		sidebarback.text.val = "Any letter you've used turns gray, once all tiles turn gray the board is cleared and a new one is created for you!";
			
		sidebartween = HOTween.To(this, 1, new TweenParms().Prop("psidebar", 1).Ease(EaseType.EaseOutBack));

	}
	#endregion
	
	/// <summary>
	/// Draws only during Repaint; the order below sets stacking, with the hand, the overlay and the
	/// shop drawn last so they cover the board UI.
	/// </summary>
	void OnGUI() {
		if(!Event.current.type.Equals(EventType.Repaint))
				return;
		
		if(Shop.open && Shop.fullyvisible) {
			Shop.Draw();
			return;
		}
		
		// psidebar 0 hides the panel, values between 0 and 1 draw it partway in, and 1 draws it in
		// place.
		if(psidebar > 0) {
			if(psidebar < 1)
				sidebarback.DrawOffset(psidebar);
			else
				sidebarback.Draw();
		}
		
		GameUI.Area.top.Draw();
		
		GameUI.DrawTimer(time);
		
		bscore.digits.Draw();
		
		if(answer.Length > 0)
			lastanswer.Draw("Spell " + sequence[activ] + ": " + answer);
		
		// In JANU the bonus clue replaces the instruction line; in BONU neither is drawn because
		// the overlay takes over.
		if(activ == IDX.JANU) {
			GameUI.Text.bonus.Draw();
			GameUI.Text.bonustitle.Draw();
		}
		else if(activ!=IDX.BONU)
			instruction.Draw(message);
		
		// Entries whose p has reached 0 are removed walking backwards so RemoveAt doesn't skip the
		// next one; the rest are drawn with alpha p and their digits moved by u scaled by p.
		if(bonuses.Count > 0) {
			for(int i = bonuses.Count - 1; i >= 0; i--) {
				Bonus b = bonuses[i];
				
				if(b.p == 0) {
					bonuses.RemoveAt(i);
				}
			}
			
			foreach(Bonus b in bonuses) {
				
				GUI.color = new Color( 1,1,1, b.p );
				foreach(PartialImage d in b.digits.digits) {
					d.rect.y = b.y+b.u*b.p;
					d.Draw();
				}
				
			}
			
			GUI.color = Color.white;
		}
		
		if(plast > 0) {
			
			Color color = Const.colr[last_was_correct ? 4 : 5];
			
			color.a = plast;
			
			GUI.color = color;
			
			lastanswer.DrawAlpha(last);
		}
		
		// The group clips the left area and its border to the top bar's height plus one pixel.
		GUI.BeginGroup(new Rect(0, 0, GameUI.Area.left.rect.width+1, GameUI.Area.top.rect.height+1));
		
		GameUI.Area.left.Draw();
			
		GameUI.Border.left.Draw();
			
		GUI.EndGroup();
		
		GameUI.Border.top.Draw();
		
		Const.DrawMenu();
		
		GUI.color = Color.white;
		
		GUI.DrawTexture(rtip, Images.Post.handtip);
		
		Graphics.DrawTexture(rhand, Images.Post.handnotip, mhand);
	
		Information.Draw();
		Ready.Draw();
		
		// The overlay dims the screen and shows the bonus buddy button with its live pressed
		// state, while the other two boosts are drawn in a fixed state.
		if(activ == IDX.BONU) {
			
			Extensions.DrawOverlay(0.1f, 0.75f);
			
			foreach(RobText rt in boostinstructions)
				rt.DrawLeft();
			foreach(Image i in GameUI.Area.boosts)
				i.Draw();
			GameUI.Text.boosts.Draw();
			GameUI.Item.bonusbuddy.Draw(false, bdow, true);
			GameUI.Item.chillout.Draw(true, false, true);
			GameUI.Item.boardskip.Draw(true, false, true);
		}
		
		
		Shop.Draw();
	}
	
	#region movement methods
	/// <summary>
	/// Centres the camera between tiles 5 and 6 and pushes the instruction right by the left panel
	/// width (divided by Fonts.ratio.x, scaled by 0.6) while the sidebar slides in, all over 2
	/// seconds.
	/// </summary>
	private void ShiftInstructions() {
		
		Vector3 pos = transform.position;
		
		pos.x = (tiles[5].transform.position.x + tiles[6].transform.position.x)*0.5f;
		
		Rect target = instruction.scaled;
		
		target.x += GameUI.Area.left.rect.width/Fonts.ratio.x*0.6f;
		
		HOTween.To(instruction, 2, new TweenParms().Prop("scaled", target).Ease(EaseType.EaseOutBack));
		
		sidebartween = HOTween.To(this, 2, new TweenParms().Prop("psidebar", 1.0f).Ease(EaseType.EaseOutBack));
		
		HOTween.To(transform, 2, new TweenParms().Prop("position", pos).Ease(EaseType.EaseOutBack));
	}
	#endregion
	
	/// <summary>
	/// Launches the pawn off the board, resets its rotation, moves it to z -75 and destroys it
	/// after 5 seconds.
	/// </summary>
	private void DropBB() {
		Drop(bbinst);
		Vector3 p = bbinst.transform.position;
		bbinst.transform.rotation = Pawns.bb.transform.rotation;
		bbinst.transform.position = new Vector3(p.x, p.y, -75);
		
		Invoke("KillBB", 5);
	}
	
	private void KillBB() {
		Destroy(bbinst);
	}
	
	// A pawn (ring or Bonus Buddy) on a tile, on the tutorial's layer
	private GameObject PlacePawn(GameObject pawn, int idx) {
		// Placed 0.2 in front of the tile at 0.525 scale and parented to it so it moves with the
		// tile; the pawn and its first child go to layer 9 so this camera renders them.
		GameObject g = Instantiate(pawn, tiles[idx].pos + new Vector3(0, 0, -0.2f), pawn.transform.rotation) as GameObject;
		g.transform.localScale *= 0.525f;
		g.transform.parent = tiles[idx].transform;
		g.layer = g.transform.GetChild(0).gameObject.layer = 9;
		return g;
	}
	
	/// <summary>
	/// Returns if a rigidbody is already attached, so a pawn is launched once. It is unparented to
	/// stop following the tile, then pushed sideways by up to ±1000, upward by 1600 to 2400 (the
	/// two minus signs cancel) and spun about z by up to ±2500.
	/// </summary>
	private void Drop(GameObject g) {
		if(g.rigidbody != null)
			return;
		
		g.AddComponent<Rigidbody>();
	
		g.transform.parent = null;
		
		g.transform.Translate(Vector3.forward);
		
		g.rigidbody.isKinematic = false;
		
		g.rigidbody.AddForce(UnityEngine.Random.Range(-10f, 10f)*100, -UnityEngine.Random.Range(20f, 30f)*-80, 0);
		
		g.rigidbody.AddTorque(new Vector3(0, 0, UnityEngine.Random.Range(-25f, 25f)*100));
	}
	
	/// <summary>
	/// Moves the hand to the next tile of the current path every 0.7 s and starts again at the
	/// first tile whenever activ changes; idx wraps at the word length, which equals the path
	/// length for every word step. Runs until StopCoroutine.
	/// </summary>
	private IEnumerator Highlight() {
		
		int idx = 0;
		int last = activ;
		
		while(true) {
			int current = activ;
			
			if(current != last) {
				idx = 0;
			}
			
			GoToLetter(targets[current][idx]);

			idx = (idx+1) % sequence[activ].Length;

			last = current;

			yield return new WaitForSeconds(0.7f);
		}
	}
	
	/// <summary>
	/// Screen y grows upward but GUI y grows downward, hence Screen.height - p.y; the hand sits one
	/// tip height below the tip. Any previous hand tween, including the endless sweep from
	/// StartTutorial, is killed so two tweens don't fight.
	/// </summary>
	private void GoToLetter(int idx) {
		
		Vector3 p = cam.WorldToScreenPoint(tiles[idx].transform.position);
		
		Rect tip = rtip;
		
		tip.x =p.x;
		tip.y = Screen.height-p.y;
		
		Rect hand = rhand;
		
		hand.x = p.x;
		hand.y = Screen.height-p.y+rtip.height;
		
		if(handtween != null)
			handtween.Kill();
		
		handtween = HOTween.To(this, 0.6f, new TweenParms().Prop("rhand", hand).Prop("rtip", tip).Ease(EaseType.EaseOutCirc));
	}
	
	public void StartTutorial() {
		
		foreach(Tile t in tiles)
			t.game_object.SetActive(true);
		
		// Goes through the setter so step 1 (RUSH) becomes active_step and its timer starts.
		activ = 0;
		
		_message = "Swipe to spell RUSH";
		
		pinst = 0;
		HOTween.To(this, 1, new TweenParms().Prop("pinst", 1).Ease(EaseType.EaseOutBack));
		
		mhand = new Material(Const.guitex);
		mhand.color = new Color32( 14, 67, 95, 255 );
		
		// The hand starts on tile 9; its rect is 30% of the screen height tall with a fixed width
		// ratio, the tip takes a top slice and the hand body the rest below.
		Rect start = new Rect( cam.WorldToScreenPoint(tiles[9].transform.position).x, Screen.height-cam.WorldToScreenPoint(tiles[9].transform.position).y , Screen.height*0.30f*0.6229839f, Screen.height*0.3f );
		rtip = start;
		rtip.width*= 0.2103559855929927f;
		rtip.height*= 0.10483871f;
		
		Rect endtip = rtip;
		endtip.x = cam.WorldToScreenPoint(tiles[12].transform.position).x;
		
		rhand = start;
		rhand.height -= rtip.height;
		rhand.y += rtip.height;
		
		Rect endhand = rhand;
		endhand.x = cam.WorldToScreenPoint(tiles[12].transform.position).x;
		
		// Sweeps tip and hand from tile 9 to tile 12 across the RUSH row every 2 seconds, looping
		// until AddFocus or GoToLetter kills it.
		handtween = HOTween.To(this, 2, new TweenParms().Prop("rhand", endhand).Prop("rtip", endtip).Loops(-1, LoopType.Restart).Ease(EaseType.Linear));     
	}
	
	/// <summary>
	/// Stops the hand tween and lights the given tiles; a tile already used in an earlier word gets
	/// colour 9, the same colour Start gives the camera background.
	/// </summary>
	private void AddFocus(params int[] list) {
		if(handtween != null)
			handtween.Kill();
		
		for(int i = 0; i < list.Length;i++) {
			tiles[list[i]].renderer.material.color = Const.colr[tiles[list[i]].used ? 9 : 0];
			
			tiles[list[i]].child.renderer.material.color = Const.colr[1];
		}
	}
	
	/// <summary>
	/// Keeps each tile's colour but drops its alpha to 0.2, and dims a multiplier pawn on any of
	/// these tiles.
	/// </summary>
	private void RemFocus(params int[] list) {
		for(int i = 0; i < list.Length;i++) {
			
			Color t = tiles[list[i]].renderer.material.color;
			t.a = 0.2f;
			
			tiles[list[i]].renderer.material.color = t;
			
			tiles[list[i]].child.renderer.material.color = Const.colr[11];
			
			if(list[i] == x2idx) {
				x2inst.renderer.material.color = new Color32( 195, 227, 118, 50 );
				x2inst.transform.GetChild(0).renderer.material.color = Const.colr[12];
			}
			else if(list[i] == x4idx) {
				x4inst.renderer.material.color = new Color32( 240, 57, 83, 50 );
				x4inst.transform.GetChild(0).renderer.material.color = Const.colr[12];
			}
			
		}
	}
	
	/// <summary>
	/// A shake still running on the tile is killed and its rotation reset, so repeated visits (as
	/// in BANANA) don't start from a tilted pose. The new tile gets a bright colour by kind (x4idx
	/// tile, x2idx tile, tile 0 during JANU, or plain) and the previous letter's tile a calmer
	/// colour of the same kind.
	/// </summary>
	private void AddLetter(int idx, bool is_hint = false) {
		if(HOTween.IsTweening(tiles[idx].transform)) {
			HOTween.Kill(tiles[idx].transform);
			
			tiles[idx].transform.localRotation = Quaternion.identity;
		}
		
		HOTween.Kill(tiles[idx].renderer.material);
		
		tiles[idx].sel_count++;
		
		clicks[answer.Length] = idx;
		
		answer = answer.Equals(string.Empty) ? new string(tiles[idx].letter, 1) : answer+ new string(tiles[idx].letter,1);
	
		tiles[idx].renderer.material.color = idx == x4idx ? Const.colr[17].ToColor() : idx == x2idx ? Const.colr[15].ToColor() : (idx == 0 && activ == IDX.JANU) ? Const.colr[8].ToColor() : Const.GTbright.color;
		tiles[idx].child.renderer.material.color = Const.colr[0];
	
		// Shakes for 1 s around a random yaw of ±30 degrees and a roll of 5 to 7.5 degrees either
		// way.
		HOTween.Shake(tiles[idx].transform, 1, "localRotation", Quaternion.Euler(0, CoinToss() ? -30:30, (CoinToss() ? -1 : 1) * UnityEngine.Random.Range(5,7.5f)), 10, 0.75f);
		
		if(answer.Length > 1) {
			int selidx = clicks[answer.Length-2];
			
			tiles[selidx].renderer.material.color = selidx == x4idx ? Const.colr[16].ToColor() : selidx == x2idx ? Const.colr[4].ToColor() : (selidx== 0 && activ == IDX.JANU) ? Const.colr[18].ToColor() : Const.GTbutton.color;
		}
	}
	
	private bool CoinToss() {
		return UnityEngine.Random.Range(0,2) == 0;
	}
	
	/// <summary>
	/// Fades each clicked tile over 0.4 s to the background colour if used, otherwise back to the
	/// focus colour, keeping its current alpha so dimmed tiles stay dim; answer is emptied last
	/// because clicks is read up to its length.
	/// </summary>
	private void Clear() {
		for(int i = 0; i < answer.Length; i++) {
			HOTween.Kill(tiles[clicks[i]].game_object);
			
			Color target = tiles[clicks[i]].used ? cam.backgroundColor : Const.colr[0].ToColor();
			target.a = tiles[clicks[i]].renderer.material.color.a;
			
			HOTween.To(tiles[clicks[i]].renderer.material, 0.4f, "color", target);
			
			target = Const.colr[1];
			target.a = tiles[clicks[i]].renderer.material.color.a;
            
			tiles[clicks[i]].child.renderer.material.color = target;
		}
		
		answer = string.Empty;
	}
	
	/// <summary>
	/// Does nothing until Start has stored the camera; otherwise loads the pawns, shows the lesson
	/// object and starts the lesson.
	/// </summary>
	public static void ContinueFromInformation() {
		if(cam != null) {
			Pawns.Load(9);
			cam.gameObject.SetActive(true);
			cam.GetComponent<Tutorial>().StartTutorial();
		}
	}
}
