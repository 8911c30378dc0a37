/*
 * Runs the overlay shown after the tutorial. Start builds the shared widgets once and hides the
 * object. Update polls two buttons: one returns to the title and the other opens mode selection.
 * Draw pinches each widget in by its own progress value, p1 to p6. Open loads the Home scene and
 * starts the main tween and the staggered sub-tweens. Close stops input at once and lets a
 * coroutine reverse the animation before deactivating the object. The Shop takes input and draws
 * on top whenever it is open.
 */
using Holoville.HOTween;
using System.Collections;
using UnityEngine;

public class Ready : Overlay
{
    public static class First
    {
        public static PoeText title;

		public static PoeText nexttitle;

        public static RobText description;

        public static TintedImage logoback;
        public static TintedImage rushback;

        public static ImageAlpha8 logofront;
        public static ImageAlpha8 rushfront;

        public static Button next;
		public static Button totitle;

		public static Image arrow;
    }

    public static bool open;

    /// <summary>
    /// Reads the single instance, so Start must have run first.
    /// </summary>
    public static bool fullyvisible { get { return instance.p == 1; } }

    private static Ready instance;

    private delegate void Func();
	private delegate void FuncBParm(bool b);

    private void Start()
    {
        instance = this;
        // Keeps the overlay alive across the Application.LoadLevel call in Open.
        DontDestroyOnLoad(gameObject);

        float height = Const.height;
        float width = Screen.width;

        // With Const.height 800, each button is 100 high and 300 wide.
        float margin = width * 0.0125f;
        float bh = height * 0.125f;
        float bw = bh * 3;

        float ty = height * 0.15f;

        First.totitle = new Button(new Rect(margin, height - bh - margin, bw, bh), "Back to Title", 0.4f, true);

        First.title = new PoeText(new Rect(0, 0, width, ty), "You did it!", 0.7f, 6);

		string descriptiontext = "You can complete up to 3 challenges every board!\n" +
		                  "Complete harder challenges to earn more gems!\n" +
		                  "If you don't like a challenge, you can refresh\n" +
		                  "as soon as you unlock every challenge!\n" +
		                  "Just tap the refresh button in the corner!";

        // Scales the measured text width by Fonts.ratio.x and by the same 0.425 size passed to
        // RobText, so the box fits the text at its drawn size.
        float descriptionwidth = Fonts.rob.CalcSize(new GUIContent(descriptiontext)).x * Fonts.ratio.x * 0.425f;

        First.description = new RobText(new Rect(width * 0.05f, ty, descriptionwidth, height - ty - bh), descriptiontext, 0.425f, 6);

        // The next button is larger. With a height of 800 it is 160 high and 560 wide.
        bh = height * 0.2f;
        bw = bh * 3.5f;

        First.next = new Button(new Rect(width - margin - bw, height - bh - margin, bw, bh), string.Empty, 0.4f, true);

		float arroheight = bh * 0.6f;
		float arrowidth = arroheight * 1.0114943f;
		
		// Right-aligns the arrow inside the next button, inset by a fifth of the button height.
		// The label on the next line fills the space left of the arrow.
		First.arrow = new ImageAlpha8(new Rect(width - margin - arrowidth - bh * 0.2f, height - bh - margin + bh * 0.2f, arrowidth, arroheight), Const.arro, Const.GTwhite);

		First.nexttitle = new PoeText(new Rect(width - margin - bw, height - bh - margin, bw - arrowidth, bh), "Play a Game", 0.6f, 0);

        // Stays hidden until Open activates it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Holds the index of the pressed button, or -1 for none. CheckButtons updates both fields by
    /// ref, and Draw reads them to pinch the held button.
    /// </summary>
    private static int sel = -1;

    private static bool dow = false;

    private void Update()
    {
        if (!open || Shop.open)
            return;

        if (Const.CheckMenu())
            Shop.Open(Shop.IDX.MENU, 7);

        // The order of the rects sets the returned index: 0 for totitle and 1 for next.
        switch (Extensions.CheckButtons(ref sel, ref dow, new Rect[]{
			First.totitle.area, First.next.area,}))
        {
            case 0:
                A3.ScreenDisplay("home", "after_tutorial_return_to_title_button");
                Close();
                break;
            case 1:
                A3.ScreenDisplay("intermediate_popup_select_mode", "after_tutorial_next_button");
                Close();
                Intermediate.Open(Intermediate.IDX.MODE);
                break;
        }
    }

    public static void Draw()
    {
        // A progress of 0 means the overlay is fully hidden, so nothing is drawn.
        if (instance.p == 0)
            return;

        if (Shop.open && Shop.fullyvisible)
        {
            Shop.Draw();
            return;
        }

        Extensions.DrawBackWithDivider(instance.p);

        Const.DrawMenu();

		Overlay.PinchAndDraw(instance.p1, First.title.midp, First.title.Draw);
		Overlay.PinchAndDraw(instance.p6, First.totitle.midp, First.totitle.Draw, dow && sel == 0);

        Overlay.PinchAndDraw(instance.p2, First.description.midp, First.description.DrawLeft);

		Overlay.PinchAndDraw(instance.p4, Challenges.current[2].midp, Challenges.example.Draw);

        Overlay.PinchAndDraw(instance.p3, First.next.midp, First.next.Draw, dow && sel == 1);
		// Re-applies the pinch about the button centre so the arrow and label shrink with the held
		// button.
		if (dow && sel == 1) GUIUtility.ScaleAroundPivot(Const.pinch, First.next.midp);
		Overlay.PinchAndDraw(instance.p3, First.next.midp, First.arrow.Draw, dow && sel == 1);
		if (dow && sel == 1) GUIUtility.ScaleAroundPivot(Const.pinch, First.next.midp);
		Overlay.PinchAndDraw(instance.p3, First.next.midp, First.nexttitle.Draw, dow && sel == 1);

        // Resets the GUI scale so the Shop draws unscaled over the overlay.
        GUI.matrix = Matrix4x4.identity;
        Shop.Draw();
    }

    public static void Open()
    {
        instance.gameObject.SetActive(true);

        Application.LoadLevel("Home");

		if (HOTween.IsTweening(instance))
            HOTween.Kill(instance);

        // Clears any leftover tween before tweening up to 1.
        HOTween.Kill(instance);
        instance.Tween(1);

        open = true;

		instance.OpenOther("p1", 0.3f);
		instance.OpenOther("p2", 0.4f);
		instance.OpenOther("p3", 0.5f);
		instance.OpenOther("p4", 0.6f);
		instance.OpenOther("p5", 0.7f);
		instance.OpenOther("p6", 0.8f);
    }

    public static void Close()
    {
        if (HOTween.IsTweening(instance))
            HOTween.Kill(instance);

		// Sets open to false straight away, so Update ignores input while the coroutine is still
		// animating out.
		instance.StartCoroutine("CloseCoroutine");

		open = false;
    }

	public IEnumerator CloseCoroutine()
	{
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
		// Waits so the last animation can finish before the object is deactivated.
		yield return new WaitForSeconds(0.5f);
		
		gameObject.SetActive(false);
	}
}
