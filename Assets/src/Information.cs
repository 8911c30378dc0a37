using UnityEngine;
using System.Collections;

/// <summary>
/// A "How to Play" overlay whose static widgets are built once in Start and then hidden. Open makes
/// it active, resets its progress values, starts loading the tutorial scene and tweens the values
/// up. Draw scales each widget group by its own progress value. Close runs CloseCoroutine, which
/// lowers the values in reverse order and then deactivates the object.
/// </summary>
public class Information : Overlay
{
	//widgets
	public static PoeText title, nexttitle;
	public static RobText info;
	public static DynamicTintedImage logoback, rushback;
	public static ImageAlpha8 logofront, rushfront;
	public static Button next, totitle;
	public static Image arrow;
	public static bool open;

	//private stuff
	static int sel = -1;
	static Information instance;
	static bool dow;
	static Vector2 logomidp, rushmidp;

	/// <summary>
	/// This is true only once p reaches exactly 1, so it stays false for the whole opening tween.
	/// </summary>
	public static bool fullyvisible{ get{ return instance.p == 1f; }}

	void Start()
	{
		instance = this;
		// The overlay survives level loads, which matters because Load adds the Tutorial scene.
		DontDestroyOnLoad (gameObject);
		float h = Const.height;
		float w = Screen.width;
		float margin = w*0.0125f;
		float bh = h*0.125f;
		float bw = bh*3;
		totitle = new Button (new Rect (margin, h-bh-margin, bw, bh), "Back to Title", 0.4f, true);
		float th = h*0.15f;
		title = new PoeText (new Rect (0, 0, w, th), "How to Play", 0.7f, 6);
		float logoh = h*0.13f;
		// Width keeps a 491:114 ratio to height; with logoh at 100 the width is about 430.7.
		float logow = logoh * (491.0f/114.0f);
		Rect logo = new Rect ((w-logow)*0.5f, h*0.25f, logow, logoh);
		logoback = new DynamicTintedImage (logo, Images.Pre.logoback);
		logofront = new ImageAlpha8 (logo, Images.Pre.logofront, Const.GTwhite);
		logomidp = logo.center;
		info = new RobText (new Rect (w*0.05f, h*0.52f, w*0.9f, h*0.25f), "To play, find words (3 letters or longer) in the grid of tiles.\nEarn gems by completing challenges and scoring points.", 0.55f, 6);

		// The logo rect is reused: it moves down by logoh so the rush image sits directly below
		// the logo, 11/9 as tall.
		float rushh = logoh*(11.0f/9.0f);
		logo.height = rushh;
		logo.y += logoh;
		logo.width = rushh*(491.0f/139.0f);
		rushback = new DynamicTintedImage(logo, Const.rushb);
		rushfront = new ImageAlpha8(logo, Const.rushf, Const.GTwhite);
		rushmidp = logo.center;

		bh = h*0.15f;
		bw = bh*5;
		next = new Button(new Rect(w-margin-bw, h-bh-margin, bw, bh), string.Empty, 0.4f, true);
		float arrowsize = bh*0.6f;
		float arrowwid = arrowsize*(176.0f/174.0f);
		// The arrow sits inside the right end of the next button, inset by 0.2 of the button
		// height.
		arrow = new ImageAlpha8 (new Rect (w-margin-arrowwid-bh*0.2f, h-bh-margin+bh*0.2f, arrowwid, arrowsize), Const.arro, Const.GTwhite);
		// The label width leaves out the arrow so the text does not overlap it.
		nexttitle = new PoeText(new Rect(w-margin-bw, h-bh-margin, bw-arrowwid, bh), "Start Spelling!", 0.55f, 0);

		// The object stays hidden until Open activates it.
		gameObject.SetActive (false);
	}

	void Update()
	{
		// Input is ignored while the overlay is closed or the Shop covers it.
		if(!open || Shop.open)return;
		if(Const.CheckMenu())
		{
			A3.ScreenDisplay("shop","how_to_play_popup_menu_button");
			Shop.Open(Shop.IDX.MENU, 4);
		}
		// Index 0 maps to totitle and 1 to next, following the argument order.
		switch (Extensions.CheckButtons (ref sel, ref dow, totitle.area, next.area))
		{
		case 0:	A3.ScreenDisplay("home","how_to_play_popup_back_button"); Close ();	break;
		case 1:
			// A press on start does nothing until Load has finished adding the Tutorial scene.
			if(!Tutorial.loaded)return;
			A3.ScreenDisplay("tutorial","how_to_play_popup_start_button");
			// Passing true keeps the counter from reappearing, since the tutorial takes over.
			Close(true);
			Tutorial.ContinueFromInformation();
			Home.inst.gameObject.SetActive(false);
			break;
		}
	}

	public static void Draw ()
	{
		if (instance.p == 0f)
			return;
		
		Extensions.DrawBackWithDivider (instance.p);
		Const.DrawMenu ();
		// Groups use different progress values so they appear in stages: title on p1, logo on p2,
		// rush and next on p3, info on p5.
		PinchAndDraw (instance.p1, title.midp, title.Draw);
		PinchAndDraw (instance.p2, logomidp, logoback.Draw);
		PinchAndDraw (instance.p2, logomidp, logofront.Draw);
		PinchAndDraw (instance.p3, rushmidp, rushback.Draw);
		PinchAndDraw (instance.p3, rushmidp, rushfront.Draw);
		PinchAndDraw (instance.p5, info.midp, info.Draw);
		PinchAndDraw (instance.p1, totitle.midp, totitle.Draw, dow && sel == 0);
		PinchAndDraw (instance.p3, next.midp, next.Draw, dow && sel == 1);
		// ScaleAroundPivot multiplies into GUI.matrix, so the pressed next button adds an extra
		// pinch before the arrow and its label are drawn.
		if (dow && sel == 1)
			GUIUtility.ScaleAroundPivot (Const.pinch, next.midp);
		PinchAndDraw (instance.p3, next.midp, arrow.Draw, dow && sel == 1);
		if (dow && sel == 1)
			GUIUtility.ScaleAroundPivot (Const.pinch, next.midp);
		PinchAndDraw (instance.p3, next.midp, nexttitle.Draw, dow && sel == 1);

		// The matrix is reset so the counter is drawn without any scaling.
		GUI.matrix = Matrix4x4.identity;
		Const.counter.Draw (true, true);
	}

	IEnumerator Load()
	{
		// The textures load only the first time, with a frame yielded between loads to spread out
		// the work.
		if (Images.Post.handnotip == null)
		{
			yield return null;
			Images.Post.handnotip = Resources.Load ("Hand-NoTip", typeof(Texture2D)) as Texture2D;	
			yield return null;
			Images.Post.handtip = Resources.Load ("Hand-Tip", typeof(Texture2D)) as Texture2D;
			yield return null;
			Images.Post.handarrow = Resources.Load ("Hand-Arrow", typeof(Texture2D)) as Texture2D;
			yield return null;
			Images.Post.boostareatop = Resources.Load ("Boosts/Area-Top", typeof(Texture2D)) as Texture2D;
			yield return null;
			Images.Post.boostareamid = Resources.Load ("Boosts/Area-Mid", typeof(Texture2D)) as Texture2D;
		}
		// The level loads additively, keeping the current scene; loaded is set only after the load
		// completes.
		AsyncOperation load = Application.LoadLevelAdditiveAsync("Tutorial");
		yield return load;
		Tutorial.loaded = true;
	}
	public static void Open()
	{
		// This stops a pending close so it cannot deactivate the reopened overlay.
		instance.StopCoroutine("CloseCoroutine");
		instance.gameObject.SetActive (true);
		Const.counter.Fade ();
		instance.p = instance.p1 = instance.p2 = instance.p3 = instance.p4 = instance.p5 = instance.p6 = 0;
		// The loading flag ensures the Load coroutine starts at most once.
		if(!Tutorial.loading)
		{
			Tutorial.loading = true;
			instance.StartCoroutine("Load");
		}
		if (Holoville.HOTween.HOTween.IsTweening (instance))
			Holoville.HOTween.HOTween.Kill (instance);
		Holoville.HOTween.HOTween.Kill (instance);
		instance.Tween (1);
		open = true;
		// The second arguments rise in steps so that later groups finish after earlier ones.
		instance.OpenOther ("p1",0.3f);
		instance.OpenOther ("p2",0.4f);
		instance.OpenOther ("p3",0.5f);
		instance.OpenOther ("p4",0.6f);
		instance.OpenOther ("p5",0.7f);
		instance.OpenOther ("p6",0.8f);
	}
	public static void Close(bool goingintotutorial = false)
	{
		if (!goingintotutorial && !Const.counter.visible)
			Const.counter.Appear ();
		if (Holoville.HOTween.HOTween.IsTweening (instance))
			Holoville.HOTween.HOTween.Kill (instance);
		instance.StartCoroutine ("CloseCoroutine");
		open = false;
	}

	public IEnumerator CloseCoroutine()
	{
		CloseOther ("p6");
		yield return new WaitForSeconds(0.1f);
		CloseOther ("p5");
		yield return new WaitForSeconds(0.1f);
		CloseOther ("p4");
		yield return new WaitForSeconds(0.1f);
		CloseOther ("p3");
		// The main progress value starts falling partway through the reversed close sequence.
		Tween (0);
		yield return new WaitForSeconds(0.1f);
		CloseOther ("p2");
		yield return new WaitForSeconds(0.1f);
		CloseOther ("p1");

		yield return new WaitForSeconds (0.5f);
		//deactivating stops Load: let the tutorial finish loading first
		while (Tutorial.loading && !Tutorial.loaded)
			yield return null;
		// Deactivation waits for any running Load, because deactivating would stop that coroutine.
		gameObject.SetActive (false);
	}
}
