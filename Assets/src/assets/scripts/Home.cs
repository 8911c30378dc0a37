/*
 * Title screen: Start lays out every widget from the screen size and resets the play modes'
 * loading flags. Update lets one receiver take input per frame, in order popup, open overlays,
 * rating ask, menu, gem counter, account trigger, then the three buttons. OnGUI draws the home
 * widgets only when no overlay covers the screen, then the overlays, then any popup on top.
 */
using UnityEngine;

// Title screen: logos, Play, info, menu, gem counter, account button, credits, rating
public class Home : MonoBehaviour
{
	public static Home inst;
	/// <summary>
	/// Set before returning here; the next Start clears it and shows the rating ask, or, once
	/// rated, reopens Intermediate at its saved index.
	/// </summary>
	public static bool again;

	//widgets
	static DynamicTintedImage logoback, rushback;
	static ImageAlpha8 logofront, rushfront;
	static Button play;
	static Image info, wiggles;
	static Credits credits;
	static DOW.DOWTrigger trigger;
	static DOW.DOWConnectivityStatus connectivity;
	static AskForRate rate;

	//private stuff
	static int sel = -1;
	/// <summary>
	/// sel and dow keep the pressed button across frames for Extensions.CheckButtons.
	/// </summary>
	static bool dow;

	void Start()
	{
		inst = this;
		Game.loading = Game.loaded = false;
		Casual.loading = Casual.loaded = false;
		Tutorial.loading = Tutorial.loaded = false;

		float h = Const.height;
		float w = Screen.width;
		float margin = w*0.0125f;

		float logoh = h*0.17f;
		// Width follows the 491:114 ratio: a screen 600 high gives a logo 102 high and about 439
		// wide.
		float logow = logoh*(491.0f/114.0f);
		Rect logo = new Rect((w-logow)*0.5f, h*0.17f, logow, logoh);
		logoback = new DynamicTintedImage(logo, Images.Pre.logoback);
		logofront = new ImageAlpha8(logo, Images.Pre.logofront, Const.GTwhite);
		// The second logo is 11/9 of the first's height and sits right under it, centred on its
		// own width.
		float rushh = logoh*(11.0f/9.0f);
		logo.y += logoh;
		logo.height = rushh;
		logo.width = rushh*(491.0f/139.0f);
		logo.x = (w-logo.width)*0.5f;
		rushback = new DynamicTintedImage(logo, Const.rushb);
		rushfront = new ImageAlpha8(logo, Const.rushf, Const.GTwhite);

		float bh = h*0.15f;
		float bw = bh*3;
		play = new Button(new Rect((w-bw)*0.5f, h*0.6f, bw, bh), "Play", 0.6f, true);

		float ih = h*0.12f;
		wiggles = new Image(new Rect(margin, h-ih-margin, ih*2, ih), Images.Pre.wiggles);
		info = new Image(new Rect(w-ih-margin, h-ih-margin, ih, ih), Images.Pre.info);
		credits = new Credits(new Rect(margin+ih*0.5f, h*0.4f-ih-margin, w*0.45f, h*0.6f));

		float th = h*0.1f;
		float tw = w*0.5f;
		trigger = new DOW.DOWTrigger(new Rect((w-tw)*0.5f, h-th-margin, tw, th));
		connectivity = new DOW.DOWConnectivityStatus();

		if (!Const.counter.visible)
			Const.counter.Appear();

		rate = null;
		if (again)
		{
			again = false;
			if (!Account.rated)
				rate = new AskForRate();
			else
				Intermediate.Open(Intermediate.idx);
		}
	}

	void Update()
	{
		if (DOW.DOWPopup.is_open)
		{
			// An open popup takes all input and the rest of Update is skipped.
			DOW.DOWPopup.GetActivePopup().Check();
			return;
		}
		if (Intermediate.open || Information.open || Ready.open || Shop.open)
			return;
		if (rate != null && rate.open)
		{
			// A result of 1 marks the game rated and opens the store page.
			if (rate.Check() == 1)
			{
				Account.rated = true;
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.PelmeBex.RushFree");
			}
			// Once the ask closes, whatever was chosen, Intermediate opens at its saved index, as
			// Start does for a rated player.
			if (!rate.open)
				Intermediate.Open(Intermediate.idx);
			return;
		}
		if (Const.CheckMenu())
		{
			A3.ScreenDisplay("shop", "home_menu_button");
			Shop.Open(0, 2);
			return;
		}
		if (Const.counter.Check())
		{
			A3.ScreenDisplay("shop_gems", "home_buy_gems_button");
			Shop.Open(2, 2);
			return;
		}
		if (trigger.Check())
		{
			// An offline player gets the log-in popup, a logged-in one the account settings.
			DOW.DOWPopup.SetActivePopup(Account.offline ? "log_in" : "account_settings", trigger.button.trigger_name);
			return;
		}
		// The index follows the order of the areas passed: 0 play, 1 wiggles, 2 info.
		switch (Extensions.CheckButtons(ref sel, ref dow, play.area, wiggles.rect, info.rect))
		{
		case 0:
			// Play does nothing while the credits are shown.
			if (credits.open) break;
			A3.ScreenDisplay("intermediate_popup_select_mode", "home_play_button");
			Intermediate.Open(Intermediate.IDX.MODE);
			break;
		case 1:
			credits.open = !credits.open;
			break;
		case 2:
			A3.ScreenDisplay("how_to_play_popup", "home_info_button");
			Information.Open();
			break;
		}
	}

	void OnGUI()
	{
		if (!Event.current.type.Equals(EventType.Repaint))
			return;

		// The home widgets are skipped while any overlay fully covers the screen.
		if (!((Shop.open && Shop.fullyvisible) || (Intermediate.open && Intermediate.fullyvisible) || (Information.open && Information.fullyvisible) || (Ready.open && Ready.fullyvisible)))
		{
			logoback.Draw();
			logofront.Draw();
			rushback.Draw();
			rushfront.Draw();
			play.Draw(dow && sel == 0);
			GUI.matrix = Matrix4x4.identity;
			wiggles.Draw(dow && sel == 1);
			info.Draw(dow && sel == 2);
			Const.DrawMenu();
			Const.counter.Draw(true, true);
			trigger.Draw();
			connectivity.Draw();
			if (credits.open)
				credits.Draw();
			if (rate != null)
				rate.Draw();
		}

		Intermediate.Draw();
		Information.Draw();
		Ready.Draw();
		Shop.Draw();

		// Popups are drawn last so they sit above everything else.
		if (DOW.DOWPopup.is_open)
			DOW.DOWPopup.GetActivePopup().Draw();
	}
}
