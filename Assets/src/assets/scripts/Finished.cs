/*
 * Drives the end-of-board and game-over overlay for both the casual and rushed modes, as a single
 * persistent instance reached through static members. Open receives the round's results and
 * updates the saved records. It lays out the page it will show and chooses at most one shop
 * callout to advertise. It then starts tweens that grow each element in turn. Update reads
 * buttons, the word-list toggle and drag-scrolling, the gem collection and the callouts, while the
 * static Draw renders the current page from those tween values. From the first page, Next either
 * closes the overlay or runs Transition, which shrinks the elements and regrows them on the bonus
 * or final page.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class Finished : Overlay
{
	[HideInInspector]
	public float pmain, p7, p8, p9, p10, ptap, pcallout;
	static Finished instance;
	/// <summary>
	/// True from the end of Open until Close; Update ignores input while it is false, but Draw
	/// keeps running until the tweens reach zero.
	/// </summary>
	public static bool open = false;
	static PoeText title, tbonus, twords, tscore;
	static Digits score;
	static RobText dbonus, dwords, list;
	static TintedImage listback;
	static Button next;
	static Vector2 listmidp;
	/// <summary>
	/// Per-open flags: scrolling marks an active list drag, sel/dow hold the Next button's press
	/// state, and highscore, newmostcleared and newlongest decide whether NewRecord badges are
	/// drawn.
	/// </summary>
	static bool scrolling, sel, dow, gotbonus, highscore, newmostcleared, newlongest, fromgameover, haslongest;
	static string[] words, allwords;
	/// <summary>
	/// Horizontal list scrolling state: scroll is the current offset from the centred position,
	/// bounded by scrollmin/scrollmax, delta is the last per-frame movement reused for inertia, and
	/// checkwidth is the visible width in list units.
	/// </summary>
	static float listwidth, scroll, delta, last, scrollmax, scrollmin, checkwidth;
	/// <summary>
	/// Unscrolled, centred rectangle of the word list; scrolling shifts a copy of it and never
	/// moves this one.
	/// </summary>
	static Rect t;
	/// <summary>
	/// Cached label and value widths for the two stat rows; indices 0 and 2 hold fixed label widths
	/// computed once, 1 and 3 are recomputed on every open.
	/// </summary>
	static float[] widths, widths2;
	/// <summary>
	/// Current page, one of the IDX constants; Update and Draw both branch on it.
	/// </summary>
	static int idx, cleared;
	static string triggermode;
	static Image padlock;
	static PoeText tcleared, tfound;
	static RobText dcleared, dfound;
	static DoubleImage[] gems;
	static NewRecord rcleared, rfound, rscore;
	static ImageAlpha8 check;
	static X2 x2;
	static Callout callout;
	static Button tap;
	/// <summary>
	/// cashed turns true once the score reward has been collected, or at once when there is none;
	/// it gates the Next button and the stats on the final page.
	/// </summary>
	static bool cashed, tapsel, tapdow, doubleronsale;
	/// <summary>
	/// Layout holder for the casual game-over table: a longest-word row, a header row, four board
	/// rows and a total row, each with a shared midpoint used as its pinch pivot.
	/// </summary>
	public class Fica
	{
		public PoeText tlongest, tscore, tbonus, tboard1, tboard2, tboard3, tboard4, ttotal;
		public PoeText bonus1, bonus2, bonus3, bonus4;
		public Digits score1, score2, score3, score4, scoretotal;
		public RobText longest;
		public NewRecord newlongest, newtotal;
		public Vector2 longestmidp, row0midp, row1midp, row2midp, row3midp, row4midp, row5midp;
	}
	public static Toggle toggle;
	static Fica f;

	public static bool full;
	/// <summary>
	/// Reads as true only when the overlay's main fade has fully finished opening.
	/// </summary>
	public static bool fullyvisible { get { return instance.p == 1f; } }
	static bool iscasual, gotobonus;
	static RisingSun sun;
	static Image bonustitle;
	static Vector2 bonustitlemidp;
	static PoeText description;
	static bool advertisedoubler, advertisecolors, advertisenoboosts, advertisenoboostssale;
	static Rect calloutrect;
	static bool hascalloutrect;

	/// <summary>
	/// Page indices: MAIN shows score and word list, FINAL shows gem collection and run stats,
	/// BONUS announces the bonus round, FICA is the casual game-over table.
	/// </summary>
	static class IDX
	{
		public const int MAIN = 0, FINAL = 1, BONUS = 2, FICA = 3;
	}

	void Start()
	{
		instance = this;
		// The instance persists across scene loads, so the static references it holds stay usable
		// between rounds.
		DontDestroyOnLoad(gameObject);

		var th = Const.height;
		var tw = Screen.width;
		var h = th * 0.15f;
		title = new PoeText(new Rect(0,0,tw,h), string.Empty, 0.7f);
		var m = tw * 0.025f;
		var bh = th * 0.11f;
		next = new Button(new Rect(tw - m - bh*3f, th - bh - m, bh*3f, bh), string.Empty, 0.4f, true);
		// The overlay stays hidden until Open reactivates it; Open depends on instance having been
		// assigned here first.
		gameObject.SetActive(false);
	}

	void Update()
	{
		// While the shop or the go-gold popup is on top, this overlay takes no input.
		if(!open || Shop.open || GoGold.open) return;

		var touching = false;
		if(iscasual && Const.CheckMenu()) {
			A3.ScreenDisplay("shop",triggermode+"_finished_popup_menu_button");
			Shop.Open(Shop.IDX.MENU,5);
			return;
		} else if(!iscasual && Const.counter.Check()) {
			A3.ScreenDisplay("shop_gems",triggermode+"_finished_popup_menu_button");
			Shop.Open(Shop.IDX.GEMS,Shop.FROM.FINISHED);
		}

		// The else-if chain gives the doubler callout priority, then colours, then the two
		// no-boosts variants, since Open can set more than one advertise flag.
		if(idx==IDX.FINAL) {
			if(advertisecolors || advertisedoubler || advertisenoboosts || advertisenoboostssale) {
				if(advertisedoubler) {
					// The doubler callout only responds after the reward has been collected, so a
					// tap on it cannot come before the gem collection.
					if(!Account.hasdoubler && Game.scorereward>0 && cashed && callout.Check()) {
						Shop.iscallout = true;
						Shop.isfrom = Shop.FROM.FINISHED;
						// The sale item index is used when the doubler deal is active, otherwise
						// the regular doubler item.
						int idx = doubleronsale ? 5 : 0;
						var name = Shop.Items.names[idx];
						var triggerName = "doubler_callout";
						A3.TryPurchase(idx, triggerName);
						return;
					}
				} else if(advertisecolors) {
					if(callout.Check()) {
						A3.ScreenDisplay("shop_colors",triggermode+"_finished_popup_color_callout");
						Shop.Open(Shop.IDX.COLO,Shop.FROM.FINISHED);
						Shop.iscallout = true;
						return;
					}
				} else if(advertisenoboosts) {
					if(callout.Check()) {
						var c = callout as NoBoostsCallout;
						Shop.isfrom = Shop.FROM.FINISHED;
						Shop.iscallout = true;
						var idx = -1;
						var triggerName = (string)null;
						// Maps the boost shown in the callout to its shop item; a title outside
						// these three leaves idx at -1 and the method returns without a purchase.
						switch(c.b.title) {
						case "Bonus Buddy": idx = 27; triggerName = "rushed_finished_popup_no_buddies_callout"; break;
						case "Chill Out": idx = 28; triggerName = "rushed_finished_popup_no_chills_callout"; break;
						case "Skip Board": idx = 29; triggerName = "rushed_finished_popup_no_skips_callout"; break;
						}
						if(idx<0) return;
						A3.TryPurchase(idx, triggerName);
						return;
					}
				} else if(advertisenoboostssale) {
					if(callout.Check()) {
						var c = callout as NoBoostsSaleCallout;
						Shop.isfrom = Shop.FROM.FINISHED;
						Shop.iscallout = true;
						var idx = -1;
						var triggerName = (string)null;
						switch(c.b.title) {
						case "Bonus Buddy": idx = 11; triggerName = "rushed_finished_popup_buddies_sale_callout"; break;
						case "Chill Out": idx = 12; triggerName = "rushed_finished_popup_chills_sale_callout"; break;
						case "Skip Board": idx = 10; triggerName = "rushed_finished_popup_skips_sale_callout"; break;
						}
						if(idx<0) return;
						A3.TryPurchase(idx, triggerName);
						return;
					}
				}
			}

			// The collect button is live only until it is used once and only when there is a
			// reward to collect.
			if(!cashed && Game.scorereward>0 && Extensions.CheckButton(ref tap.area,ref tapsel,ref tapdow)) {
				cashed = true;
				CloseOther("ptap");
				var reward = Game.scorereward;
				// With the doubler the reward is paid twice over, e.g. a scorereward of 3 credits
				// 6 gems.
				if(Account.hasdoubler) reward*=2;
				A3.FlowInGems("score_reward","match_stop",reward,System.Guid.NewGuid().ToString());
				Account.gems += reward;
				CloseOther("p10");
				// Resetting these tweens to zero and reopening them 0.1 s apart makes the stat
				// rows, which Draw pinches with p4 to p9 once cashed, grow in one after another
				// where the collect button was.
				p4 = p5 = p6 = p7 = p8 = p9 = 0;
				OpenOther("p4");
				OpenOther("p5",0.1f);
				OpenOther("p6",0.2f);
				OpenOther("p7",0.3f);
				OpenOther("p8",0.4f);
				OpenOther("p9",0.5f);
				// && binds tighter than ||, and idx is already FINAL here, so the callout grows in
				// after collecting whenever any advert is active.
				if(advertisedoubler || idx==IDX.FINAL && (advertisecolors || advertisenoboosts || advertisenoboostssale)) OpenOther("pcallout",0.4f);
			}
		}
		// On the final page Next stays inert until the gems are collected, matching the gating in
		// Draw.
		if(idx!=IDX.FINAL || cashed) {
			if(Extensions.CheckButton(ref next.area,ref sel, ref dow)) {
				// From the first page after a game over or before a bonus round, Next moves on to
				// another page of this overlay instead of closing it; restarting Transition keeps
				// a second tap from running two copies.
				if((fromgameover || gotobonus) && idx==IDX.MAIN) {
					if(gotobonus) A3.ScreenDisplay(triggermode+"_finished_popup_bonus_round", triggermode+"_finished_popup_next_button");
					else A3.ScreenDisplay(triggermode+"_finished_popup", triggermode+"_finished_popup_next_button");
					StopCoroutine("Transition");
					StartCoroutine("Transition");
				} else {
					Close();
					// idx still holds the page that was showing, because Close only starts the
					// closing tweens.
					if(idx==IDX.BONUS) {
						A3.ScreenDisplay(triggermode+"_bonus_round", triggermode+"_finished_popup_bonus_round_next_button");
						sun.Close();
					} else if(iscasual) {
						A3.ScreenDisplay("casual","casual_finished_popup_next_button");
						Casual.ContinueFromAd();
					} else {
						Game.ContinueFromAd();
					}
				}
			}
		}

		var th = Const.height;
		if(idx==IDX.MAIN && toggle.Check()) {
			// Before the switch, leftselected means the found list is showing, so this press asks
			// for the full list; in rushed mode without full access or no-ads it opens the go-gold
			// popup instead and leaves the toggle unchanged.
			if(!iscasual && toggle.leftselected && !full && !Account.noads) {
				var triggerName = triggermode+"_finished_popup_see_full_world_list";
				A3.ScreenDisplay("go_gold_popup",triggerName);
				Const.counter.Appear();
				GoGold.Open(GoGold.FROM.GAMEOVER,triggerName);
				return;
			}
			var ty = th * (Device.iPad ? 0.42f : 0.45f);
			toggle.Switch();
			// After the switch, the left side means the found-words list, which is rebuilt centred
			// with the scroll offset reset.
			if(toggle.leftselected) {
				var liststr = words==null?string.Empty:string.Join(" · ", words);
				listwidth = Fonts.rob.CalcSize(new GUIContent(liststr)).x;
				t = new Rect((Screen.width - listwidth) * 0.5f, ty, listwidth, listback.rect.height);
				list.scaled = Fonts.Adjust(ref t, Fonts.MULTI.LIST);
				list.val = liststr;
				scroll = delta = 0f;
			} else {
				SwitchToFullWordList();
			}
		}

		var tp = Input.mousePosition;
		tp.y = Screen.height-tp.y;
		// touching is never set to true in this method, so only a mouse or touch press starts a
		// drag here.
		if(touching || Input.GetMouseButtonDown(0)) {
			// Dragging is enabled only when the list is wider than the visible area and the press
			// lands on the list background.
			scrolling = t.width>checkwidth && (touching || listback.rect.Contains(tp));
			if(scrolling) {
				// The list is centred, so it may move by half of its overflow either way; the 2%
				// of screen width adds a small margin at each end.
				scrollmax = (listwidth - Screen.width/Fonts.ratio.x/Fonts.MULTI.LIST + Screen.width*0.02f) * 0.5f;
				scrollmin = -scrollmax;
				delta = 0;
				last = touching ? 0f : tp.x;
			}
		} else if(scrolling) {
			if(Input.GetMouseButton(0)) {
				// Drag movement is amplified four times before it is added to the offset, and the
				// result is clamped to the overflow bounds.
				delta = (tp.x-last) * 4;
				last = tp.x;
				scroll = Mathf.Clamp(scroll + delta, scrollmin, scrollmax);
				// Only a shifted copy of t is passed to Fonts.Adjust, so t keeps the centred
				// position that the next drag offsets from.
				var tl = t;
				tl.x += scroll;
				list.scaled = Fonts.Adjust(ref tl, Fonts.MULTI.LIST);
			} else {
				// After release the last delta decays by 0.9 each frame as inertia, e.g. 10, 9,
				// 8.1 and so on, and is zeroed once it reaches 0.02 or less.
				if(Mathf.Abs(delta)>0.02f) {
					delta *= 0.9f;
					scroll = Mathf.Clamp(scroll + delta, scrollmin, scrollmax);
					var tl = t;
					tl.x += scroll;
					list.scaled = Fonts.Adjust(ref tl, Fonts.MULTI.LIST);
					if(Mathf.Abs(delta)<=0.02f) delta = 0;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the word list from every word instead of the found ones, centred at the same height
	/// as in Open, with the scroll reset; it relies on listback and list already existing from a
	/// previous Open.
	/// </summary>
	public static void SwitchToFullWordList()
	{
		var th = Const.height;
		var ty = Device.iPad ? th * 0.42f : th * 0.45f;
		var liststr = allwords==null?string.Empty:string.Join(" · ", allwords);
		listwidth = Fonts.rob.CalcSize(new GUIContent(liststr)).x;
		t = new Rect((Screen.width - listwidth) * 0.5f, ty, listwidth, listback.rect.height);
		list.scaled = Fonts.Adjust(ref t, Fonts.MULTI.LIST);
		list.val = liststr;
		scroll = delta = 0f;
	}

	/// <summary>
	/// Renders the overlay with IMGUI; it returns at once while the main fade is zero, and each
	/// element is pinched by the tween value assigned to it so groups grow in or shrink out in
	/// sequence.
	/// </summary>
	public static void Draw()
	{
		if(instance.p==0) return;

		Extensions.DrawBackWithDivider(instance.p);
		listback.DrawAlpha(instance.pmain);

		PinchAndDraw(instance.p1, title.midp, title.Draw);
		// The casual game-over table draws its own total row, so the shared score header is
		// skipped there.
		if(idx!=IDX.FICA) {
			PinchAndDraw(instance.p2, tscore.midp, tscore.Draw);
			PinchAndDraw(instance.p3, score.midp, score.Draw);
			if(highscore) PinchAndDraw(instance.p3, rscore.midp, rscore.Draw);
		}

		switch(idx)
		{
		case IDX.MAIN:
			PinchAndDraw(instance.p4, listmidp, list.Draw);
			PinchAndDraw(instance.p5, toggle.midp, toggle.Draw);
			PinchAndDraw(instance.p6, tbonus.midp, tbonus.DrawLeft);
			PinchAndDraw(instance.p7, dbonus.midp, dbonus.DrawRight);
			// The padlock covers the toggle while the full word list is locked in rushed mode.
			if(!iscasual && !full) PinchAndDraw(instance.p6, toggle.midp, padlock.Draw);
			if(iscasual) Const.DrawMenu();
			if(gotbonus) PinchAndDraw(instance.p8, dbonus.midp, check.Draw);
			if(!iscasual) {
				PinchAndDraw(instance.p7, twords.midp, twords.DrawLeft);
				PinchAndDraw(instance.p8, dwords.midp, dwords.DrawRight);
			}
			if(!iscasual && fromgameover) Const.counter.Draw(true,true);
			break;
		case IDX.FINAL:
			// The run stats replace the gems only after collection; before that, p4 to p8 pinch
			// the gems instead.
			if(cashed) {
				PinchAndDraw(instance.p4, tcleared.midp, tcleared.DrawLeft);
				PinchAndDraw(instance.p5, dcleared.midp, dcleared.DrawRight);
				if(newmostcleared) PinchAndDraw(instance.p5, rcleared.midp, rcleared.Draw);
				if(haslongest) {
					PinchAndDraw(instance.p6, tfound.midp, tfound.DrawLeft);
					PinchAndDraw(instance.p7, dfound.midp, dfound.DrawRight);
				}
				if(newlongest) PinchAndDraw(instance.p7, rfound.midp, rfound.Draw);
			}
			if(!cashed) {
				if(instance.ptap>0) PinchAndDraw(instance.ptap, tap.midp, tap.Draw, tapdow);
			} else {
				if(instance.ptap>0) tap.DrawOffset(instance.ptap);
			}
			// Once collected, the first scorereward gems of the five are drawn filled with no
			// pinch, e.g. a reward of 3 fills gems 0 to 2.
			if(open && cashed && Game.scorereward>0) {
				for(var i=0; i<5; i++)
					gems[i].Draw(Game.scorereward>i);
			}
			else {
				var p = new float[]{instance.p4,instance.p5,instance.p6,instance.p7,instance.p8};
				for(var i=0; i<5; i++) {
					// While the collect button is held, the gems are also scaled around the
					// button's midpoint so they press in together with it.
					if(tapdow) UnityEngine.GUIUtility.ScaleAroundPivot(Const.pinch,tap.midp);
					PinchAndDraw(p[i],gems[i].midp,gems[i].Draw, Game.scorereward>i);
				}
			}
			// Resets any scaling left by the pinched draws so later elements start from an
			// unscaled matrix.
			GUI.matrix = Matrix4x4.identity;
			// The x2 badge marks an owned doubler only until collection and is hidden while the
			// doubler is being advertised.
			if(Account.hasdoubler && !advertisedoubler && !cashed) {
				PinchAndDraw(instance.p10, x2.midp, x2.Draw);
			}
			if(advertisecolors || advertisedoubler || advertisenoboosts || advertisenoboostssale) {
				PinchAndDraw(instance.pcallout, callout.midp, callout.Draw);
				if(callout.dow) GUI.matrix = Matrix4x4.identity;
			}
			Const.counter.Draw(true,true);
			break;
		case IDX.BONUS:
			sun.Draw();
			// The bonus page draws its own background over the sun, faded with the main overlay
			// progress.
			GUI.color = new Color(1f,1f,1f,instance.p);
			Const.back1.Draw();
			Const.overlaydiv.Draw();
			GUI.color = Const.colr[0];
			Const.DrawMenu();
			PinchAndDraw(instance.p1, title.midp, title.Draw);
			PinchAndDraw(instance.p4, bonustitlemidp, bonustitle.Draw);
			PinchAndDraw(instance.p5, description.midp, description.Draw);
			break;
		case IDX.FICA:
			Const.DrawMenu();

			PinchAndDraw(instance.p2, f.longestmidp, f.tlongest.Draw);
			PinchAndDraw(instance.p2, f.longestmidp, f.longest.Draw);

			PinchAndDraw(instance.p3, f.row0midp, f.tscore.Draw);
			PinchAndDraw(instance.p3, f.row0midp, f.tbonus.Draw);

			PinchAndDraw(instance.p4, f.row1midp, f.tboard1.DrawRight);
			PinchAndDraw(instance.p4, f.row1midp, f.score1.Draw);
			PinchAndDraw(instance.p4, f.row1midp, f.bonus1.Draw);

			PinchAndDraw(instance.p5, f.row2midp, f.tboard2.DrawRight);
			PinchAndDraw(instance.p5, f.row2midp, f.score2.Draw);
			PinchAndDraw(instance.p5, f.row2midp, f.bonus2.Draw);

			PinchAndDraw(instance.p6, f.row3midp, f.tboard3.DrawRight);
			PinchAndDraw(instance.p6, f.row3midp, f.score3.Draw);
			PinchAndDraw(instance.p6, f.row3midp, f.bonus3.Draw);

			PinchAndDraw(instance.p7, f.row4midp, f.tboard4.DrawRight);
			PinchAndDraw(instance.p7, f.row4midp, f.score4.Draw);
			PinchAndDraw(instance.p7, f.row4midp, f.bonus4.Draw);

			PinchAndDraw(instance.p8, f.row5midp, f.ttotal.Draw);
			PinchAndDraw(instance.p8, f.row5midp, f.scoretotal.Draw);
			if(newlongest) PinchAndDraw(instance.p2, f.newlongest.midp, f.newlongest.Draw);
			if(highscore) PinchAndDraw(instance.p8, f.newtotal.midp, f.newtotal.Draw);
			break;
		}
		
		// The Next button appears under the same condition that lets Update accept it.
		if(idx!=IDX.FINAL || cashed) PinchAndDraw(instance.p9, next.midp, next.Draw, dow);
		
		GoGold.Draw();
	}
	
	/// <summary>
	/// Prepares and opens the overlay for one result. statsidx must be at least three characters
	/// long; in casual mode _allwords must not be null and casualsize must not exceed its length.
	/// For the casual game-over table, boardscores, allbonuswords and gotbonuses each need four
	/// entries.
	/// </summary>
	public static void Open(int _score, List<string> _words, string[] _allwords, string bonus, bool _gotbonus,
		bool _fromgameover, int boardscleared, bool skipped, string longest, string statsidx, bool _bonusboard = false,
		int[] boardscores = null, string[] allbonuswords = null, bool[] gotbonuses = null, int casualsize = 0)
	{
		instance.gameObject.SetActive(true);
		instance.pcallout = 0;

		var th = Const.height;
		var tw = Screen.width;
		var tx = 0f;
		
		// The gem row is laid out once: five gems centred horizontally at mid-height, each
		// 1.1419355 times as wide as it is tall.
		if(gems==null) {
			gems = new DoubleImage[5];
			var gemh = Device.iPad ? th*0.09f : th*0.125f;
			var gemw = gemh*1.1419355f;
			tx = (tw - gemw*5f)*0.5f;
			var gy = th*0.5f;
			for(var i=0; i<5; i++) {
				gems[i] = new DoubleImage(new Rect(tx + gemw * i, gy, gemw, gemh), Challenge.unfilled, Challenge.filled);
			}
		}
		
		// The collect button wraps the gem row with padding of 0.4 gem widths, and its caption
		// sits in a strip 1.5 paddings tall along the button's bottom edge.
		if(tap==null) {
			var bpad = gems[0].rect.width * 0.4f;
			var r = new Rect(gems[0].rect.x - bpad, gems[0].rect.y - bpad * 0.5f,
							 gems[4].rect.x + gems[4].rect.width - gems[0].rect.x + bpad * 2, gems[0].rect.height + bpad * 2);
			tap = new Button(r, "CLICK TO COLLECT", 0.4f, false);
			tap.SetMaterial(Challenge.greenmat);
			r.y += r.height - bpad * 1.5f;
			r.height = bpad * 1.5f;
			tap.title.scaled = Fonts.Adjust(ref r, 0.4f);
			tap.title.midp = r.center;
		}

		// The callout fills most of the space right of the last gem, vertically centred on the
		// collect button; e.g. 200 px of free width gives a callout 160 px wide and 80 px tall,
		// starting 170 px from the right edge.
		if(!hascalloutrect) {
			var calloutw = tw - gems[4].rect.x - gems[4].rect.width;
			tx = tw - calloutw * 0.85f;
			calloutw *= 0.8f;
			var callouth = calloutw * 0.5f;
			calloutrect = new Rect(tx, tap.area.y + (tap.area.height - callouth) * 0.5f, calloutw, callouth);
			hascalloutrect = true;
		}

		// Random.Range with integer bounds excludes the upper bound, so the doubler is advertised
		// in half the eligible opens.
		advertisedoubler = !Account.hasdoubler && Game.scorereward>0 && Random.Range(0,2)==0;
		// Colours are advertised only when the player has at least 15 gems and at least one of the
		// first 15 colours is still locked.
		advertisecolors = !advertisedoubler && Account.gems>=15;
		if(advertisecolors) {
			advertisecolors = false;
			for(var i=0; i<15; i++)
				if(Shop.Colors.colors[i].locked) { advertisecolors = true; break; }
		}
		advertisenoboosts = false;
		// && binds tighter than ||, so the no-boosts advert is also considered with a 1 in 5
		// chance when another advert was already chosen; it requires at least one boost count to
		// be zero.
		if(!advertisedoubler && !advertisecolors || Random.Range(0,5)==0) advertisenoboosts = Account.buddies==0 || Account.chills==0 || Account.skips==0;
		advertisenoboostssale = false;
		if(advertisenoboosts) {
			// Any sale callout from an earlier open is dropped first, so it is only kept when the
			// current deal still matches an empty boost, checked in the order buddies, chills,
			// skips.
			if(callout is NoBoostsSaleCallout) callout = null;
			if(Account.buddies==0 && Shop.Offers.deals[1].dealidx==11) callout = new NoBoostsSaleCallout(calloutrect,Boost.budd);
			else if(Account.chills==0 && Shop.Offers.deals[1].dealidx==12) callout = new NoBoostsSaleCallout(calloutrect,Boost.chil);
			else if(Account.skips==0 && Shop.Offers.deals[1].dealidx==10) callout = new NoBoostsSaleCallout(calloutrect,Boost.skip);
			if(callout is NoBoostsSaleCallout) { advertisenoboostssale = true; advertisenoboosts = false; }
		}
		
		iscasual = statsidx.Substring(0,3)=="CAS";
		if(!iscasual && _fromgameover) Const.counter.Appear();

		doubleronsale = Shop.Offers.deals[0].dealidx==5;
		gotobonus = _bonusboard;

		full = cashed = false;
		instance.pcallout = 0f;
		// In rushed mode with nothing to collect, the Next button on the final page is usable
		// straight away.
		if(!iscasual && Game.scorereward==0) cashed = true;
		triggermode = iscasual ? "casual" : "rushed";
		// A casual game over goes straight to the results table; every other case starts on the
		// score and word list page.
		idx = _fromgameover && iscasual ? IDX.FICA : IDX.MAIN;
		newlongest = highscore = newmostcleared = false;

		fromgameover = _fromgameover;
		words = _words==null ? new string[0] : _words.ToArray();
		// Casual mode keeps only the casualsize longest words, longest first; e.g. "a", "abc",
		// "ab" with casualsize 2 gives "abc", "ab". The sort is not stable, so the order among
		// words of equal length is not fixed.
		if(iscasual) {
			var keyValuePairs = new List<KeyValuePair<string,int>>();
			foreach(var word in _allwords)
				keyValuePairs.Add(new KeyValuePair<string, int>(word, word.Length));
			keyValuePairs.Sort(delegate(KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair) {
				return firstPair.Value.CompareTo(nextPair.Value);
			});
			int i = 0;
			allwords = new string[casualsize];
			for(var j=keyValuePairs.Count-1; j>=keyValuePairs.Count-casualsize; j--)
				allwords[i++] = keyValuePairs[j].Key;
		} else {
			allwords = _allwords;
		}

		gotbonus = _gotbonus;
		cleared = boardscleared;

		var stats = Account.stats[statsidx];
		// The longest word is compared by length only, so a word of equal length never replaces
		// the stored one.
		if(longest.Length > stats.longest.Length) {
			newlongest = true;
			stats.longest = longest;
		}
		if(cleared > Account.mostcleared) {
			Account.mostcleared = cleared;
			newmostcleared = true;
		}
		// A high score is flagged when the stored best equals this score.
		if(stats.highscore == _score) highscore = true;

		var tpfyo = Fonts.poeheight * 0.5f;
		if(highscore) {
			var scoreh = th * 0.15f;
			var scorediw = Digits.GetDigitWidth(_score, scoreh);
			// The record badge sits just to the right of the centred score digits.
			var r = new Rect(0, th*0.18f + tpfyo, scoreh, scoreh);
			r.x = tw*0.5f + scorediw * 0.5f + Fonts.poeheight * 0.4f;
			rscore = new NewRecord(r);
		}

		var ty = Device.iPad ? th * 0.42f : th * 0.45f;
		listback = new TintedImage(new Rect(0f,ty,tw,Fonts.robheight * Fonts.MULTI.LIST*1.5f),Const.pixl,9,true);

		// The casual table has three columns: board labels, score digits sized to fit 88888, and
		// bonus words as wide as the widest of its header and the four words.
		if(idx == IDX.FICA) {
			var tlidw = Fonts.poe.CalcSize(new GUIContent("Longest Word:")).x;
			var lidw = Fonts.rob.CalcSize(new GUIContent(longest)).x;
			var tidw = Fonts.poe.CalcSize(new GUIContent("Total:")).x;
			var bdw = Fonts.poe.CalcSize(new GUIContent("Bonus Board:")).x;
			var bndw = Fonts.poe.CalcSize(new GUIContent("Bonus Word")).x;
			for(var i=0; i<4; i++) {
				var bnwid = Fonts.rob.CalcSize(new GUIContent(allbonuswords[i])).x;
				if(bnwid>bndw) bndw = bnwid;
			}

			title.val = "Game Over!";
			next.title.val = "Play Again";
			float border, width;
			var scorih = Const.height*0.09f*0.64f;
			var scoreiw = Digits.GetDigitWidth(88888,scorih);
			var pad = Const.height*0.02f;
			var widthB = bdw * Fonts.ratio.x*0.45f + bndw * Fonts.ratio.x*0.45f + scoreiw + pad*2;
			
			width = tlidw * Fonts.ratio.x*0.5f;
			tpfyo = Const.height*0.1f;
			border = tlidw*0.5f + lidw*0.75f;
			var borderF = border * Fonts.ratio.x + pad*2;
			// A new longest word adds room for its badge, so the centred row still fits it.
			if(newlongest) borderF += pad + tpfyo;
			tx = (Screen.width - borderF) * 0.5f;
			ty = Const.height*0.18f;
			var mid = Screen.width * 0.5f;
			f = new Fica();
			f.tlongest = new PoeText(new Rect(tx,ty,width,tpfyo), "Longest Word:", 0.5f);
			f.longest = new RobText(new Rect(tx + width + pad, ty, lidw * Fonts.ratio.x * 0.75f, tpfyo), longest, 0.75f);
			f.longestmidp = new Vector2(mid, ty + tpfyo*0.5f);
			if(newlongest) f.newlongest = new NewRecord(new Rect(tx+width+pad*2+lidw * Fonts.ratio.x * 0.75f,ty,tpfyo,tpfyo));

			tpfyo = Const.height*0.085f;
			float tpc = tpfyo * 0.18f;
			ty = Const.height*0.28f;
			tx = (Screen.width - widthB) * 0.5f;
			width = bdw * Fonts.ratio.x * 0.45f;
			var bnidw = bndw * Fonts.ratio.x*0.45f;
			var scorex = tx + pad + width;
			var bnidx = scorex + pad + scoreiw;
			f.tscore = new PoeText(new Rect(scorex,ty,scoreiw,tpfyo), "Score", 0.45f);
			f.tbonus = new PoeText(new Rect(bnidx,ty,bnidw,tpfyo), "Bonus Word", 0.45f);
			f.row0midp = new Vector2(mid, ty + tpfyo*0.5f);

			ty += tpfyo;
			f.tboard1 = new PoeText(new Rect(tx,ty,width,tpfyo), "Board 1:", 0.45f);
			f.row1midp = new Vector2(mid, ty + tpfyo*0.5f);
			f.score1 = new Digits(boardscores[0],scorex,ty+tpc,scoreiw,scorih,2);
			// Each bonus word is coloured to show whether it was found on that board.
			f.bonus1 = new PoeText(new Rect(bnidx,ty,bnidw,tpfyo), allbonuswords[0], 0.45f, gotbonuses[0]?Fonts.MC.GAME_SCORE:Fonts.MC.LIST_LIGHTENED);

			ty += tpfyo;
			f.tboard2 = new PoeText(new Rect(tx,ty,width,tpfyo), "Board 2:", 0.45f);
			f.row2midp = new Vector2(mid, ty + tpfyo*0.5f);
			f.score2 = new Digits(boardscores[1],scorex,ty+tpc,scoreiw,scorih,2);
			f.bonus2 = new PoeText(new Rect(bnidx,ty,bnidw,tpfyo), allbonuswords[1], 0.45f, gotbonuses[1]?Fonts.MC.GAME_SCORE:Fonts.MC.LIST_LIGHTENED);

			ty += tpfyo;
			f.tboard3 = new PoeText(new Rect(tx,ty,width,tpfyo), "Board 3:", 0.45f);
			f.row3midp = new Vector2(mid, ty + tpfyo*0.5f);
			f.score3 = new Digits(boardscores[2],scorex,ty+tpc,scoreiw,scorih,2);
			f.bonus3 = new PoeText(new Rect(bnidx,ty,bnidw,tpfyo), allbonuswords[2], 0.45f, gotbonuses[2]?Fonts.MC.GAME_SCORE:Fonts.MC.LIST_LIGHTENED);

			ty += tpfyo;
			f.tboard4 = new PoeText(new Rect(tx,ty,width,tpfyo), "Bonus Board:", 0.45f);
			f.row4midp = new Vector2(mid, ty + tpfyo*0.5f);
			f.score4 = new Digits(boardscores[3],scorex,ty+tpc,scoreiw,scorih,2);
			f.bonus4 = new PoeText(new Rect(bnidx,ty,bnidw,tpfyo), allbonuswords[3], 0.45f, gotbonuses[3]?Fonts.MC.GAME_SCORE:Fonts.MC.LIST_LIGHTENED);

			tpfyo = Const.height*0.12f;
			width = tidw*Fonts.ratio.x*0.8f;
			var scoretotw = Digits.GetDigitWidth(_score,tpfyo);
			borderF = width + pad + scoretotw;
			if(highscore) borderF += tpfyo + pad;
			tx = (Screen.width - borderF) * 0.5f;
			ty = Const.height*0.72f;
			f.ttotal = new PoeText(new Rect(tx,ty,width,tpfyo), "Total:", 0.8f);
			f.scoretotal = new Digits(_score,tx+pad+width,ty,scoretotw,tpfyo,2);
			if(highscore) f.newtotal = new NewRecord(new Rect(tx+pad*2+width+scoretotw,ty,tpfyo,tpfyo));
			f.row5midp = new Vector2(mid, ty + tpfyo*0.5f);
		}
		else {
			string winfo = words==null?"0":words.Length.ToString();
			var tblw = Fonts.poe.CalcSize(new GUIContent("Bonus Word:")).x;
			var twfw = Fonts.poe.CalcSize(new GUIContent("Words Found:")).x;
			var blw = Fonts.rob.CalcSize(new GUIContent(bonus)).x;
			var wifw = Fonts.rob.CalcSize(new GUIContent(winfo)).x;
			var liststr = words==null?string.Empty:string.Join(" · ", words);
			listwidth = Fonts.rob.CalcSize(new GUIContent(liststr)).x;

			title.val = fromgameover ? "Game Over!" : skipped ? "Board Skipped!" : "Board Cleared!";
			next.title.val = fromgameover || gotobonus ? "Next" : Game.challreward>0 ? "Challenges" : "Next Board";
			// The score label never changes, so it is created only on the first open.
			if(tscore==null)
				tscore = new PoeText(new Rect(tw*0.1f, th*0.18f, tw*0.8f, tpfyo), "Score:", 0.5f);
			score = new Digits(_score,tw*0.25f,th*0.18f+tpfyo,tw*0.5f,Device.iPad?th*0.14f:th*0.17f,2);

			toggle = new Toggle(new Rect(tw*0.35f,ty+listback.rect.height*1.1f,tw*0.3f,Fonts.robheight),"Found","All",true);
			t = new Rect((tw - listwidth) * 0.5f, ty, listwidth, listback.rect.height);
			// The visible width in list units, used by Update to decide whether the list overflows
			// enough to scroll.
			checkwidth = tw / Fonts.ratio.x / Fonts.MULTI.LIST;
			list = new RobText(t, liststr, Fonts.MULTI.LIST);
			listmidp = new Vector2(tw*0.5f, ty + listback.rect.height*0.5f);

			padlock = padlock ?? new Image(new Rect(tw*0.625f,toggle.area.y+toggle.area.height-tw*0.05f,tw*0.05f,tw*0.05f*1.1428572f),Resources.Load("Lock", typeof(Texture2D)) as Texture2D);
			
			var twicksM = Device.iPad ? 0.45f : 0.5f;
			var wicksM = Device.iPad ? 0.575f : 0.65f;
			// Label widths are measured once, since their text is fixed; the value widths below
			// change with every result.
			if(widths==null) {
				widths = new float[4];
				widths[0] = tblw * Fonts.ratio.x * twicksM;
				widths[2] = twfw * Fonts.ratio.x * twicksM;
			}
			widths[1] = blw * Fonts.ratio.x * wicksM;
			widths[3] = wifw * Fonts.ratio.x * wicksM;

			var pad = Fonts.robheight*0.15f;
			var gotw = tpfyo*1.130137f;
			var borderB = widths[0]+widths[1]+ pad;
			// The words row leaves room for the check mark when the bonus word was found; each row
			// is centred by its own width.
			var borderW = widths[2]+widths[3]+ pad + (gotbonus?gotw+pad:0);
			float border = Mathf.Max(borderB, borderW);
			
			ty = toggle.area.y+toggle.area.height*1.5f;
			tx = (tw-borderB)*0.5f; 
			tbonus = new PoeText(new Rect(tx,ty, widths[0], tpfyo),"Bonus Word:", twicksM);
			var r2 = new Rect(tx+widths[0]+pad,ty,widths[1],tpfyo);
			dbonus = new RobText(r2,bonus, wicksM);

			tx = (tw-borderW)*0.5f;
			ty += tpfyo;
			twords = new PoeText(new Rect(tx,ty, widths[2], tpfyo),"Words Found:", twicksM);
			dwords = new RobText(new Rect(tx+widths[2]+pad,ty,widths[3],tpfyo), winfo, wicksM);

			if(gotbonus) {
				r2.x += r2.width + pad;
				r2.width = gotw;
				check = new ImageAlpha8(r2,ColorPicker.checkmarktex,Challenge.greenmat);
			}

			// The run stats are built only for a game over, because only then can Transition reach
			// the final page that shows them.
			if(fromgameover) {
				if(widths2==null) {
					widths2 = new float[4];
					widths2[0] = Fonts.poe.CalcSize(new GUIContent("Boards Cleared:")).x * Fonts.ratio.x * twicksM;
					widths2[2] = Fonts.poe.CalcSize(new GUIContent("Longest:")).x * Fonts.ratio.x * twicksM;
				}
				widths2[1] = Fonts.rob.CalcSize(new GUIContent(boardscleared.ToString())).x * Fonts.ratio.x * wicksM;
				widths2[3] = Fonts.rob.CalcSize(new GUIContent(longest)).x * Fonts.ratio.x * wicksM;

				pad = Fonts.poeheight*0.15f;
				var fivew = tpfyo*1.25f;
				borderB = widths2[0]+widths2[1] + (newmostcleared?fivew+pad:0) + pad;
				borderW = widths2[2]+widths2[3] + (newlongest?fivew+pad:0) + pad;
				border = Mathf.Max(borderB, borderW);

				// Both stat rows are placed relative to the rows above; Draw shows them only on
				// the final page after collection.
				tx = (tw-borderB)*0.5f; ty -= tpfyo*1.8f;
				tcleared = new PoeText(new Rect(tx,ty,widths2[0],tpfyo),"Boards Cleared:",twicksM);
				var r = new Rect(tx+widths2[0]+pad,ty,widths2[1],tpfyo);
				dcleared = new RobText(r, boardscleared.ToString(), wicksM);
				if(newmostcleared) {
					r.y = r.y - tpfyo * 0.125f;
					r.height = fivew;
					// Each record badge sits at the right end of its row's centred width.
					r.x = tx+borderB-fivew;
					r.width = fivew;
					rcleared = new NewRecord(r);
				}

				tx = (tw-borderW)*0.5f; ty += tpfyo*1.5f;
				tfound = new PoeText(new Rect(tx,ty,widths2[2],tpfyo),"Longest:",twicksM);
				r = new Rect(tx+widths2[2]+pad,ty,widths2[3],tpfyo);
				dfound = new RobText(r,longest,wicksM);
				if(newlongest) {
					r.y = r.y - tpfyo * 0.125f;
					r.height = fivew;
					r.x = tx+borderW-fivew;
					r.width = fivew;
					rfound = new NewRecord(r);
				}

				haslongest = longest.Length>0;

				if(advertisecolors) {
					// An existing callout of the matching type is reused; otherwise a new one is
					// created.
					if(callout==null || !(callout is ColorCallout)) {
						callout = new ColorCallout(calloutrect);
					}
				}
				if(advertisenoboosts) {
					// The callout shows the first empty boost in the order buddies, chills, skips,
					// and is rebuilt when that boost has changed.
					var empty = Account.buddies==0?Boost.budd:Account.chills==0?Boost.chil:Boost.skip;
					if(callout==null || !(callout is NoBoostsCallout) || (callout as NoBoostsCallout).b!=empty) {
						callout = new NoBoostsCallout(calloutrect,empty);
					}
				}
				if(Account.hasdoubler) {
					if(x2==null) x2 = new X2(new Rect(gems[4].rect.x+gems[4].rect.width*0.6f,gems[4].rect.y+gems[4].rect.height*0.6f,gems[4].rect.width*0.8f,gems[4].rect.width*0.8f));
				} else if(advertisedoubler) {
					if(callout==null || !(callout is DoublerCallout)) {
						callout = new DoublerCallout(calloutrect,Game.scorereward);
						// The reused doubler callout's price is refreshed for the current reward
						// and sale state.
						if(doubleronsale) (callout as DoublerCallout).SetDiscounted(Game.scorereward);
					} else if(doubleronsale) (callout as DoublerCallout).SetDiscounted(Game.scorereward);
					else (callout as DoublerCallout).SetFullPrice(Game.scorereward);
				}
			}

		}

		if(idx==IDX.MAIN)
			toggle.tright.val = iscasual ? "Best" : "All";

		// Any running tweens on the instance are stopped so the main fade restarts cleanly from
		// its current value.
		if(HOTween.IsTweening(instance)) HOTween.Kill(instance);
		instance.Tween(1f);
		open = true;

		instance.pmain = 0;
		// The list background fades in only on the page that shows the list.
		if(idx==IDX.MAIN) instance.OpenOther("pmain");
		instance.StartCoroutine("OpenCoroutine");
	}

	/// <summary>
	/// Grows the elements in a staggered order: p1 at 0.3 s, then each following tween 0.1 s later,
	/// ending with the Next button's p9 at 1.0 s.
	/// </summary>
	System.Collections.IEnumerator OpenCoroutine()
	{
		yield return new WaitForSeconds(0.3f);
		OpenOther("p1");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p2");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p3");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p4");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p5");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p6");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p7");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p8");
		yield return new WaitForSeconds(0.1f);
		OpenOther("p9");
	}

	/// <summary>
	/// Starts the closing sequence and clears open at once, so Update stops accepting input while
	/// the elements shrink.
	/// </summary>
	public static void Close()
	{
		if(HOTween.IsTweening(instance)) HOTween.Kill(instance);
		instance.StopCoroutine("Transition");
		instance.StartCoroutine("CloseCoroutine");
		open = false;
	}
	/// <summary>
	/// Shrinks the elements in reverse: Next, the list background and the callout go first, then p8
	/// down to p1 at 0.1 s steps, with the main fade starting together with p3; the object is
	/// deactivated after 1.3 s in all.
	/// </summary>
	public System.Collections.IEnumerator CloseCoroutine()
	{
		CloseOther("p9");
		CloseOther("pmain");
		CloseOther("pcallout");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p8");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p7");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p6");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p5");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p4");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p3");
		Tween(0f);
		yield return new WaitForSeconds(0.1f);
		CloseOther("p2");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p1");
		yield return new WaitForSeconds(0.5f);
		instance.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves from the first page to the bonus or final page. Open and close sequences are stopped
	/// and the fade is snapped to full so no concurrent tween fights the new one. idx changes only
	/// after the old elements have shrunk, so Draw shrinks them on the old page and grows the same
	/// tweens on the new one.
	/// </summary>
	System.Collections.IEnumerator Transition()
	{
		StopCoroutine("CloseCoroutine");
		HOTween.Kill(instance);
		if(instance.p<1) instance.p = 1;
		StopCoroutine("OpenCoroutine");
		CloseOther("pmain");
		// The score header is shrunk only on the bonus route, since the bonus page does not reopen
		// p2 and p3.
		if(gotobonus) {
			instance.CloseOther("p2");
			yield return new WaitForSeconds(0.1f);
			instance.CloseOther("p3");
			yield return new WaitForSeconds(0.1f);		
		}
		instance.CloseOther("p4");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p5");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p6");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p7");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p8");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p9");
		if(gotobonus) {
			// The bonus assets are loaded on the first bonus only, with a frame yielded between
			// loads to spread the work.
			if(sun==null) {
				var tsun = Resources.Load("Casual/Bonus/Background", typeof(Texture2D)) as Texture2D;
				var ttitle = Resources.Load("Casual/Bonus/Text", typeof(Texture2D)) as Texture2D;
				sun = new RisingSun(Screen.width*0.5f,Const.height*0.6f,Screen.width*0.625f,tsun);
				yield return 0;
				var tw = Screen.width * 0.6f;
				var th = tw*0.1305638f;
				bonustitle = new Image(new Rect((Screen.width -tw)*0.5f, Const.height*0.2f + (Const.height*0.5f-th)*0.5f, tw, th), ttitle);
				bonustitlemidp = bonustitle.rect.center;
				yield return 0;
				description = new PoeText(new Rect(Screen.width*0.025f,bonustitle.rect.yMax,Screen.width*0.95f,Const.height*0.25f), "You get to spell 5 more words at DOUBLE POINTS\nBe Careful! With every word you spell a letter tile is dropped!", 0.45f);
				yield return 0;
			} else sun.Open();
			next.title.val = "Play Bonus!";
		}
		yield return new WaitForSeconds(0.1f);

		idx = gotobonus ? IDX.BONUS : IDX.FINAL;
		if(!gotobonus) {
			next.title.val = Game.challreward>0 ? "Challenges" : "Play Again";
			if(Game.scorereward>0) {
				// When there is a reward, the collect button grows in before the gems.
				instance.OpenOther("ptap");
				yield return new WaitForSeconds(0.1f);
			}
		}
		instance.OpenOther("p4");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p5");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p6");
		// The callout appears early only when there is no reward; otherwise Update grows it in
		// after collection.
		if(idx==IDX.FINAL && Game.scorereward==0 && (advertisecolors || advertisenoboosts || advertisenoboostssale)) instance.OpenOther("pcallout");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p7");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p8");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p9");
		yield return new WaitForSeconds(0.1f);
		// p10 grows the x2 badge last.
		instance.OpenOther("p10");
	}
	/// <summary>
	/// Shrinks the callout alone while the rest of the overlay stays open.
	/// </summary>
	public static void CloseCallout()
	{
		instance.CloseOther("pcallout");
	}
}
