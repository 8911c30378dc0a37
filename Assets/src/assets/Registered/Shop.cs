/*
 * Runs the in-game store overlay: Start lays out every widget once into static nested holders,
 * Update reads taps only while the shop is open, and the static Draw paints whichever screen idx
 * names. Screens change by assigning next, whose setter recomputes sale badges, and then
 * restarting the Transition coroutine, which shrinks the old widgets, swaps idx and grows the new
 * ones. Boosts and colors are bought with gems through a shared confirmation popup. Real-money
 * items go through GoogleIAB, whose purchase and consume events end in Give. Give grants the
 * reward and swaps any daily deal it used up. Daily deals are chosen by weekday and rebuilt at
 * local midnight or when the app resumes on a new date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// One scene-persistent instance; most state is static so that Draw, Open, Close and the billing
/// handlers can be called without holding a reference.
/// </summary>
public class Shop : Overlay
{
	/// <summary>
	/// Colour 0 is never locked (see the picker setup in Start), so the per-colour sale arrays hold
	/// NCOLSM1 entries, where entry k refers to Colors.colors[k + 1].
	/// </summary>
	public const int NCOLS = 15;
	public const int NCOLSM1 = NCOLS - 1;
	/// <summary>
	/// Extra stagger values named by string in OpenOther/CloseOther; they are used only when idx is
	/// MENU, where Draw scales the Stats and Home buttons with p7 and p8.
	/// </summary>
	[HideInInspector] public float p7;
	[HideInInspector] public float p8;
	[HideInInspector] public float p9;
	
	/// <summary>
	/// Alpha of the stats background stripes; tweened to 1 when the stats screen is entered and
	/// back to 0 when Transition leaves it.
	/// </summary>
	[HideInInspector] public float pstats;
	
	/// <summary>
	/// Gate for Update; set by Open and cleared at once by Close, so input stops before the closing
	/// animation ends.
	/// </summary>
	public static bool open = false;
	
	private static Button backbutton;

	/// <summary>
	/// Scale of the confirmation popup, tweened between 0 and 1. Draw shows the popup while this is
	/// above 0, so the popup keeps drawing as it shrinks after Confirm.open has turned false.
	/// </summary>
	[HideInInspector] public float confirm;

	/// <summary>
	/// Assigned in Start; Open, Close and Transition dereference it without a null check, so they
	/// need Start to have run first. Draw does check for null.
	/// </summary>
	public static Shop instance;
	
	/// <summary>
	/// Current screen as an IDX constant; changes only in Open or midway through Transition, after
	/// the old widgets have shrunk.
	/// </summary>
	private static int idx = 0;
	
	private static int _next;
	/// <summary>
	/// Breadcrumbs for the Back button: each one records which screen sent the user onward, so Back
	/// can return there instead of closing the shop.
	/// </summary>
	private static bool gotomenu;
	private static bool gotoboosts;
	private static bool gotocolors;
	private static bool gotogems;
	private static bool gotodeals;
	
	/// <summary>
	/// Tap state shared by the menus, screen buttons and confirmation popup: sel is the pressed
	/// index, or -1 for none, and dow tells whether it is still held.
	/// </summary>
	private static int sel = -1;
	private static bool dow = false;

	private static bool backbuttonsel = false;
	private static bool backbuttondown = false;

	public static bool fullyvisible { get { return instance == null ? false : instance.p == 1; } }
	
	/// <summary>
	/// Local date the current deals were chosen for; compared on resume and by CheckForNextDay to
	/// detect a new day.
	/// </summary>
	private DateTime dayloaded;
	
	private static Confirmation home;
	
	/// <summary>
	/// Caller code passed to Open; GetSource maps it to an analytics label, and the Home button and
	/// Close branch on it.
	/// </summary>
	public static int isfrom;
	public static class FROM { public const int FINISHED = 8; }
	
	/// <summary>
	/// Set once billing reports support; until then Purchase does not start a store purchase.
	/// </summary>
	private static bool ready = false;
	
	/// <summary>
	/// Stored by Purchase and run at the start of every Give, including grants restored by the
	/// inventory query; it stays set until the next Purchase call.
	/// </summary>
	public static System.Action GiveCallback;
	
	/// <summary>
	/// Entry i is the house ad for deal index -1 - i. Transition picks only from index 1 onward,
	/// and Purchase maps a negative deal index back with -item - 1.
	/// </summary>
	private static string[] adnames = new string[] {
		"Board",
		"Animals",
		"Gold",
		"ImageFX",
		"Logos",
		"QuoteSlide",
		"VennFree",
		"VennCats",
		"VennDogs",
		"VennSkylines",
	};
	
	private static Dictionary<string, int> cr = null;
	private static Dictionary<string, int> cs = null;
	
	/// <summary>
	/// When true, several Give cases also close a callout on the screen the shop was opened from;
	/// Open resets it to false.
	/// </summary>
	public static bool iscallout = false;
	
	private void Start()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		// Name to index map used by SuccessfulQuery to match store products to deal slots.
		Items.index_by_name = new Dictionary<string, int>();
		for (int i = 0; i < Items.names.Length; i++) Items.index_by_name[Items.names[i]] = i;
		
		float height = Const.height;
		float width = Screen.width;
		
		float x;
		float y;
		float w;
		float h;

		// Menu column: x at 20% and width at 60% of screen width, each button 10% of Const.height
		// tall, first at 25% down, then spaced 1.125 button heights. With height 1000 the tops
		// land at 250, 362.5, 475 and so on.
		w = width * 0.6f;
		y = height * 0.1f;
		x = width * 0.2f;
		h = height * 0.15f;
		
		float h2 = height * 0.075f;
		float y2 = height * 0.25f;
		
		Menu.boosts = new IconButton(new Rect(x, y2, w, y), "Boosts", 0.45f, Resources.Load("Shop/Icons/Boosts", typeof(Texture2D)) as Texture2D);

		Menu.gems = new IconButton(new Rect(x, y2 + (y * 1.125f), w, y), "Buy Gems", 0.45f, Challenge.filled);
		
		Menu.colors = new IconButton(new Rect(x, y2 + (y * 2.25f), w, y), "Colors", 0.45f, Resources.Load("Shop/Icons/Colors", typeof(Texture2D)) as Texture2D);
		
		Menu.offers = new IconButton(new Rect(x, y2 + (y * 3.375f), w, y), "Daily Deals", 0.45f, Resources.Load("Shop/Icons/Offers", typeof(Texture2D)) as Texture2D);

		Menu.stats = new IconButton(new Rect(x, y2 + (y * 4.5f), w, y), "Stats", 0.45f, Resources.Load("Shop/Icons/Stats", typeof(Texture2D)) as Texture2D);

		Menu.home = new IconButton(new Rect(x, y2 + (y * 5.625f), w, y), "Home", 0.45f, Resources.Load("Shop/Icons/Home", typeof(Texture2D)) as Texture2D);
		
		Boosts.title = new PoeText(new Rect(0, 0, width, h), "Boosts", 0.7f);

		// Boost boxes start 4% of height below the overlay divider.
		y2 = Const.overlaydiv.rect.y + Const.overlaydiv.rect.height + height * 0.04f;
		
		y = height * 0.74f;
		w = width * 0.3f;
		
		// Three boxes 30% wide leave 10% of the width, split into four equal gaps. With width 1000
		// that gives margin 25 and boxes at x 25, 350 and 675.
		float margin = (width - (w * 3)) * 0.25f;
		
		Boosts.chil = new BoostBox(new Rect(margin, y2, w, y), Boost.chil);
		Boosts.skip = new BoostBox(new Rect((margin * 2) + w, y2, w, y), Boost.skip);
		Boosts.budd = new BoostBox(new Rect((margin * 3) + (w * 2), y2, w, y), Boost.budd);
		
		// The sale badges and their centres are taken from the box areas, so they must be built
		// after the boxes.
		Boosts.chilsale = SaleForBoost(Boosts.chil);
		Boosts.skipsale = SaleForBoost(Boosts.skip);
		Boosts.buddsale = SaleForBoost(Boosts.budd);
		
		Boosts.chilsalemidp = Boosts.chilsale.rect.center;
		Boosts.skipsalemidp = Boosts.skipsale.rect.center;
		Boosts.buddsalemidp = Boosts.buddsale.rect.center;
		
		Gems.title = new PoeText(new Rect(0, 0, width, h), "Buy Gems", 0.7f);
		
		x = width * 0.15f;
		w = width * 0.7f;
		y = height * 0.14f;
		
		// Gem buttons start at 20% of height and step down by 1.1 button heights (14% of height
		// each), in the same order as Items indices 0 to 4.
		Rect rect = new Rect(x, height * 0.2f, w, y);
		
		Gems.doubler = new BorderButton(rect, "Double Gems!", "Earn twice the gems!", "$4.99", 6, "Shop/Gems/Doubler", 251f, 154f);
		
		rect.y += y * 1.1f;
		
		Gems.small = new BorderButton(rect, "15 Gems", "Everyday low price!", "$0.99", 7, "Shop/Gems/Small", 205f, 129f);
		
		rect.y += y * 1.1f;
		
		Gems.medium = new BorderButton(rect, "50 Gems", "Save 10%", "$2.99", 18, "Shop/Gems/Medium", 260f, 154f);
		
		rect.y += y * 1.1f;
		
		Gems.large = new BorderButton(rect, "150 Gems", "Save 20%", "$7.99", 19, "Shop/Gems/Large", 261f, 204f);
		
		rect.y += y * 1.1f;
		
		Gems.huge = new BorderButton(rect, "500 Gems", "Save 40%", "$19.99", 26, "Shop/Gems/Huge", 272f, 173f);

		// An owned doubler is shown disabled; Update also ignores taps on it.
		if (Account.hasdoubler) Gems.doubler.Disable();

		Gems.buttons = new BorderButton[] { Gems.doubler, Gems.small, Gems.medium, Gems.large, Gems.huge };
		
		// Width of the strip to the right of the gem buttons (15% of the screen). The badge takes
		// 80% of it, is inset by 10%, is 1.12 times as tall as wide and sits at the bottom. With
		// width 1000: margin 150, badge x 865, width 120, height 134.4.
		float margino2x = Screen.width - rect.x - rect.width;
		
		rect.x += rect.width + (margino2x * 0.1f);
		rect.width = margino2x * 0.8f;
		rect.height = rect.width * 1.12f;
		rect.y = Const.height - rect.height - (margino2x * 0.1f);
		
		Gems.itemonsale = new Image(rect, Images.Pre.sale);
		Gems.itemonsalemidp = rect.center;
		
		Colors.title = new PoeText(new Rect(0, 0, width, h), "Colors", 0.7f);

		Colors.colors = new ColorPicker[NCOLS];

		// Colour grid of 5 by 3 squares: side w is 30% of the space between the divider and 80% of
		// height, the gap is w/3, and the grid is centred horizontally and in the area below the
		// divider.
		w = (Const.height * 0.8f - Const.overlaydiv.rect.y) * 0.3f;
		margin = w / 3; // space between the colors
		x = (width - (w * 5) - (margin * 4)) * 0.5f;
		y = Const.overlaydiv.rect.y + (Const.height - Const.overlaydiv.rect.y - (w * 3) - (margin * 2)) * 0.5f;
		
		Colors.colorsunlocked = Account.colorsunlocked;
		
		float[] xs = new float[NCOLS];
		float[] ys = new float[NCOLS];
		
		// Slot positions are filled row by row; after slots 4 and 9 x rewinds by five pitches and
		// y moves down one row.
		for (int i = 0; i < NCOLS; i++)
		{
			xs[i] = x;
			ys[i] = y;
			x += w + margin;
			if (i == 4) { x -= (w + margin) * 5; y += w + margin; }
			if (i == 9) { x -= (w + margin) * 5; y += w + margin; }
		}
		
		// colors[i] keeps the options order, which decides unlock bits and Account.color, but is
		// placed at the grid slot where displayorder holds the same value. For example, options[0]
		// = 18 is found at displayorder[6], the second slot of the second row. Colour i is locked
		// when bit 2^i of colorsunlocked is clear, except colour 0.
		for (int i = 0; i < NCOLS; i++)
		{
			for (int j = 0; j < NCOLS; j++)
			{
				if (Colors.displayorder[j] == Colors.options[i])
				{
					Colors.colors[i] = new ColorPicker(new Rect(xs[j], ys[j], w, w), Colors.options[i], i == Account.color, i != 0 && (Account.colorsunlocked & (int) Mathf.Pow(2, i)) <= 0);
					break;
				}
			}
		}

		// Sale arrays are indexed by colour index minus one, as NCOLSM1 describes.
		Colors.salebuttons = new Image[NCOLSM1];
		Colors.midp = new Vector2[NCOLSM1];
		Colors.hassale = new bool[NCOLSM1];
		Colors.dow = new bool[NCOLSM1];
		Colors.sel = new bool[NCOLSM1];
		
		for (int i = 0; i < NCOLSM1; i++)
		{
			Colors.salebuttons[i] = SaleForColor(Colors.colors[i + 1]);
			Colors.midp[i] = Colors.salebuttons[i].rect.center;
		}

		// Deal.Init is called before SetDealsForAppropriateDay creates any deal.
		Deal.Init();
		
		Offers.title = new PoeText(new Rect(0, 0, width, h), "Daily Deals", 0.7f);
		
		// Needs Colors.colors to exist already, because several weekday branches read the locked
		// flags.
		SetDealsForAppropriateDay();
		
		// One R per stats key, built empty here; GetUpdatedStats fills them when the stats screen
		// is entered.
		Stat.t = new Stat.T();
		Stat.r = new Dictionary<string, Stat.R>();
		foreach (string k in Account.stats.Keys) Stat.r.Add(k, new Stat.R());
		
		// Row labels use a smaller scale on iPad.
		float rh = Device.iPad ? 0.4f : 0.5f;
		Rect rect2 = new Rect(width * 0.15f, height * 0.17f, width * 0.3f, height * 0.18f);
		Stat.t.score = new PoeText(rect2, "Highscore:", rh);
		rect2.y += rect2.height;
		Stat.t.words = new PoeText(rect2, "Words Spelled:", rh);
		rect2.y += rect2.height;
		Stat.t.longest = new PoeText(rect2, "Longest Word:", rh);
		rect2.y += rect2.height;
		Stat.t.games = new PoeText(rect2, "Games Played:", rh);
		
		Stat.t.s0 = new Image(new Rect(0, height * 0.17f, width, height * 0.18f), Const.pixl);
		Stat.t.s1 = new Image(new Rect(0, height * 0.53f, width, height * 0.18f), Const.pixl);
		
		Stat.t.arrows = new SmartArrows(new Rect(0, height * 0.17f, width, height * 0.83f), 0.15f, 0.0f, 0.3f, 0.5f);

		// Page dots are 3% of height square, 2% above the bottom edge. The first dot is centred
		// horizontally and each next one sits 1.5 dot widths to the right. There are exactly four,
		// one per stats key.
		w = Const.height * 0.03f;
		float dot = w * 1.5f;
		rect2 = new Rect(((Screen.width - w) * 0.5f), (Const.height * 0.98f) - w, w, w); ///bottom of screen
		
		Texture2D circle = Resources.Load("Stats/Circle", typeof(Texture2D)) as Texture2D;
		
		Stat.t.pagecounter = new ImageAlpha8[4];
		
		for (int i = 0; i < 4; i++)
		{
			Stat.t.pagecounter[i] = new ImageAlpha8(rect2, circle, Const.GTdark);
			rect2.x += dot;
		}
		
		home = new Confirmation(new Rect(width * 0.1f, height * 0.3f, width * 0.8f, height * 0.4f), "Quit?", "RUSH mode does not save your progress." + "\n" + "Are you sure you want to quit?", "Keep Playing", "Quit");
		
		Menu.title = new PoeText(new Rect(0, 0, width, h), "Store", 0.7f);
		
		Menu.subtitle = new RobText(new Rect(0, height * 0.165f, width, h2), "Pick a color, or buy some more boosts", 0.4f);
		
		// Inset that keeps the Yes and No buttons inside the popup rectangle on the sides and
		// bottom.
		float afterconf = height * 0.025f;
		
		Confirm.popup = new Popup(new Rect(width * 0.1f, height * 0.3f, width * 0.8f, height * 0.4f));
		Confirm.yesbutton = new Button(new Rect((width * 0.65f) - afterconf, (height * 0.575f), width * 0.25f, (height * 0.125f) - afterconf), "Yes", 0.5f, true);
		Confirm.nobutton = new Button(new Rect((width * 0.1f) + afterconf, (height * 0.575f), width * 0.25f, (height * 0.125f) - afterconf), "No", 0.5f, true);
		backbutton = new Button(new Rect(width * 0.02f, width * 0.02f, width * 0.2f, height * 0.1f), "Back", 0.5f, true);
	}
	
	/// <summary>
	/// Badge at the picker's top right: it starts three quarters across, is raised by 5% of the
	/// width, is half as wide and has a 1.12 aspect ratio. A picker 100 wide at (0,0) gives a badge
	/// at (75,-5) of size 50 by 56.
	/// </summary>
	Image SaleForColor(ColorPicker p)
	{
		Rect rect = p.back.area;
		rect.x += rect.width * 0.75f;
		rect.y -= rect.width * 0.05f;
		rect.width *= 0.5f;
		rect.height = rect.width * 1.12f;
		return new Image(rect, Images.Pre.sale);
	}

	/// <summary>
	/// Same placement as SaleForColor, but 30% of the wider boost box.
	/// </summary>
	Image SaleForBoost(BoostBox b)
	{
		Rect rect = b.area;
		rect.x += rect.width * 0.75f;
		rect.y -= rect.width * 0.05f;
		rect.width *= 0.3f;
		rect.height = rect.width * 1.12f;
		return new Image(rect, Images.Pre.sale);
	}
	
	/// <summary>
	/// Slots 0 to 2 depend on the day. Slot 3 is always the board-game ad, and slot 4 is filled by
	/// Transition when the deals screen opens. Numeric arguments are Items indices: 7 is GEMDEAL2,
	/// 11 is BUDDYDEAL and 22 is BUDDYDEAL2.
	/// </summary>
	void SetDealsForAppropriateDay()
	{
		Offers.deals = new Deal[5];
		
		dayloaded = System.DateTime.Now.Date;
		
		// A first-day account gets a fixed set whatever the weekday; the starter deal is replaced
		// by the big pack once it has been bought.
		if (Account.is_firstday)
		{
			if (Account.hasdoubler) Offers.deals[0] = new GemDeal(7);
			else Offers.deals[0] = new DoublerDeal();
			
			Offers.deals[1] = new BoostTypeDeal(11);
			
			if (!Account.hasShopItem(Items.names[15])) Offers.deals[2] = new StarterDeal();
			else Offers.deals[2] = new BigPackDeal();
		}
		else switch (DateTime.Now.DayOfWeek)
		{
			case DayOfWeek.Sunday:
				Offers.deals[0] = new GemDeal(6);
				Offers.deals[1] = new BoostTypeDeal(12);
				Offers.deals[2] = new BigBoostTypeDeal(22, Boost.budd);
				break;
			case DayOfWeek.Monday:
				if (Account.hasdoubler) Offers.deals[0] = new GemDeal(7);
				else Offers.deals[0] = new DoublerDeal();
				Offers.deals[1] = new BoostPackDeal(13);
				
				// Counts unlocked colours including colour 0, so tc < 4 means fewer than three
				// purchased colours. The mega deal is offered only then; CheckConfirmation uses
				// the same threshold to retire it.
				int tc = 1;
				
				for (int i = 1; i < NCOLS; i++)
				{
					if (!Colors.colors[i].locked) tc += 1;
				}
				
				if (tc < 4) Offers.deals[2] = new MegaDeal();
				else Offers.deals[2] = new BigGemDeal();
				
				break;
			case DayOfWeek.Tuesday:
				Offers.deals[0] = new GemDeal(8);
				Offers.deals[1] = new BoostTypeDeal(11);

				// Offers the first of the blue colours still locked, and otherwise the 50-skip
				// bundle; Thursday does the same with the greens.
				if (Colors.colors[2].locked) Offers.deals[2] = new BlueColorDeal();
				else if (Colors.colors[6].locked) Offers.deals[2] = new SkyBlueColorDeal();
				else Offers.deals[2] = new BigBoostTypeDeal(21, Boost.skip);
				
				break;
			case DayOfWeek.Wednesday:
				Offers.deals[0] = new GemDeal(7);
				Offers.deals[1] = new BoostTypeDeal(10);
				Offers.deals[2] = new BigBoostTypeDeal(23, Boost.chil);
				break;
			case DayOfWeek.Thursday:
				Offers.deals[0] = new GemDeal(6);
				Offers.deals[1] = new BoostTypeDeal(12);
				
				if (Colors.colors[3].locked) Offers.deals[2] = new GreenColorDeal();
				else if (Colors.colors[7].locked) Offers.deals[2] = new PineGreenColorDeal();
				else Offers.deals[2] = new BigBoostTypeDeal(22, Boost.budd);
				
				break;
			case DayOfWeek.Friday:
				if (Account.hasdoubler) Offers.deals[0] = new GemDeal(7);
				else Offers.deals[0] = new DoublerDeal();
				Offers.deals[1] = new BoostPackDeal(14);
				
				int c = 1;
				
				for (int i = 1; i < NCOLS; i++)
				{
					if (!Colors.colors[i].locked) c += 1;
				}
				
				if (c < 4) Offers.deals[2] = new AllColorsDeal();
				else Offers.deals[2] = new BigPackDeal();
				
				break;
			case DayOfWeek.Saturday:
				Offers.deals[0] = new GemDeal(8);
				Offers.deals[1] = new BoostPackDeal(13);
				
				if (Colors.colors[4].locked) Offers.deals[2] = new PurpleColorDeal();
				else Offers.deals[2] = new BigBoostTypeDeal(23, Boost.chil);
				
				break;
		}
		
		Offers.deals[3] = new BoardGameAd();
		
		// Starts the day-change check ten seconds later unless one is already pending, which keeps
		// a single waiting CheckForNextDay cycle.
		if (!IsInvoking("StartCheckingForNextDay")) Invoke("StartCheckingForNextDay", 10);
		
		// Billing setup runs at the end of every call, including the daily refreshes.
		AccessSDK();
	}
	
	/// <summary>
	/// Chain of events: billing support triggers QueryInventory, which leads to SuccessfulQuery. A
	/// purchase leads to SuccessfulPurchase, which either consumes the item or calls Give. A
	/// completed consume leads to PurchaseConsumed and then Give.
	/// </summary>
	public static void AccessSDK()
	{
		GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");
		GoogleIABManager.billingSupportedEvent += QueryInventory;
		GoogleIABManager.queryInventorySucceededEvent += SuccessfulQuery;
		GoogleIABManager.purchaseSucceededEvent += SuccessfulPurchase;
		GoogleIABManager.consumePurchaseSucceededEvent += PurchaseConsumed;
	}
	
	/// <summary>
	/// Follows one breadcrumb. If it is set and the user is not already on that screen, it sets
	/// next, resets the flag to setboolto and restarts Transition. Example: Menu, then Colors, then
	/// a sale badge, lands on Deals with gotocolors set. Back returns to Colors and clears
	/// gotocolors. Back again follows gotomenu, which stays true.
	/// </summary>
	bool ReturnTo(ref bool gotobool, int gotoidx, bool setboolto = false)
	{
		if (gotobool && idx != gotoidx)
		{
			next = gotoidx;
			gotobool = setboolto;
			
			StopCoroutine("Transition");
			StartCoroutine("Transition");
			return true;
		}
		
		return false;
	}
	
	private void Update()
	{
		if (!open) return;

		// A tap on the gem counter jumps to Gems from any other screen while no popup is open, and
		// sets the breadcrumb of the screen it came from so Back returns there.
		if (!Confirm.open && idx != IDX.GEMS && Const.counter.Check())
		{
			string action;
			switch (idx)
			{
				case IDX.BOOS: { action = "shop_boosts_buy_gems_button"; gotoboosts = true; } break;
				case IDX.COLO: { action = "shop_colors_buy_gems_button"; gotocolors = true; } break;
				case IDX.OFFE: { action = "shop_deals_buy_gems_button"; gotodeals = true; } break;
				default: { action = "shop_buy_gems_button"; } break;
			}
			
			A3.ScreenDisplay("shop_gems", action);
			
			next = IDX.GEMS;
			StopCoroutine("Transition");
			StartCoroutine("Transition");
			return;
		}
		
		// While the quit confirmation is showing it takes all input for the frame.
		if (home.open)
		{
			if (home.Check() == 1)
			{
				// A null result from OnExitStatic leaves the shop as it is. A pending challenge
				// reward opens the prize screen instead of loading Home.
				Dictionary<string, object> d = Game.OnExitStatic();
				if (d != null)
				{
					if (Game.challreward > 0)
					{
						A3.ScreenDisplay("claim_gems", "shop_quit_rushed_popup_confirm_button");
						Prize.Open(true, Game.challreward);
						Close(false);
					}
					else
					{
						A3.MatchStop("quit", Convert.ToInt32(d["score"]), Convert.ToInt32(d["cleared"]) + 1);
						Application.LoadLevel("Home");
						Close(true);
					}
				}
			}
			
			return;
		}
		
		// Back is checked before the screen's own buttons. The breadcrumbs are tried in a fixed
		// order and the first match wins; with none set, for example when the shop was opened
		// straight at Gems, the shop closes.
		if (!Confirm.open && Extensions.CheckButton(ref backbutton.area, ref backbuttonsel, ref backbuttondown))
		{
			if (idx == IDX.MENU)
			{
				A3.ScreenDisplay(GetSource(), "shop_back_button");
				Close(false);
			}
			else if (ReturnTo(ref gotodeals, IDX.OFFE))
			{
				A3.ScreenDisplay("shop_deals", "shop_back_button");
			}
			else if (ReturnTo(ref gotogems, IDX.GEMS))
			{
				A3.ScreenDisplay("shop_gems", "shop_back_button");
			}
			else if (ReturnTo(ref gotoboosts, IDX.BOOS))
			{
				A3.ScreenDisplay("shop_boosts", "shop_back_button");
			}
			else if (ReturnTo(ref gotocolors, IDX.COLO))
			{
				A3.ScreenDisplay("shop_colors", "shop_back_button");
			}
			else if (ReturnTo(ref gotomenu, IDX.MENU, true))
			{
				A3.ScreenDisplay("shop", "shop_back_button");
			}
			else
			{
				A3.ScreenDisplay(GetSource(), "shop_gems_back_button");
				Close(false);
			}
		}
		
		switch (idx)
		{
			case IDX.MENU:
			{
				switch (Extensions.CheckButtons(ref sel, ref dow, new Rect[] {
					Menu.boosts.area,
					Menu.gems.area,
					Menu.colors.area,
					Menu.offers.area,
					Menu.stats.area,
					Menu.home.area
				}))
				{
					case 0:
					{
						A3.ScreenDisplay("shop_boosts", "shop_boosts_button");
						TransitionTo(IDX.BOOS);
						break;
					}
					case 1:
					{
						A3.ScreenDisplay("shop_gems", "shop_gems_button");
						TransitionTo(IDX.GEMS);
						break;
					}
					case 2:
					{
						A3.ScreenDisplay("shop_colors", "shop_colors_button");
						TransitionTo(IDX.COLO);
						break;
					}
					case 3:
					{
						A3.ScreenDisplay("shop_deals", "shop_deals_button");
						TransitionTo(IDX.OFFE);
						break;
					}
					case 4:
					{
						A3.ScreenDisplay("shop_stat", "shop_stat_button");
						TransitionTo(IDX.STAT);
						break;
					}
					case 5:
					{
						// Only isfrom 0 stops here and asks for confirmation. The other sources
						// clean up their own screen, then fall through to load Home.
						switch (isfrom)
						{
							case 0:
							{
								A3.ScreenDisplay("shop_quit_rushed_popup", "shop_home_button");
								home.Open();
								return;
							}
							case 1:
							{
								Hashtable h = Casual.LoadHashtable();
								// Reports the saved casual match from its hashtable before
								// leaving.
								A3.MatchStop("lapse_match", Convert.ToInt32(h["ACTIVE_SCORE"]), Convert.ToInt32(h["ACTIVE_CLEARED"]) + 1);
								break;
							}
							case 3:
							{
								GameUI.Item.bonusbuddy.infinite = false;
								
								if (Tutorial.active_step != null)
								{
									A3.TutorialStepEvent("quit");
									Tutorial.active_step = null;
								}
								
								break;
							}
							case 5:
							{
								Hashtable h = Casual.LoadHashtable();
								A3.MatchStop("lapse_match", Convert.ToInt32(h["ACTIVE_SCORE"]), Convert.ToInt32(h["ACTIVE_CLEARED"]) + 1);
								Finished.Close();
								break;
							}
							case 4:
							{
								Information.Close(false);
								break;
							}
							case 7:
							{
								Ready.Close();
								break;
							}
						}
						
						A3.ScreenDisplay("home", "shop_home_button");
						Application.LoadLevel("Home");
						Close(true);
						break;
					}
				}
				
				break;
			}
			
			case IDX.BOOS:
			{
				if (Confirm.open) { CheckConfirmation(); break; }
				
				// Buttons come in pairs per boost: chill, skip, buddy, each with a buy-1 and a
				// buy-10 button. pick / 2 picks the boost and an odd pick means ten.
				int pick = Extensions.CheckButtons(ref sel, ref dow, new Rect[] {
					Boosts.chil.buy1.area,
					Boosts.chil.buy10.area,
					Boosts.skip.buy1.area,
					Boosts.skip.buy10.area,
					Boosts.budd.buy1.area,
					Boosts.budd.buy10.area
				});
				
				if (pick >= 0)
				{
					Boost boost = pick < 2 ? Boost.chil : pick < 4 ? Boost.skip : Boost.budd;
					string title;
					string description;
					int price;
					
					// One costs 3 gems and ten cost 20.
					if (pick % 2 == 0)
					{
						title = "Buy a " + boost.title + "?";
						description = "Buying 1 " + boost.title;
						price = 3;
					}
					else
					{
						string plural = boost.title.Equals("Bonus Buddy") ? "Bonus Buddies" : boost.title + "s";
						title = "Buy " + plural + "?";
						description = "Buying 10 " + plural;
						price = 20;
					}
					
					// The confirmation code 20 + pick (20 to 25) is read only by
					// CheckConfirmation's boost cases. For example, pick 3 is ten skips, code 23,
					// price 20.
					OpenConfirmation(title, description, 20 + pick, price, "boosts", "shop_boosts_buy_" + boost.id);
				}

				// At most one sale badge is tested per frame; once one is tapped, the later
				// conditions short-circuit.
				bool buddsaletapped = Boosts.buddonsale && Extensions.CheckButton(ref Boosts.buddsale.rect, ref Boosts.buddsel, ref Boosts.budddow);
				bool chilsaletapped = !buddsaletapped && Boosts.chilonsale && Extensions.CheckButton(ref Boosts.chilsale.rect, ref Boosts.chilsel, ref Boosts.childow);
				bool skipsaletapped = !buddsaletapped && !chilsaletapped && Boosts.skiponsale && Extensions.CheckButton(ref Boosts.skipsale.rect, ref Boosts.skipsel, ref Boosts.skipdow);
				
				if (buddsaletapped || chilsaletapped || skipsaletapped)
				{
					gotoboosts = true;
					next = IDX.OFFE;

					A3.ScreenDisplay("shop_deals", buddsaletapped ? "shop_boosts_buddy_sale_button" : chilsaletapped ? "shop_boosts_chill_sale_button" : "shop_boosts_skip_sale_button");
					
					StopCoroutine("Transition");
					StartCoroutine("Transition");
				}
				
				break;
			}
			
			case IDX.GEMS:
			{
				switch (Extensions.CheckButtons(ref sel, ref dow, new Rect[] {
					Gems.doubler.area,
					Gems.small.area,
					Gems.medium.area,
					Gems.large.area,
					Gems.huge.area,
					Gems.itemonsale.rect
				}))
				{
					case 0:
					{
						// Button order matches Items indices 0 to 4, so the button index is passed
						// straight on as the item.
						if (!Account.hasdoubler) A3.TryPurchase(0, "shop_gems_" + Items.names[0]);
						break;
					}
					case 1:
					{
						A3.TryPurchase(1, "shop_gems_" + Items.names[1]);
						break;
					}
					case 2:
					{
						A3.TryPurchase(2, "shop_gems_" + Items.names[2]);
						break;
					}
					case 3:
					{
						A3.TryPurchase(3, "shop_gems_" + Items.names[3]);
						break;
					}
					case 4:
					{
						A3.TryPurchase(4, "shop_gems_" + Items.names[4]);
						break;
					}
					case 5:
					{
						A3.ScreenDisplay("shop_deals", "shop_gems_sale");
						
						gotogems = true;
						next = IDX.OFFE;

						StopCoroutine("Transition");
						StartCoroutine("Transition");
						
						break;
					}
				}
				break;
			}
			
			case IDX.COLO:
			{
				if (Confirm.open) { CheckConfirmation(); break; }
				
				// Sale badges are checked before the swatches. While any badge is held the frame
				// ends early, so the swatch beneath it is not picked as well.
				for (int i = 0; i < NCOLSM1; i++)
				{
					if (Colors.hassale[i] && Extensions.CheckButton(ref Colors.salebuttons[i].rect, ref Colors.sel[i], ref Colors.dow[i]))
					{
						// Badge i belongs to colour i + 1, hence options[i + 1] in the analytics
						// id.
						A3.ScreenDisplay("shop_deals", "shop_colors_sale_" + Colors.color_ids[Colors.options[i + 1]]);
				
						gotocolors = true;
						next = IDX.OFFE;

						StopCoroutine("Transition");
						StartCoroutine("Transition");
						return;
					}
					
					if (Colors.sel[i]) return;
				}
				
				int c = Extensions.CheckButtons(ref sel, ref dow, new Rect[] {
					Colors.colors[ 0].back.area,
					Colors.colors[ 1].back.area,
					Colors.colors[ 2].back.area,
					Colors.colors[ 3].back.area,
					Colors.colors[ 4].back.area,
					Colors.colors[ 5].back.area,
					Colors.colors[ 6].back.area,
					Colors.colors[ 7].back.area,
					Colors.colors[ 8].back.area,
					Colors.colors[ 9].back.area,
					Colors.colors[10].back.area,
					Colors.colors[11].back.area,
					Colors.colors[12].back.area,
					Colors.colors[13].back.area,
					Colors.colors[14].back.area,
				});
				
				if (c >= 0)
				{
					// The colour index itself becomes the confirmation code, which is below NCOLS,
					// with a fixed price of 15 gems.
					if (Colors.colors[c].locked) OpenConfirmation("Unlock this color?", "Unlocking a color", c, 15, "colors", "shop_colors_" + Colors.color_ids[Colors.options[c]]);
					else SetColor(c);
				}
				break;
			}
			
			case IDX.OFFE:
			{
				// Acts on the first deal whose Check reports a tap, one per frame. A negative
				// dealidx is a house ad handled by Purchase; anything else is a store item.
				foreach (Deal d in Offers.deals) if (d.Check()) { if (d.dealidx < 0) Purchase(d.dealidx); else A3.TryPurchase(d.dealidx, "shop_deals_" + Items.names[d.dealidx]); break; }
				break;
			}
			
			case IDX.STAT:
			{
				int r = Stat.t.arrows.Check();

				if (Input.GetKeyDown(KeyCode.LeftArrow) || r == 0)
				{
					int n = Account.stats.Count;
					string[] v = new string[Account.stats.Count];
					Account.stats.Keys.CopyTo(v, 0);
					// Adding n - 1 instead of subtracting 1 keeps the modulo non-negative: with
					// four keys, left from index 0 gives (0 + 3) % 4 = 3.
					Stat.toidx = v[(Extensions.IndexOf(v, Stat.toidx) + (n - 1)) % n];
					
					StopCoroutine("Transition");
					StartCoroutine("Transition");
					
					break;
				}
				else if (Input.GetKeyDown(KeyCode.RightArrow) || r == 1)
				{
					int n = Account.stats.Count;
					string[] v = new string[Account.stats.Count];
					Account.stats.Keys.CopyTo(v, 0);
					Stat.toidx = v[(Extensions.IndexOf(v, Stat.toidx) + 1) % n];
					
					StopCoroutine("Transition");
					StartCoroutine("Transition");

					break;
				}
				
				// Dot r selects the r-th key in the dictionary's enumeration order, which is the
				// same order Draw uses for the dots.
				r = Extensions.CheckButtons(ref Stat.psel, ref Stat.pdow, new Rect[] {
					Stat.t.pagecounter[0].rect,
					Stat.t.pagecounter[1].rect,
					Stat.t.pagecounter[2].rect,
					Stat.t.pagecounter[3].rect
				});
				
				if (r >= 0)
				{
					string[] keys = new string[Account.stats.Count];
					Account.stats.Keys.CopyTo(keys, 0);
					Stat.toidx = keys[r];
					
					StopCoroutine("Transition");
					StartCoroutine("Transition");
				}
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Yes is index 0 and No is index 1. Confirm.idx is -1 for the can't-afford prompt, 0 to 14 for
	/// a colour and 20 to 25 for boosts.
	/// </summary>
	private void CheckConfirmation()
	{
		switch (Extensions.CheckButtons(ref sel, ref dow, new Rect[] {
			Confirm.yesbutton.area,
			Confirm.nobutton.area
		}))
		{
			case 0:
			{
				if (Confirm.idx == -1)
				{
					// Records where the buy-gems prompt came from so Back from Gems returns to
					// Boosts or Colors.
					gotoboosts = idx == IDX.BOOS;
					gotocolors = idx == IDX.COLO;
					next = IDX.GEMS;
					A3.ScreenDisplay("shop_gems", "shop_" + (idx == IDX.BOOS ? "boosts" : "colors") + "_out_of_gems_buy_button");
					
					StopCoroutine("Transition");
					StartCoroutine("Transition");

					CloseConfirmation();
					break;
				}
				
				// One request id ties together the items flowing in and the gems flowing out for
				// this purchase.
				Guid guid = Guid.NewGuid();
				string requestId = guid.ToString();

				if (Confirm.idx < NCOLS)
				{
					// Buying the featured colour with gems retires the slot-2 deal in the same way
					// as buying the deal, matching Give's cases 16, 18, 17, 25 and 26.
					switch (Confirm.idx)
					{
						case 2:
						{
							if (Offers.deals[2].dealidx == Items.BLUEDEAL)
							{
								if (Colors.colors[6].locked)
								{
									Offers.deals[2] = new SkyBlueColorDeal();
								}
								else
								{
									Offers.deals[2] = new BigGemDeal();
								}
							}

							break;
						}

						case 3:
						{
							if (Offers.deals[2].dealidx == Items.GREENDEAL)
							{
								if (Colors.colors[7].locked)
								{
									Offers.deals[2] = new PineGreenColorDeal();
								}
								else
								{
									Offers.deals[2] = new BigBoostTypeDeal(Items.BUDDYDEAL2, Boost.budd);
								}
							}

							break;
						}

						case 4:
						{
							if (Offers.deals[2].dealidx == Items.PURPLEDEAL)
							{
								Offers.deals[2] = new BigBoostTypeDeal(Items.CHILLDEAL2, Boost.chil);
							}

							break;
						}

						case 6:
						{
							if (Offers.deals[2].dealidx == Items.BLUEDEAL2)
							{
								Offers.deals[2] = new BigGemDeal();
							}

							break;
						}

						case 7:
						{
							if (Offers.deals[2].dealidx == Items.GREENDEAL2)
							{
								Offers.deals[2] = new BigBoostTypeDeal(Items.BUDDYDEAL2, Boost.budd);
							}

							break;
						}
					}

					// Adding 2^idx sets the colour's bit; this relies on the bit being clear,
					// which holds because only locked colours open this popup.
					Account.colorsunlocked += (int) Mathf.Pow(2, Confirm.idx);
					Colors.colors[Confirm.idx].locked = false;
					
					SetColor(Confirm.idx);
					
					if (Offers.deals[2].dealidx == Items.MEGADEAL || Offers.deals[2].dealidx == Items.COLORSDEAL)
					{
						int tc = 1;
				
						for (int i = 1; i < NCOLS; i++)
						{
							if (!Colors.colors[i].locked) tc += 1;
						}
				
						// Uses the same three-purchased-colours threshold as
						// SetDealsForAppropriateDay to swap the mega or all-colours deal.
						if (tc >= 4) Offers.deals[2] = (Offers.deals[2].dealidx == Items.MEGADEAL) ? (Deal) new BigGemDeal() : (Deal) new BigPackDeal();
					}

					A3.FlowInColors("shop_colors_purchase_" + Colors.color_ids[Colors.options[Confirm.idx]], Colors.color_ids[Colors.options[Confirm.idx]], requestId);
					A3.ScreenDisplay("shop_colors", "shop_colors_confirm_popup_yes_button");
				}
				else
				{
					switch (Confirm.idx)
					{
						case 20:
						{
							Account.chills += 1;
							A3.FlowInBoosts("shop_boosts_buy_chill", "chills", "boost_chill", 1, requestId); break;
						}
						case 21:
						{
							Account.chills += 10;
							A3.FlowInBoosts("shop_boosts_buy_chill", "chills", "boost_chill", 10, requestId); break;
						}
						case 22:
						{
							Account.skips += 1;
							A3.FlowInBoosts("shop_boosts_buy_skip", "skips", "boost_skip", 1, requestId); break;
						}
						case 23:
						{
							Account.skips += 10;
							A3.FlowInBoosts("shop_boosts_buy_skip", "skips", "boost_skip", 10, requestId); break;
						}
						case 24:
						{
							Account.buddies += 1;
							A3.FlowInBoosts("shop_boosts_buy_buddy", "buddies", "boost_buddy", 1, requestId); break;
						}
						case 25:
						{
							Account.buddies += 10;
							A3.FlowInBoosts("shop_boosts_buy_buddy", "buddies", "boost_buddy", 10, requestId); break;
						}
					}
					
					// Refreshes the counts in all three boxes and, when the game UI exists, the
					// in-game boost counters too.
					Boosts.budd.ChangeLeft();
					Boosts.skip.ChangeLeft();
					Boosts.chil.ChangeLeft();
					
					if (GameUI.Item.boardskip != null)
					{
						GameUI.Item.boardskip.count.val = Account.skips.ToString();
						GameUI.Item.bonusbuddy2.count.val = GameUI.Item.bonusbuddy.count.val = Account.buddies.ToString();
						GameUI.Item.chillout.count.val = Account.chills.ToString();
					}

					A3.ScreenDisplay("shop_boosts", "shop_boosts_confirm_popup_yes_button");
				}

				A3.FlowOutGems(Confirm.idx < NCOLS ? "color_purchase" : "boost_purchase", "shop_" + (Confirm.idx < NCOLS ? "colors" : "boosts"), Confirm.price, requestId);
				// Gems are deducted only after the grant. Affordability was checked when the popup
				// opened.
				Account.gems -= Confirm.price;
				CloseConfirmation();
				break;
			}
			
			case 1:
			{
				string t = (idx == IDX.BOOS) ? "boosts" : "colors";
				A3.ScreenDisplay("shop_" + t, "shop_" + t + "_confirm_popup_no_button");
				CloseConfirmation();
				break;
			}
		}
	}
	
	/// <summary>
	/// Applies the theme colour from the picker's col value and moves the selected mark. The old
	/// Account.color is deselected before it is overwritten. The parameter hides the static idx
	/// field.
	/// </summary>
	private static void SetColor(int idx)
	{
		Const.SetColor(Extensions.ToColor(Const.colr[Colors.colors[idx].col]));
		
		Colors.colors[Account.color].selected = false;
		Account.color = idx;
		Colors.colors[idx].selected = true;
	}
	
	/// <summary>
	/// Checks the price against Account.gems here. When gems fall short it shows the buy-gems
	/// prompt instead, which has code -1 and no price. Otherwise the description gains the cost, so
	/// "Buying 1 X" becomes "Buying 1 X will cost 3 Gems".
	/// </summary>
	void OpenConfirmation(string title, string description, int idx, int price, string type, string screen_previous_nav_action)
	{
		float width = Screen.width;
		float height = Const.height;
		
		if (Account.gems < price)
		{
			A3.ScreenDisplay("shop_" + type + "_confirm_popup_no_gems", screen_previous_nav_action);
			OpenBuyGemConfirmation();
		}
		else
		{
			A3.ScreenDisplay("shop_" + type + "_confirm_popup", screen_previous_nav_action);
			
			description += " will cost " + price + " Gems";
			Confirm.price = price;
			Confirm.title = new PoeText(new Rect(width * 0.1f, height * 0.35f, width * 0.8f, height * 0.125f), title, 0.7f);
			Confirm.description = new RobText(new Rect(width * 0.1f, height * 0.475f, width * 0.8f, height * 0.075f), description, 0.55f);
			Confirm.idx = idx;
			
			Confirm.open = true;

			HOTween.To(this, 1.0f, new TweenParms().Prop("confirm", 1.0f).Ease(EaseType.EaseOutElastic));
		}
	}
	
	void OpenBuyGemConfirmation()
	{
		float width = Screen.width;
		float height = Const.height;
		
		Confirm.title = new PoeText(new Rect(width * 0.1f, height * 0.35f, width * 0.8f, height * 0.125f), "You can't afford that!", 0.7f);
		Confirm.description = new RobText(new Rect(width * 0.1f, height * 0.475f, width * 0.8f, height * 0.075f), "Do you want to buy more gems?", 0.55f);
		Confirm.idx = -1;
		
		Confirm.open = true;
		
		HOTween.To(this, 1.0f, new TweenParms().Prop("confirm", 1.0f).Ease(EaseType.EaseOutElastic));
	}
	
	/// <summary>
	/// Input returns to the screen at once, while the half-second tween lets Draw shrink the popup
	/// away.
	/// </summary>
	void CloseConfirmation()
	{
		Confirm.open = false;
		
		HOTween.To(this, 0.5f, new TweenParms().Prop("confirm", 0.0f).Ease(EaseType.EaseOutExpo));
	}
	
	/// <summary>
	/// next is assigned before the restart so its setter has prepared the sale badges for the
	/// target screen.
	/// </summary>
	void TransitionTo(int idx_to)
	{
		next = idx_to;
		StopCoroutine("Transition");
		StartCoroutine("Transition");
	}
	
	/// <summary>
	/// Stops any running close and any tweens on the shop, then forces p to 1. It shrinks the
	/// widgets in steps of 0.05 s, swaps idx, then grows them again in steps of 0.1 s. Until the
	/// swap, Draw keeps painting the old screen as it shrinks.
	/// </summary>
	IEnumerator Transition()
	{
		int idx_at_beginning = idx;
		
		StopCoroutine("CloseCoroutine");
		
		HOTween.Kill(instance);
		if (instance.p < 1)
		{
			instance.p = 1;
		}
		
		instance.CloseOther("p1");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p2");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p3");
		if (idx == IDX.STAT && next != IDX.STAT) HOTween.To(instance, 1, new TweenParms().Prop("pstats", 0).Ease(EaseType.EaseOutExpo));
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p4");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p5");
		yield return new WaitForSeconds(0.05f);
		instance.CloseOther("p6");
		
		bool showstats = false;
		
		// Moving between two stats pages switches Stat.idx while the values are hidden and fades
		// the stripes in only if they are not fully shown. Entering from another screen rebuilds
		// all stats texts first.
		if (next == IDX.STAT)
		{
			//transition to the new stats
			if (idx == IDX.STAT)
			{
				Stat.idx = Stat.toidx;
				showstats = pstats < 1;
			}
			else
			{
				showstats = true;
				GetUpdatedStats();
			}
		}
		
		// p7 to p9 are in use only on the menu, so they are shrunk only when leaving it.
		if (idx == IDX.MENU)
		{
			yield return new WaitForSeconds(0.05f);
			instance.CloseOther("p7");
			yield return new WaitForSeconds(0.05f);
			instance.CloseOther("p8");
			yield return new WaitForSeconds(0.05f);
			instance.CloseOther("p9");
		}
		
		if (next == IDX.OFFE)
		{
			// Random.Range with int bounds excludes the upper one, so i runs from 1 to
			// adnames.Length - 1. The paid names get "$2.99" and the others "FREE". For example, i
			// = 2 ("Gold") gives cost "$2.99" and deal index -3.
			int i = UnityEngine.Random.Range(1, adnames.Length);
			string cost = "FREE";
			switch (adnames[i])
			{
				case "Animals": case "VennDogs": case "VennCats": case "VennSkylines": case "Gold": { cost = "$2.99"; break; }
			}
			Offers.deals[4] = new HouseAd(adnames[i], cost, -1 - i);
		}

		yield return new WaitForSeconds(0.1f);
		idx = next;
		instance.OpenOther("p1");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p2");
		
		if (showstats)
		{
			HOTween.To(instance, 1, new TweenParms().Prop("pstats", 1).Ease(EaseType.EaseOutExpo).OnComplete(delegate() { pstats = 1; }));
		}
		
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p3");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p4");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p5");
		yield return new WaitForSeconds(0.1f);
		instance.OpenOther("p6");
		
		if (idx == IDX.MENU)
		{
			yield return new WaitForSeconds(0.1f);
			instance.OpenOther("p7");
			yield return new WaitForSeconds(0.1f);
			instance.OpenOther("p8");
			yield return new WaitForSeconds(0.1f);
			instance.OpenOther("p9");
		}
	}
	
	/// <summary>
	/// Immediate-mode drawing. Each widget is scaled by its stagger value around its own centre.
	/// The one-bool PinchAndDraw overload is not part of this class. The two-bool overload resets
	/// GUI.matrix to identity afterwards.
	/// </summary>
	public static void Draw()
	{
		if (instance == null || instance.p == 0) return;

		Extensions.DrawBackWithDivider(instance.p);
		
		// The back button uses the smaller of p1 and p6, so it appears last on open and goes first
		// on close.
		PinchAndDraw(Mathf.Min(instance.p1, instance.p6), backbutton.midp, backbutton.Draw, backbuttondown);

		switch (idx)
		{
			case IDX.MENU:
			{
				PinchAndDraw(instance.p1, Menu.title.midp, Menu.title.Draw);
				PinchAndDraw(instance.p2, Menu.subtitle.midp, Menu.subtitle.Draw);
				PinchAndDraw(instance.p3, Menu.boosts.midp, Menu.boosts.Draw, dow && sel == 0);
				PinchAndDraw(instance.p4, Menu.gems.midp, Menu.gems.Draw, dow && sel == 1);
				PinchAndDraw(instance.p5, Menu.colors.midp, Menu.colors.Draw, dow && sel == 2);
				PinchAndDraw(instance.p6, Menu.offers.midp, Menu.offers.Draw, dow && sel == 3);
				PinchAndDraw(instance.p7, Menu.stats.midp, Menu.stats.Draw, dow && sel == 4);
				PinchAndDraw(instance.p8, Menu.home.midp, Menu.home.Draw, dow && sel == 5);
				
				home.Draw(false);
				
				break;
			}
		
			case IDX.BOOS:
			{
				PinchAndDraw(instance.p1, Boosts.title.midp, Boosts.title.Draw);

				PinchAndDraw(instance.p1, Boosts.chil.midp, Boosts.chil.Draw, !Confirm.open && dow && sel == 0, !Confirm.open && dow && sel == 1);
				PinchAndDraw(instance.p2, Boosts.skip.midp, Boosts.skip.Draw, !Confirm.open && dow && sel == 2, !Confirm.open && dow && sel == 3);
				PinchAndDraw(instance.p3, Boosts.budd.midp, Boosts.budd.Draw, !Confirm.open && dow && sel == 4, !Confirm.open && dow && sel == 5);
				
				if (Boosts.chilonsale)
				{
					// The pinch is applied before PinchAndDraw, so it combines with that call's
					// stagger scale while the badge is held.
					if (Boosts.childow) GUIUtility.ScaleAroundPivot(Const.pinch, Boosts.chilsalemidp);
					PinchAndDraw(instance.p4, Boosts.chilsalemidp, Boosts.chilsale.Draw, Boosts.childow);
				}
				
				if (Boosts.skiponsale)
				{
					if (Boosts.skipdow) GUIUtility.ScaleAroundPivot(Const.pinch, Boosts.skipsalemidp);
					PinchAndDraw(instance.p5, Boosts.skipsalemidp, Boosts.skipsale.Draw, Boosts.skipdow);
				}
				
				if (Boosts.buddonsale)
				{
					if (Boosts.budddow) GUIUtility.ScaleAroundPivot(Const.pinch, Boosts.buddsalemidp);
					PinchAndDraw(instance.p6, Boosts.buddsalemidp, Boosts.buddsale.Draw, Boosts.budddow);
				}
				
				break;
			}
		
			case IDX.GEMS:
			{
				PinchAndDraw(instance.p1, Gems.title.midp, Gems.title.Draw);
				
				float[] ps = new float[] { instance.p1, instance.p2, instance.p3, instance.p4, instance.p5 };
				
				if (Account.hasdoubler)
				{
					PinchAndDraw(ps[0], Gems.buttons[0].midp, Gems.buttons[0].DrawFaded);
				}
				else
				{
					PinchAndDraw(ps[0], Gems.buttons[0].midp, Gems.buttons[0].Draw, dow && sel == 0);
				}
				
				for (int i = 1; i < 5; i++) PinchAndDraw(ps[i], Gems.buttons[i].midp, Gems.buttons[i].Draw, dow && sel == i);
				
				if (dow && sel == 5)
				{
					GUIUtility.ScaleAroundPivot(Const.pinch, Gems.itemonsalemidp);
					PinchAndDraw(instance.p6, Gems.itemonsalemidp, Gems.itemonsale.Draw, true);
					GUI.matrix = Matrix4x4.identity;
				}
				else PinchAndDraw(instance.p6, Gems.itemonsalemidp, Gems.itemonsale.Draw);
				
				break;
			}
		
			case IDX.COLO:
			{
				PinchAndDraw(instance.p1, Colors.title.midp, Colors.title.Draw);
				
				// A fixed mix of p1 to p6 per grid slot makes the swatches pop in out of order.
				float[] ps = new float[] {
					instance.p2, instance.p1, instance.p6,
					instance.p4, instance.p3, instance.p5,
					instance.p2, instance.p3, instance.p4,
					instance.p2, instance.p5, instance.p3,
					instance.p6, instance.p2, instance.p4
				};
				
				for (int i = 0; i < NCOLS; i++)
				{
					PinchAndDraw(ps[i], Colors.colors[i].midp, Colors.colors[i].Draw, !Confirm.open && dow && sel == i);
				}
				
				for (int i = 0; i < NCOLSM1; i++)
				{
					if (Colors.hassale[i])
					{
						if (Colors.dow[i]) GUIUtility.ScaleAroundPivot(Const.pinch, Colors.midp[i]);
						PinchAndDraw(ps[i], Colors.midp[i], Colors.salebuttons[i].Draw, Colors.dow[i]);
					}
				}
				break;
			}
			
			case IDX.OFFE:
			{
				PinchAndDraw(instance.p1, Offers.title.midp, Offers.title.Draw);
				
				int n = 0;
				float[] ps = new float[] { instance.p1, instance.p2, instance.p3, instance.p4, instance.p5, instance.p6 };
				
				foreach (Deal d in Offers.deals)
				{
					// Deals draw in array order: n indexes both the stagger scales and Deal.midp.
					PinchAndDraw(ps[n], Deal.midp[n++], d.Draw);
				}
				
				break;
			}
			
			case IDX.STAT:
			{
				Stat.T statT = Stat.t;
				Stat.R statR = Stat.r[Stat.idx];
				
				// The stripes fade with pstats; GUI.color is then reset to the base colour for the
				// rest of the drawing.
				GUI.color = new Color(0.93f, 0.93f, 0.93f, instance.pstats);
				statT.s0.Draw();
				statT.s1.Draw();
				GUI.color = Const.colr[0];
				
				Const.overlaydiv.Draw();
				
				statT.arrows.Draw();
				
				PinchAndDraw(instance.p1, statT.score.midp, statT.score.DrawLeft);
				PinchAndDraw(instance.p2, statT.words.midp, statT.words.DrawLeft);
				PinchAndDraw(instance.p3, statT.longest.midp, statT.longest.DrawLeft);
				PinchAndDraw(instance.p4, statT.games.midp, statT.games.DrawLeft);
				
				PinchAndDraw(instance.p1, statR.title.midp, statR.title.Draw);
				PinchAndDraw(instance.p1, statR.score.midp, statR.score.Draw);
				PinchAndDraw(instance.p2, statR.words.midp, statR.words.DrawRight);
				PinchAndDraw(instance.p3, statR.longest.midp, statR.longest.DrawRight);
				PinchAndDraw(instance.p4, statR.games.midp, statR.games.DrawRight);
				
				int i = 0;
				foreach (string s in Account.stats.Keys)
				{
					// The dot of the target page draws at 0.9 alpha, a pressed dot draws fully
					// opaque and the others draw at 0.4.
					if (Stat.toidx == s) statT.pagecounter[i].DrawAlpha(0.9f);
					else if (Stat.pdow && Stat.psel == i) statT.pagecounter[i].Draw();
					else statT.pagecounter[i].DrawAlpha(0.4f);
					i++;
				}
				
				break;
			}
		}
		
		Const.counter.Draw(true, true);
		
		// The screen is dimmed by confirm and the popup is scaled around its centre. Because
		// PinchAndDraw resets GUI.matrix, the saved matrix c is restored after each part so the
		// popup scale keeps applying.
		if (instance.confirm > 0)
		{
			Extensions.DrawOverlay(instance.confirm);
			GUIUtility.ScaleAroundPivot(new Vector2(instance.confirm, instance.confirm), Confirm.popup.midp);
			
			Confirm.popup.Draw();
			
			Matrix4x4 c = GUI.matrix;
			Confirm.title.Draw();
			GUI.matrix = c;
			
			Confirm.description.Draw();
			GUI.matrix = c;
			
			PinchAndDraw(1, Confirm.yesbutton.midp, Confirm.yesbutton.Draw, Confirm.open && dow && sel == 0);
			GUI.matrix = c;
			
			PinchAndDraw(1, Confirm.nobutton.midp, Confirm.nobutton.Draw, Confirm.open && dow && sel == 1);
		}
	}
	
	/// <summary>
	/// All element scales start at 0. p starts at a tiny nonzero value so Draw, which returns when
	/// p is 0, begins painting at once. Elements then grow with delays from 0.3 s to 0.8 s, and up
	/// to 1.1 s on the menu. Assigning next prepares the sale badges for the first screen.
	/// </summary>
	public static void Open(int switchto, int from)
	{
		instance.StopCoroutine("CloseCoroutine");
		if (!Const.counter.visible) Const.counter.Appear();
		if (HOTween.IsTweening(instance)) HOTween.Kill(instance);
		instance.p = 0.001f;
		instance.p1 = instance.p2 = instance.p3 = instance.p4 = instance.p5 = instance.p6 = instance.p7 = instance.p8 = instance.p9 = 0;
		isfrom = from;
		idx = next = switchto;
		// Only a shop opened on the menu keeps a breadcrumb back to it; all the others are
		// cleared.
		gotomenu = switchto == IDX.MENU;
		gotodeals = gotogems = gotocolors = gotoboosts = iscallout = false;
		instance.Tween(1);
		open = true;
		
		instance.OpenOther("p1", 0.3f);
		instance.OpenOther("p2", 0.4f);
		instance.OpenOther("p3", 0.5f);

		instance.OpenOther("p4", 0.6f);
		instance.OpenOther("p5", 0.7f);
		instance.OpenOther("p6", 0.8f);
		
		if (idx == IDX.MENU)
		{
			instance.OpenOther("p7", 0.9f);
			instance.OpenOther("p8", 1);
			instance.OpenOther("p9", 1.1f);
		}
	}
	
	public static void Close(bool goinghome = false)
	{
		Ads.Interstitial();

		if (!goinghome)
		{
			// The gem counter is faded when leaving for a game-related caller or while Information
			// is open, and left alone when going home.
			if (Information.open || (isfrom == 3 || isfrom == 1 || isfrom == 5 || isfrom == 11 || isfrom == 0)) Const.counter.Fade();
		}
		
		if (HOTween.IsTweening(instance))
		{
			HOTween.Kill(instance);
		}
		// Forcing full size first makes CloseCoroutine shrink from the same starting point even if
		// opening or a transition was midway.
		instance.p = instance.p1 = instance.p2 = instance.p3 = instance.p4 = instance.p5 = instance.p6 = 1;
		instance.StopCoroutine("Transition");
		instance.StartCoroutine("CloseCoroutine");
		open = false;
	}
	
	/// <summary>
	/// Shrinks elements one by one at 0.1 s intervals, then tweens the whole overlay out. The extra
	/// menu stagger values follow only if the current screen is the menu.
	/// </summary>
	public IEnumerator CloseCoroutine()
	{
		CloseOther("p1");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p2");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p3");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p4");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p5");
		yield return new WaitForSeconds(0.1f);
		CloseOther("p6");
		Tween(0);
		
		if (idx == IDX.MENU)
		{
			yield return new WaitForSeconds(0.1f);
			CloseOther("p7");
			yield return new WaitForSeconds(0.1f);
			CloseOther("p8");
			yield return new WaitForSeconds(0.1f);
			CloseOther("p9");
		}
	}
	
	/// <summary>
	/// Two passes over Account.stats in the same enumeration order: the first copies the values
	/// into arrays, the second builds each mode's texts. stat_titles is indexed by position, so the
	/// keys must come in RUSH, Casual 5, Casual 10, Casual 15 order, and there can be at most four.
	/// </summary>
	void GetUpdatedStats()
	{
		int n = Account.stats.Count;
		int[] hs = new int[n];
		int[] ws = new int[n];
		int[] gs = new int[n];
		string[] lw = new string[n];
		
		Stats stats;
		int i = 0;
		
		foreach (KeyValuePair<string, Stats> p in Account.stats)
		{
			stats = p.Value;
			hs[i] = stats.highscore;
			ws[i] = stats.words;
			gs[i] = stats.games;
			lw[i] = stats.longest;
			i++;
		}
		
		float x0;
		float w0;
		Stat.R statr;
		float width = Screen.width;
		float height = Const.height;
		x0 = width * 0.5f;
		w0 = width * 0.3f;
		i = 0;
		
		foreach (string s in Account.stats.Keys)
		{
			statr = Stat.r[s];
			statr.title = new PoeText(new Rect(0, 0, Screen.width, Const.overlaydiv.rect.y), stat_titles[i], 0.7f);
			statr.score = new Digits(hs[i], x0, height * 0.205f, w0, height * 0.11f);
			statr.words = new RobText(new Rect(x0, height * 0.35f, w0, height * 0.18f), ws[i].ToString(), 0.8f);
			statr.longest = new RobText(new Rect(x0, height * 0.53f, w0, height * 0.18f), lw[i], 0.8f);
			statr.games = new RobText(new Rect(x0, height * 0.71f, w0, height * 0.18f), gs[i].ToString(), 0.8f);
			i++;
		}
	}
	
	static string[] stat_titles = new string[] {
		"RUSH Stats",
		"Casual 5 Stats",
		"Casual 10 Stats",
		"Casual 15 Stats",
	};
	
	/// <summary>
	/// Only sources 8 and 6 have a callout to close; any other source does nothing.
	/// </summary>
	private static void CloseCallout()
	{
		if (isfrom == 8) Finished.CloseCallout();
		else if (isfrom == 6) Intermediate.CloseCallout();
	}
	
	/// <summary>
	/// Prepares sale badges for the target screen. Entering Boosts refreshes the counts, then marks
	/// badges from the slot-1 and slot-2 deals. Example Tuesday: slot 1 is BUDDYDEAL, which marks
	/// buddies, and slot 2 is BLUEDEAL, which marks chill because chill is not yet marked. Only the
	/// first matching slot-2 colour branch applies.
	/// </summary>
	private static int next { get { return _next; } set {
		_next = value;
		
		if (value == IDX.BOOS)
		{
			Boosts.budd.ChangeLeft();
			Boosts.skip.ChangeLeft();
			Boosts.chil.ChangeLeft();
			
			Boosts.buddonsale = Boosts.skiponsale = Boosts.chilonsale = false;
			
			if (Offers.deals[2].dealidx == Items.PACKDEAL3 || Offers.deals[2].dealidx == Items.STARTERDEAL || Offers.deals[2].dealidx == Items.MEGADEAL)
			{
				Boosts.buddonsale = Boosts.skiponsale = Boosts.chilonsale = true;
			}
			else if (Offers.deals[1].dealidx == Items.PACKDEAL1 || Offers.deals[1].dealidx == Items.PACKDEAL2)
			{
				Boosts.buddonsale = Boosts.skiponsale = Boosts.chilonsale = true;
			}
			else if (Offers.deals[1].dealidx == Items.CHILLDEAL)
			{
				Boosts.chilonsale = true;
			}
			else if (Offers.deals[1].dealidx == Items.SKIPDEAL)
			{
				Boosts.skiponsale = true;
			}
			else if (Offers.deals[1].dealidx == Items.BUDDYDEAL)
			{
				Boosts.buddonsale = true;
			}
			
			if (!Boosts.chilonsale && (Offers.deals[2].dealidx == Items.BLUEDEAL || Offers.deals[2].dealidx == Items.BLUEDEAL2 || Offers.deals[2].dealidx == Items.CHILLDEAL2))
			{
				Boosts.chilonsale = true;
			}
			else if (!Boosts.skiponsale && (Offers.deals[2].dealidx == Items.GREENDEAL || Offers.deals[2].dealidx == Items.SKIPDEAL2 || Offers.deals[2].dealidx == Items.GREENDEAL2))
			{
				Boosts.skiponsale = true;
			}
			else if (!Boosts.buddonsale && (Offers.deals[2].dealidx == Items.PURPLEDEAL || Offers.deals[2].dealidx == Items.BUDDYDEAL2))
			{
				Boosts.buddonsale = true;
			}
		}
		else if (value == IDX.COLO)
		{
			// Colour badges are cleared, then the all-colours and mega deals badge every locked
			// colour. Single-colour deals badge colour index minus one, so BLUEDEAL sets
			// hassale[1], which is colour 2.
			for (int i = 0; i < NCOLSM1; i++) Colors.hassale[i] = false;
			
			if (Offers.deals[2].dealidx == Items.COLORSDEAL || Offers.deals[2].dealidx == Items.MEGADEAL)
			{
				for (int i = 0; i < NCOLSM1; i++) Colors.hassale[i] = Colors.colors[i + 1].locked;
			}
			else switch (Offers.deals[2].dealidx)
			{
				case Items.BLUEDEAL: Colors.hassale[1] = true; break;
				case Items.BLUEDEAL2: Colors.hassale[5] = true; break;
				case Items.GREENDEAL: Colors.hassale[2] = true; break;
				case Items.GREENDEAL2: Colors.hassale[6] = true; break;
				case Items.PURPLEDEAL: Colors.hassale[3] = true; break;
			}
		}
	}}
	
	/// <summary>
	/// Draws nothing at scale 0, draws unscaled at 1, and otherwise scales around the pivot first.
	/// It always leaves GUI.matrix at identity, discarding any matrix the caller had set.
	/// </summary>
	private static void PinchAndDraw(float scale, Vector2 pivot, Func2BParm func, bool highlightedbutton1, bool highlightedbutton2)
	{
		if (scale == 0) return;
		if (scale == 1)
		{
			func(highlightedbutton1, highlightedbutton2);
			GUI.matrix = Matrix4x4.identity;
		}
		else
		{
			GUIUtility.ScaleAroundPivot(new Vector2(scale, scale), pivot);
			func(highlightedbutton1, highlightedbutton2);
			GUI.matrix = Matrix4x4.identity;
		}
	}
	
	/// <summary>
	/// Returns -1 until the inventory query has stored prices, or for an unknown product; otherwise
	/// the store price string converted by Extend.Money.
	/// </summary>
	public static float GetItemPrice(string product_id)
	{
		if (Items.prices_by_name != null && Items.prices_by_name.ContainsKey(product_id)) return Extend.Money(Items.prices_by_name[product_id]);
		return -1;
	}
	
	public static void Purchase(int item, Action callback = null)
	{
		// Negative items are house ads: -1 opens a fixed page, and any other value opens
		// adnames[-item - 1], so -3 maps to index 2. Non-negative items start a store purchase
		// only once billing is ready; the callback is stored either way.
		if (item < 0)
		{
			if (item == -1) Application.OpenURL("http://www.amazon.com/PelmeBex-61000-Lexigo-RUSH-Card/dp/B00LOQWE44");
			else Ads.OpenUrl(adnames[-item - 1]);
		}
		else
		{
			if (callback != null) GiveCallback = callback; else GiveCallback = null;
			if (ready) GoogleIAB.purchaseProduct(Items.names[item]);
		}
	}
	
	public static int GetIndex(string itemname)
	{
		for (int i = 0; i < Items.names.Length; i++)
		{
			if (Items.names[i].Equals(itemname)) return i;
		}
		return -1;
	}
	
	/// <summary>
	/// Names not found in Items.names are ignored.
	/// </summary>
	public static void Give(string itemname)
	{
		for (int i = 0; i < Items.names.Length; i++)
		{
			if (Items.names[i].Equals(itemname)) { Give(i); return; }
		}
	}
	
	public static void Give(int item)
	{
		// The stored callback runs before the ownership check, so it also runs when an owned item
		// is skipped.
		if (GiveCallback != null) GiveCallback();
		
		bool cons = false;
		
		for (int i = 0; i < Items.consumables.Length; i++)
		{
			if (item == Items.consumables[i])
			{
				cons = true;
				break;
			}
		}
		
		// A non-consumable already recorded for the account grants nothing again; consumables pass
		// on every call.
		if (!cons && Account.hasShopItem(Items.names[item])) return;
		
		string requestId;
		Guid guid = Guid.NewGuid();
		requestId = guid.ToString();
		
		int g = 0;
		int c = 0;
		int s = 0;
		int b = 0;
		
		switch (item)
		{
			// Both the doubler and the x2 deal only set the flag and swap a doubler offer for
			// GemDeal(7); the return skips the reward step at the end.
			case 5: case 0: // doubler
			{
				if (iscallout)
				{
					if (isfrom == 9) Prize.CloseCallout();
					else Finished.CloseCallout();
				}

				Account.hasdoubler = true;
				Shop.Gems.doubler.Disable();
				
				if (Offers.deals[0] is DoublerDeal) Offers.deals[0] = new GemDeal(7);
				
				return;
			}
			case 1: g = 15; break;
			case 2: g = 50; break;
			case 3: g = 150; break;
			case 4: g = 500; break;
			case 6: g = 20; if (iscallout) Intermediate.CloseCallout(); break;
			case 7: g = 75; if (iscallout) Intermediate.CloseCallout(); break;
			case 8: g = 250; if (iscallout) Intermediate.CloseCallout(); break;
			case 9: g = 1000; break;
			case 10: s = 20; if (iscallout) CloseCallout(); break;
			case 11: b = 20; if (iscallout) CloseCallout(); break;
			case 12: c = 20; if (iscallout) CloseCallout(); break;
			// These three close the source callout whether or not iscallout is set.
			case 27: b = 15; CloseCallout(); break;
			case 28: c = 15; CloseCallout(); break;
			case 29: s = 15; CloseCallout(); break;
			case 13: { int ts = 5; c = ts; b = ts; s = ts; break; }
			case 14: { int ts = 20; c = ts; b = ts; s = ts; break; }
			case 15:
			{
				g = 50;
				int ts = 5;
				c = ts;
				b = ts;
				s = ts;

				if (Offers.deals[2] is StarterDeal) Offers.deals[2] = new BigPackDeal();
				
				// Recording the starter deal stops SetDealsForAppropriateDay from offering it
				// again.
				Account.addShopItem(Items.names[item]);
				break;
			}
			case 16:
			{
				// Each colour deal grants only while its colour is still locked. The added value
				// is that colour's bit: 4 = 2^2, 16 = 2^4, 8 = 2^3, 64 = 2^6 and 128 = 2^7.
				if (Colors.colors[2].locked)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[2]], requestId);
					
					g = c = 20;
					Account.colorsunlocked += 4;
					Colors.colors[2].locked = false;
					
					if (Offers.deals[2] is BlueColorDeal)
					{
						if (Colors.colors[6].locked) Offers.deals[2] = new SkyBlueColorDeal();
						else Offers.deals[2] = new BigGemDeal();
					}
				}
				
				break;
			}
			case 17:
			{
				if (Colors.colors[4].locked)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[4]], requestId);
					
					g = b = 20;
					Account.colorsunlocked += 16;
					Colors.colors[4].locked = false;
					
					if (Offers.deals[2] is PurpleColorDeal)
					{
						Offers.deals[2] = new BigBoostTypeDeal(Items.CHILLDEAL2, Boost.chil);
					}
				}
				
				break;
			}
			case 18:
			{
				if (Colors.colors[3].locked)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[3]], requestId);
					
					g = s = 20;
					Account.colorsunlocked += 8;
					Colors.colors[3].locked = false;
					
					if (Offers.deals[2] is GreenColorDeal)
					{
						if (Colors.colors[7].locked) Offers.deals[2] = new PineGreenColorDeal();
						else Offers.deals[2] = new BigBoostTypeDeal(Items.BUDDYDEAL2, Boost.budd);
					}
				}
				
				break;
			}
			case 25:
			{
				if (Colors.colors[6].locked)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[6]], requestId);
					
					g = c = 20;
					Account.colorsunlocked += 64;
					Colors.colors[6].locked = false;
					
					if (Offers.deals[2] is SkyBlueColorDeal)
					{
						Offers.deals[2] = new BigBoostTypeDeal(Items.SKIPDEAL2, Boost.skip);
					}
				}
				
				break;
			}
			case 26:
			{
				if (Colors.colors[7].locked)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[7]], requestId);
					
					g = s = 20;
					Account.colorsunlocked += 128;
					Colors.colors[7].locked = false;
					
					if (Offers.deals[2] is PineGreenColorDeal)
					{
						Offers.deals[2] = new BigBoostTypeDeal(Items.BUDDYDEAL2, Boost.budd);
					}
				}
				
				break;
			}
			case 19:
			{
				for (int i = 0; i < 8; i++)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[i]], requestId);
				}
				
				// 255 sets bits 0 to 7, unlocking colours 0 to 7; colours 8 to 14 keep their
				// state.
				Account.colorsunlocked = 255;
				
				for (int i = 0; i < 8; i++) Colors.colors[i].locked = false;

				if (Offers.deals[2] is AllColorsDeal) Offers.deals[2] = new BigPackDeal();

				break;
			}
			case 20:
			{
				for (int i = 0; i < 8; i++)
				{
					A3.FlowInColors("shop_purchase_" + Items.names[item], Colors.color_ids[Colors.options[i]], requestId);
				}
				
				b = c = s = 20;
				Account.colorsunlocked = 255;
				
				for (int i = 0; i < 8; i++) Colors.colors[i].locked = false;

				if (Offers.deals[2] is MegaDeal) Offers.deals[2] = new BigGemDeal();
				
				break;
			}
			case 21: { s = 50; break; }
			case 22: { b = 50; break; }
			case 23: { c = 50; break; }
			case 24:
			{
				int ts = 50;
				c = ts;
				b = ts;
				s = ts;
				break;
			}
			case 30:
			{
				Account.noads = true;
				break;
			}
		}
		
		// Rewards collected above are applied here. Each type is reported with the shared request
		// id and mirrored into the in-game counter when that UI exists.
		if (g > 0)
		{
			A3.FlowInGems("shop_purchase_" + Items.names[item], "shop", g, requestId);
			Account.gems += g;
		}
		if (c > 0)
		{
			A3.FlowInBoosts("shop_purchase_" + Items.names[item], "chills", "boost_chill", c, requestId);
			Account.chills += c;
			if (GameUI.Item.chillout != null) GameUI.Item.chillout.count.val = Account.chills.ToString();
		}
		if (s > 0)
		{
			A3.FlowInBoosts("shop_purchase_" + Items.names[item], "skips", "boost_skip", s, requestId);
			Account.skips += s;
			if (GameUI.Item.boardskip != null) GameUI.Item.boardskip.count.val = Account.skips.ToString();
		}
		if (b > 0)
		{
			A3.FlowInBoosts("shop_purchase_" + Items.names[item], "buddies", "boost_buddy", b, requestId);
			Account.buddies += b;
			if (GameUI.Item.bonusbuddy != null) GameUI.Item.bonusbuddy2.count.val = GameUI.Item.bonusbuddy.count.val = Account.buddies.ToString();
		}
	}
	
	/// <summary>
	/// Caller codes map to analytics labels; codes not listed give "unknown".
	/// </summary>
	private static string GetSource()
	{
		switch (isfrom)
		{
			case 0: case 11: case 12: return "rushed";
			case 1: case 13: return "casual";
			case 2: return "home";
			case 3: return "tutorial";
			case 4: return "how_to_play";
			case 5: return "finished_casual";
			case 6: return "intermediate";
			case 7: return "after_tutorial";
			case 8: return "finished";
			case 9: return "claim_gems";
			case 10: return "go_gold";
			default: return "unknown";
		}
	}
	
	/// <summary>
	/// On resume the waiting coroutine is dropped, because its wait was computed before the pause.
	/// The deals are rebuilt if the date has changed, and otherwise the check is rescheduled.
	/// </summary>
	private void OnApplicationPause(bool paused)
	{
		if (!paused)
		{
			StopCoroutine("CheckForNextDay");
			
			if (dayloaded != System.DateTime.Now.Date)
			{
				SetDealsForAppropriateDay();
			}
			else if (!IsInvoking("StartCheckingForNextDay"))
			{
				Invoke("StartCheckingForNextDay", 10);
			}
		}
	}
	
	void StartCheckingForNextDay()
	{
		StartCoroutine("CheckForNextDay");
	}
	
	/// <summary>
	/// Waits whole seconds until the next local midnight, then rebuilds the deals; at 23:00 that is
	/// 3600 s. The rebuild schedules the next check, so the cycle repeats daily.
	/// </summary>
	IEnumerator CheckForNextDay()
	{
		if (dayloaded != System.DateTime.Now.Date)
		{
			SetDealsForAppropriateDay();
		}
		else
		{
			yield return new WaitForSeconds((System.DateTime.Now.AddDays(1).Date.Ticks - System.DateTime.Now.Ticks) / TimeSpan.TicksPerSecond);
			SetDealsForAppropriateDay();
		}
	}
	
	/// <summary>
	/// Marks billing ready before querying, so Purchase works from here on.
	/// </summary>
	static void QueryInventory()
	{
		ready = true;
		GoogleIAB.queryInventory(Items.names);
	}
	
	/// <summary>
	/// The first SKU's currency initialises ExchangeRate. Each price is stored and shown on the gem
	/// buttons or on any deal in slots 0 to 2 with the matching index.
	/// </summary>
	static void SuccessfulQuery(List<GooglePurchase> products, List<GoogleSkuInfo> iskus)
	{
		Shop.Items.prices_by_name = new Dictionary<string, string>();
		
		bool first = true;
		
		foreach (GoogleSkuInfo info in iskus)
		{
			if (first)
			{
				first = false;
				ExchangeRate.Init(info.priceCurrencyCode);
			}
			
			Shop.Items.prices_by_name.Add(info.productId, info.price);
			switch (info.productId)
			{
				case "x2gem": Gems.doubler.price.title.val = info.price; break;
				case "gems1": Gems.small.price.title.val = info.price; break;
				case "gems2": Gems.medium.price.title.val = info.price; break;
				case "gems3": Gems.large.price.title.val = info.price; break;
				case "gems4": Gems.huge.price.title.val = info.price; break;
				default:
				{
					for (int i = 0; i < 3; i++)
					{
						Deal d = Offers.deals[i];
						if (d.dealidx == Items.index_by_name[info.productId])
						{
							if (d is SmallDeal) (d as SmallDeal).button.price.val = info.price;
							else if (d is BigDeal) (d as BigDeal).button.price.val = info.price;
						}
					}
					break;
				}
			}
		}
		
		// Owned consumables are consumed, and the reward arrives through PurchaseConsumed. Owned
		// non-consumables go through Give, which skips those already recorded.
		foreach (GooglePurchase purchase in products)
		{
			if (purchase.purchaseState.Equals(GooglePurchase.GooglePurchaseState.Purchased))
			{
				//consume if consumable
				bool consumable = false;
				int found = GetIndex(purchase.productId);
				for (int i = 0; i < Items.consumables.Length; i++)
				{
					if (Items.consumables[i] == found)
					{
						GoogleIAB.consumeProduct(purchase.productId);
						consumable = true;
						break;
					}
				}
				if (!consumable)
				{
					Give(purchase.productId);
				}
			}
		}
	}
	
	/// <summary>
	/// Unknown products are ignored. A consumable is consumed first and its reward comes from the
	/// consume event; other items are granted directly.
	/// </summary>
	static void SuccessfulPurchase(GooglePurchase purchase)
	{
		int found = GetIndex(purchase.productId);
		if (found == -1) return;
		for (int i = 0; i < Items.consumables.Length; i++)
		{
			if (Items.consumables[i] == found)
			{
				GoogleIAB.consumeProduct(purchase.productId);
				return;
			}
		}
		
		Give(found);
	}
	
	static void PurchaseConsumed(GooglePurchase purchase)
	{
		Give(purchase.productId);
	}
	
	/// <summary>
	/// Screen ids used by idx and next and by the switches in Update and Draw.
	/// </summary>
	public static class IDX
	{
		public const int MENU = 0;
		public const int BOOS = 1;
		public const int GEMS = 2;
		public const int COLO = 3;
		public const int OFFE = 4;
		public const int STAT = 5;
	}
	
	public static class Items
	{
		/// <summary>
		/// Negative values are house-ad deal indices, -1 - i for adnames entry i. Values from 0 up
		/// index names and are the item numbers used by Give, Purchase and the deals.
		/// </summary>
		public const int BOARD = -1;
		public const int ANIMALS = -2;
		public const int IMAGEFX = -4;
		public const int LOGOS = -5;
		public const int QUOTESLIDE = -6;
		public const int VENNFREE = -7;
		public const int VENNCATS = -8;
		public const int VENNDOGS = -9;
		
		public const int DOUBLER = 0; //doubler
		public const int GEM15 = 1; //15 gems
		public const int GEM50 = 2; //50
		public const int GEM150 = 3; //150
		public const int GEM500 = 4; //500
		public const int X2DEAL = 5; //x2
		public const int GEMDEAL1 = 6; //20gemdeal
		public const int GEMDEAL2 = 7; //75gemdeal
		public const int GEMDEAL3 = 8; //250gemdeal
		public const int GEMDEAL4 = 9; //1000gemdeal
		public const int SKIPDEAL = 10; //20skipdeal
		public const int BUDDYDEAL = 11; //20buddydeal
		public const int CHILLDEAL = 12; //20chilldeal
		public const int PACKDEAL1 = 13; //(5 of each) packdeal1
		public const int PACKDEAL2 = 14; //(20 of each) packdeal2
		public const int STARTERDEAL = 15; //starterdeal
		public const int BLUEDEAL = 16; //bluedeal
		public const int PURPLEDEAL = 17; //purpledeal
		public const int GREENDEAL = 18; //greendeal
		public const int COLORSDEAL = 19; //colorsdeal
		public const int MEGADEAL = 20; //all colors at once dealio
		public const int SKIPDEAL2 = 21; //50skipdeal
		public const int BUDDYDEAL2 = 22; //50buddydeal
		public const int CHILLDEAL2 = 23; //50chilldeal
		public const int PACKDEAL3 = 24; //(50 of each) packdeal3
		public const int BLUEDEAL2 = 25;
		public const int GREENDEAL2 = 26;
		public const int BUDDIES = 27; //buddies
		public const int CHILLS = 28; //chills
		public const int SKIPS = 29; //skips
		public const int GOLD = 30;
		public static Dictionary<string, int> index_by_name;
		
		public static Dictionary<string, string> prices_by_name;
		
		public static readonly string[] names = new string[] {
			"x2gem", //doubler
			"gems1", //15 gems
			"gems2", //50
			"gems3", //150
			"gems4", //500
			"x2deal", //x2
			"gemdeal1", //20gemdeal
			"gemdeal2", //75gemdeal
			"gemdeal3", //250gemdeal
			"gemdeal4", //1000gemdeal
			"skipdeal", //20skipdeal
			"buddydeal", //20buddydeal
			"chilldeal", //20chilldeal
			"packdeal1", //(5 of each) packdeal1
			"packdeal2", //(20 of each) packdeal2
			"starterdeal", //starterdeal
			"bluedeal", //bluedeal
			"purpledeal", //purpledeal
			"greendeal", //greendeal
			"colorsdeal", //colorsdeal
			"megadeal", //all colors at once dealio
			"skipdeal2", //50skipdeal
			"buddydeal2", //50buddydeal
			"chilldeal2", //50chilldeal
			"packdeal3", //(50 of each) packdeal3
			"bluedeal2",
			"greendeal2",
			"buddies",
			"chills",
			"skipboards",
			"com.PelmeBex.RushFree.NoAds"
		};
	
		public static readonly int[] prices = new int[] {4, 0, 2, 7, 19,  2, 0, 2, 7, 19,  1, 1, 1,  0, 2, 2,  2, 2, 2,  3, 5,  3, 3, 3,  7, 2, 2,  1, 1, 1};
		
		/// <summary>
		/// Items that can be bought repeatedly. Any item not listed is consumed neither after
		/// purchase nor on restore, and Give grants it only once per account.
		/// </summary>
		public static int[] consumables = new int[] { GEM15, GEM50, GEM150, GEM500, GEMDEAL1, GEMDEAL2, GEMDEAL3, GEMDEAL4, SKIPDEAL, BUDDYDEAL, CHILLDEAL, PACKDEAL1, PACKDEAL2, SKIPDEAL2, BUDDYDEAL2, CHILLDEAL2, PACKDEAL3, BUDDIES, CHILLS, SKIPS,};
	}
	
	public static class Gems
	{
		public static BorderButton doubler;
		public static BorderButton small;
		public static BorderButton medium;
		public static BorderButton large;
		public static BorderButton huge;
		public static BorderButton[] buttons;
		public static PoeText title;
		public static Image itemonsale;
		public static Vector2 itemonsalemidp;
	}
	
	private static class Menu
	{
		public static IconButton boosts;
		public static IconButton gems;
		public static IconButton colors;
		public static IconButton offers;
		public static IconButton stats;
		public static IconButton home;
		public static PoeText title;
		public static RobText subtitle;
	}
	
	/// <summary>
	/// For each boost the class holds its box, whether it is on sale, the tap state of its sale
	/// badge (sel and dow), and the badge image with its centre.
	/// </summary>
	public static class Boosts
	{
		public static BoostBox skip = null;
		public static BoostBox budd;
		public static BoostBox chil;
		public static PoeText title;
		public static bool chilonsale;
		public static bool skiponsale;
		public static bool buddonsale;
		public static bool chilsel;
		public static bool skipsel;
		public static bool buddsel;
		public static bool childow;
		public static bool skipdow;
		public static bool budddow;
		public static Image chilsale;
		public static Image skipsale;
		public static Image buddsale;
		public static Vector2 chilsalemidp;
		public static Vector2 skipsalemidp;
		public static Vector2 buddsalemidp;
	}
	
	public static class Offers
	{
		public static PoeText title;
		public static Deal[] deals;
	}
	
	public static class Colors
	{
		/// <summary>
		/// Grid slots in reading order hold colour values. options lists the same values in index
		/// order, which decides unlock bits and Account.color. color_ids turns a value into its
		/// analytics id.
		/// </summary>
		public static int[] displayorder = new int[] {
			33, 34, 21, 35, 32,
			36, 18, 19, 40, 20,
			37, 38, 41, 22, 39,
		};
		
		public static int[] options = new int[] {
			18, 32, 19, 40, 41, 20, 21, 22,
			33, 34, 35, 36, 37, 38, 39
		};
		
		public static Dictionary<int, string> color_ids = new Dictionary<int, string> {
			{ 33, "light_red" },
			{ 34, "light_purple" },
			{ 21, "light_blue" },
			{ 35, "light_green" },
			{ 32, "gold" },
			{ 36, "red" },
			{ 18, "purple" },
			{ 19, "blue" },
			{ 40, "green" },
			{ 20, "orange" },
			{ 37, "dark_red" },
			{ 38, "dark_purple" },
			{ 41, "dark_blue" },
			{ 22, "dark_green" },
			{ 39, "brown" },
		};
		
		public static ColorPicker[] colors;
		public static PoeText title;
		public static Image[] salebuttons;
		public static bool[] sel;
		public static bool[] dow;
		public static bool[] hassale;
		public static Vector2[] midp;
		/// <summary>
		/// Copied from Account in Start; unlock code updates Account.colorsunlocked and the picker
		/// flags instead.
		/// </summary>
		public static int colorsunlocked;
	}
	
	/// <summary>
	/// State of the one popup shared by the boost and colour screens; idx holds the confirmation
	/// code described at CheckConfirmation.
	/// </summary>
	private static class Confirm
	{
		public static int idx = 0;
		public static int price;
		public static bool open;
		
		public static Popup popup;
		public static PoeText title;
		public static RobText description;
		public static Button yesbutton;
		public static Button nobutton;
	}
	
	public static class Stat
	{
		public static Dictionary<string, R> r = null;
		public static T t = null;
		public static int psel = -1;
		public static bool pdow = false;
		/// <summary>
		/// idx is the mode whose values are drawn; toidx is the target chosen by input and copied
		/// into idx midway through Transition.
		/// </summary>
		public static string idx = "RUSHED";
		public static string toidx = idx; // used in transition
		
		/// <summary>
		/// Labels and widgets shared by every stats page.
		/// </summary>
		public class T
		{
			public PoeText score;
			public PoeText words;
			public PoeText longest;
			public PoeText games;
			public SmartArrows arrows;
			public Image s0;
			public Image s1;
			public ImageAlpha8[] pagecounter;
		}

		/// <summary>
		/// Values of one mode, rebuilt by GetUpdatedStats.
		/// </summary>
		public class R
		{
			public PoeText title;
			public Digits score;
			public RobText words;
			public RobText longest;
			public RobText games;
		}
	}
	
	/// <summary>
	/// Draw callback taking the highlight flags of a widget's two buttons, used by the BoostBox
	/// draws.
	/// </summary>
	private delegate void Func2BParm(bool b1, bool b2);
}
