/*
 * Runs the overlay titled "Collect Gems!": three challenge cards that flip when tapped to claim or
 * refresh them, a Next button and one advertised offer callout. Open picks the offer, resets every
 * progress field and raises them again; Update reads input each frame while open, and the static
 * Draw paints from the same fields. Card flips are HOTween tweens of pref1 to pref3 whose update
 * callback CheckRefreshStatus completes the challenge at the halfway point and reveals Next and
 * the callout once no challenge remains completed. All state is static and reached through
 * instance, which Start must set before Open, Draw or Close run.
 */
using UnityEngine;
using Holoville.HOTween;
using System.Collections;

public class Prize : Overlay
{
    /// <summary>
    /// Set by Open and cleared by Close; Update ignores all input while it is false, including
    /// during the closing animation.
    /// </summary>
    public static bool open = false;
    /// <summary>
    /// Button state pairs passed by ref to Extensions.CheckButton(s) and kept across frames:
    /// n-prefixed for Next, plain for card taps, r-prefixed for refresh buttons, c-prefixed for the
    /// confirmation popup; Draw reads rdow/rsel and cdow/csel to show a pressed button.
    /// </summary>
    static bool nsel, ndow, dow, rdow, cdow;
    static int sel = -1, rsel = -1, csel = -1;
    /// <summary>
    /// Tween targets that HOTween changes through their names given as strings, so renaming any of
    /// them breaks the tweens; confirm scales the popup, pnext and pcallout raise Next and the
    /// callout, and pref1 to pref3 track each card's flip from 0 to 1.
    /// </summary>
    [HideInInspector] public float confirm, pnext, pcallout, pref1, pref2, pref3;
    /// <summary>
    /// Per slot, true once the current flip has passed halfway, so the challenge is completed only
    /// once per flip; CompleteChallenge clears it.
    /// </summary>
    private static bool[] flipped = new bool[3];
    /// <summary>
    /// Open makes exactly one of these true, which chooses the callout that appears.
    /// </summary>
    private static bool advertisedoubler, advertisegold, advertisecolors;

    public static bool fullyvisible { get { return instance.p == 1; } }

    private static Prize instance;
    /// <summary>
    /// Reward passed to Open; it must be positive for the doubler to be advertised, and it is
    /// handed to the doubler callout.
    /// </summary>
    private static int challreward;

    private static PoeText title;
    private static Button next;
    private static Callout callout;
    private static bool[] popped;
    private static bool fromgameover, doubleronsale;

    /// <summary>
    /// Callout area computed on the first flip update and kept for the rest of the run, since
    /// hascalloutrect is never reset.
    /// </summary>
    private static Rect calloutrect;
    private static bool hascalloutrect;

    /// <summary>
    /// Shared state of the confirmation popup; idx is the card slot to refresh, and -1 selects the
    /// Ok-only layout.
    /// </summary>
    static class Confirm
    {
        public static bool open;
        public static int idx = 0;
        public static Popup popup;
        public static PoeText title;
        public static RobText description;
        public static Button yesbutton, nobutton, okbutton;
    }

    /// <summary>
    /// Builds the fixed layout from Const.height and Screen.width, then deactivates until Open;
    /// DontDestroyOnLoad keeps the overlay alive across the Home load started by the Next button.
    /// </summary>
    private void Start()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        float maxheight = Const.height, maxwidth = Screen.width;

        float unit = maxheight*0.15f;
        title = new PoeText(new Rect(0, 0, maxwidth, unit), "Collect Gems!", 0.7f, Const.center);

        unit = maxwidth*0.025f;
        // Next fills the bottom right corner, inset by 2.5% of the screen width; Open sets its
        // title.
        next = new Button(new Rect(maxwidth*0.75f, maxheight*0.85f, maxwidth*0.25f-unit, maxheight*0.15f-unit), string.Empty, 0.4f);

        unit = maxheight*0.025f;
        Confirm.popup = new Popup(new Rect(maxwidth*0.1f, maxheight*0.3f, maxwidth*0.8f, maxheight*0.4f));
        Confirm.yesbutton = new Button(new Rect(maxwidth*0.65f - unit, maxheight*0.575f, maxwidth*0.25f, maxheight*0.125f-unit), "Yes", 0.5f);
        Confirm.nobutton = new Button(new Rect(maxwidth*0.1f + unit, maxheight*0.575f, maxwidth*0.25f, maxheight*0.125f-unit), "No", 0.5f);
        Confirm.okbutton = new Button(new Rect(maxwidth*0.375f, maxheight*0.575f, maxwidth*0.25f, maxheight*0.125f-unit), "Ok", 0.5f);

        // finished
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Input is ignored while a Shop or GoGold screen is over the overlay.
        if (!open || Shop.open || GoGold.open) return;

        if (pcallout > 0)
        {
            // The gold offer is skipped for noads accounts, and no callout is checked until
            // pcallout has started rising.
            if (advertisecolors || advertisedoubler || (advertisegold && !Account.noads))
            {
                if (advertisegold && callout.Check())
                {
                    A3.TryPurchase(30, "claim_gems_popup_go_gold_callout");
                    return;
                }
                else if (advertisedoubler && callout.Check())
                {
                    Shop.iscallout = true;
                    Shop.isfrom = 9;
                    A3.TryPurchase(doubleronsale ? 5 : 0, "claim_gems_doubler_callout");
                    return;
                }
                else if (advertisecolors && callout.Check())
                {
                    A3.ScreenDisplay("shop_colors", "claim_gems_popup_callout_color");
                    Shop.Open(Shop.IDX.COLO, 8);
                    Shop.iscallout = true;
                    return;
                }
            }
        }
        
        // Tapping the gem counter opens the gems shop and skips the rest of this frame's checks.
        if (Const.counter.Check())
        {
            A3.ScreenDisplay("shop_gems", "claim_gems_buy_gems_button");
            Shop.Open(Shop.IDX.GEMS, 9);
            return;
        }

        // Check challenges
        int returnval;
        // While the popup is up, only its own buttons are read, not the refresh buttons.
        if (Confirm.open)
        {
            CheckConfirmationChallenges();
        }
        else
        {
            // Yields the index of the pressed refresh button, 0 to 2 matching Challenges.current,
            // or a negative value when none was activated.
            returnval = Extensions.CheckButtons(ref rsel, ref rdow, new Rect[] { Challenges.current[0].refback.rect, Challenges.current[1].refback.rect, Challenges.current[2].refback.rect });
            if (returnval >= 0)
            {
                string trigger = "claims_gems_popup_select_mode_rushed_refresh_challenge_" + returnval;
                // Gold accounts and accounts allowed a free refresh get a confirmation first;
                // others go to GoGold with the slot stored in Confirm.idx, which Refresh reads.
                if (Account.noads)
                {
                    A3.ScreenDisplay("refresh_challenge_popup_gold", trigger);
                    OpenConfirmation("Refresh Challenge?", "You can only refresh as often as you like!", returnval);
                }
                else if (Account.canrefresh)
                {
                    A3.ScreenDisplay("refresh_challenge_popup_free", trigger);
                    OpenConfirmation("Refresh Challenge?", "You can only refresh once every hour", returnval);
                }
                else
                {
                    A3.ScreenDisplay("gogold_refresh", trigger);
                    Confirm.idx = returnval;
                    GoGold.Open(1, trigger);
                }
            }
        }
        // A card flips only when its challenge is completed and its pref is 0; for example a tap
        // on slot 1 reads pref2, so a card that is already flipping ignores further taps.
        returnval = Extensions.CheckButtons(ref sel, ref dow, new Rect[] { Challenges.current[0].back, Challenges.current[1].back, Challenges.current[2].back });
        if (returnval >= 0 && Challenges.current[returnval].completed && new float[] { pref1, pref2, pref3 }[returnval] == 0)
        {
            // Complete it
            string field = "pref" + (returnval + 1).ToString();
            // Tweens the field named pref1, pref2 or pref3 to 1 over one second; each update runs
            // CheckRefreshStatus with skipped false, and on completion CompleteChallenge resets
            // the field to 0.
            HOTween.To(this, 1, new TweenParms().Prop(field, 1.0f).OnComplete(CompleteChallenge, returnval).OnUpdate(CheckRefreshStatus, returnval, false).Ease(EaseType.EaseInQuad));
        }

        // Check next
        if (pnext > 0 && Extensions.CheckButton(ref next.area, ref nsel, ref ndow))
        {
            // Reached only once pnext has begun rising, which CheckRefreshStatus starts when no
            // challenge remains completed.
            A3.ScreenDisplay("intermediate_popup_rushed", "claim_gems_next_button");
            Close();
            // From game over, any challenge still completed is claimed with skipped false before
            // Home is loaded with Home.again set; otherwise play resumes through
            // Game.ContinueFromAd.
            if (fromgameover)
            {
                Home.again = true;
                for (int i = 0; i < 3; i++)
                {
                    if (Challenges.current[i].completed)
                    {
                        Challenges.CompleteChallenge(i, false);
                    }
                }
                Application.LoadLevel("Home");
            }
            else
            {
                A3.ScreenDisplay("rushed", "claim_gems_next_button");
                Game.ContinueFromAd();
            }
        }
    }

    /// <summary>
    /// Nothing is drawn while instance.p is 0; the title uses p1, the cards p3 to p5 and Next
    /// pnext, so each element follows its own progress field.
    /// </summary>
    public static void Draw()
    {
        if (instance.p == 0) return;

        Extensions.DrawBackWithDivider(instance.p);

        Const.counter.Draw(true);

        Overlay.PinchAndDraw(instance.p1, title.midp, title.Draw);

        // Each card has three looks: completed uses Draw, a running flip uses DrawFlip with its
        // pref progress, and otherwise DrawRefreshable shows the refresh button pressed while rdow
        // is set for that slot.
        if (Challenges.current[0].completed) Overlay.PinchAndDraw(instance.p3, Challenges.current[0].midp, Challenges.current[0].Draw);
        else if (instance.pref1 > 0) Overlay.PinchAndDraw(instance.p3, Challenges.current[0].midp, Challenges.current[0].DrawFlip, instance.pref1);
        else Overlay.PinchAndDraw(instance.p3, Challenges.current[0].midp, Challenges.current[0].DrawRefreshable, (rdow && rsel == 0));
        if (Challenges.current[1].completed) Overlay.PinchAndDraw(instance.p4, Challenges.current[1].midp, Challenges.current[1].Draw);
        else if (instance.pref2 > 0) Overlay.PinchAndDraw(instance.p4, Challenges.current[1].midp, Challenges.current[1].DrawFlip, instance.pref2); 
        else Overlay.PinchAndDraw(instance.p4, Challenges.current[1].midp, Challenges.current[1].DrawRefreshable, (rdow && rsel == 1));
        if (Challenges.current[2].completed) Overlay.PinchAndDraw(instance.p5, Challenges.current[2].midp, Challenges.current[2].Draw);
        else if (instance.pref3 > 0) Overlay.PinchAndDraw(instance.p5, Challenges.current[2].midp, Challenges.current[2].DrawFlip, instance.pref3);
        else Overlay.PinchAndDraw(instance.p5, Challenges.current[2].midp, Challenges.current[2].DrawRefreshable, (rdow && rsel == 2));

        Overlay.PinchAndDraw(instance.pnext, next.midp, next.Draw, ndow);

        if (instance.confirm > 0)
        {
            Extensions.DrawOverlay(instance.confirm);

            GUIUtility.ScaleAroundPivot(Vector2.one*instance.confirm, Confirm.popup.midp);

            Confirm.popup.Draw();

            // The matrix is saved after scaling around the popup centre by confirm, and restored
            // before each later element so each is drawn at that scale, not with whatever the
            // previous draw left.
            Matrix4x4 m = GUI.matrix;
            Confirm.title.Draw();
            GUI.matrix = m;
            Confirm.description.Draw();
            // An idx of -1 shows the single Ok button, otherwise Yes and No; pressed looks need
            // Confirm.open, so the buttons appear unpressed while the popup fades out.
            if (Confirm.idx == -1)
            {
                GUI.matrix = m;
                Overlay.PinchAndDraw(1, Confirm.okbutton.midp, Confirm.okbutton.Draw, (Confirm.open && cdow && csel == 0));
            }
            else
            {
                GUI.matrix = m;
                Overlay.PinchAndDraw(1, Confirm.yesbutton.midp, Confirm.yesbutton.Draw, (Confirm.open && cdow && csel == 0));
                GUI.matrix = m;
                Overlay.PinchAndDraw(1, Confirm.nobutton.midp, Confirm.nobutton.Draw, (Confirm.open && cdow && csel == 1));
            }
        }

        if (instance.pcallout > 0)
        {
            // Uses the same flags as Update, so the callout is only drawn when it can respond.
            if (advertisecolors || (advertisegold && !Account.noads) || advertisedoubler)
            {
                Overlay.PinchAndDraw(instance.pcallout, callout.midp, callout.Draw);
                if (callout.dow) GUI.matrix = Matrix4x4.identity;
            }
        }

        GoGold.Draw();
    }

    /// <summary>
    /// Tween completion callback whose parms[0] holds the slot index; resetting pref to 0 and
    /// flipped to false lets the card take another tap or refresh.
    /// </summary>
    private static void CompleteChallenge(TweenEvent e)
    {
        int i = (int)((object[])e.parms)[0];

        switch (i)
        {
            case 0: instance.pref1 = 0; break;
            case 1: instance.pref2 = 0; break;
            case 2: instance.pref3 = 0; break;
        }
        flipped[i] = false;
    }

    /// <summary>
    /// Flips the card in Confirm.idx with skipped true, the same tween the Yes button starts, so
    /// Confirm.idx must already hold a slot from 0 to 2.
    /// </summary>
    public static void Refresh()
    {
        string field = "pref" + (Confirm.idx + 1).ToString();
        HOTween.To(instance, 1, new TweenParms().Prop(field, 1.0f).OnComplete(CompleteChallenge, Confirm.idx).OnUpdate(CheckRefreshStatus, Confirm.idx, true).Ease(EaseType.EaseInQuad));
    }

    // Opens up the confirmation popup for a challenge replace
    private static void OpenConfirmation(string title, string description, int idx)
    {
        float maxheight = Const.height, maxwidth = Screen.width;
        description = description + "";
        // Both text objects are rebuilt on each call so the popup shows the given title and
        // description; confirm then tweens to 1 over one second.
        Confirm.title = new PoeText(new Rect(maxwidth*0.1f, maxheight*0.35f, maxwidth*0.8f, maxheight*0.125f), title, 0.7f, Const.center);
        Confirm.description = new RobText(new Rect(maxwidth*0.1f, maxheight*0.475f, maxwidth*0.8f, maxheight*0.075f), description, 0.55f, Const.center);
        Confirm.idx = idx;

        Confirm.open = true;
        HOTween.To(instance, 1, new TweenParms().Prop("confirm", 1.0f).Ease(EaseType.EaseOutBack));
    }

    private void CloseConfirmation()
    {
        // Clearing Confirm.open at once returns Update to the refresh buttons while confirm fades
        // to 0 over half a second.
        Confirm.open = false;
        HOTween.To(this, 0.5f, new TweenParms().Prop("confirm", 0.0f).Ease(EaseType.EaseInQuad));
    }

    private void CheckConfirmationChallenges()
    {
        if (Confirm.idx == -1)
        {
            if (Extensions.CheckButtons(ref csel, ref cdow, new Rect[] { Confirm.okbutton.area }) == 0) CloseConfirmation();
            return;
        }
        // Yes flips the stored slot as a skipped refresh and closes the popup; No only closes it.
        switch (Extensions.CheckButtons(ref csel, ref cdow, new Rect[] { Confirm.yesbutton.area, Confirm.nobutton.area })) {
        case 0                  :
            string field = "pref" + (Confirm.idx + 1).ToString();
            HOTween.To(this, 1, new TweenParms().Prop(field, 1.0f).OnComplete(CompleteChallenge, Confirm.idx).OnUpdate(CheckRefreshStatus, Confirm.idx, true).Ease(EaseType.EaseInQuad));
            CloseConfirmation();
            break;
        case 1                  : CloseConfirmation(); break;
        }
    }

    /// <summary>
    /// Update callback of every flip tween; parms hold the slot index and whether the completion
    /// counts as skipped.
    /// </summary>
    private static void CheckRefreshStatus(TweenEvent e)
    {
        if (!hascalloutrect)
        {
            // The callout sits below the first card and left of Next, twice as wide as it is high.
            // Example: Const.height 800, card yMax 500 and Fonts.poeheight 40 give height 292,
            // width 584 and y 504; with next.area.x 960, x is (960 - 584) / 2 = 188, centring it
            // in that gap.
            float height = Const.height - Challenges.current[0].back.yMax - Fonts.poeheight*0.2f;
            float width = height*2.0f;
            float x = (next.area.x - width)*0.5f;
            float y = Challenges.current[0].back.yMax + Fonts.poeheight*0.1f;

            calloutrect = new Rect(x, y, width, height);
            hascalloutrect = true;
        }

        int idx = (int)((object[])e.parms)[0];
        bool skipped = (bool)((object[])e.parms)[1];

        if (!flipped[idx])
        {
            float pref;
            switch (idx)
            {
                case 0: pref = instance.pref1; break;
                case 1: pref = instance.pref2; break;
                default: pref = instance.pref3; break;
            }
            // The challenge is completed once the flip passes halfway; flipped stops later updates
            // of the same tween from completing it again.
            if (pref > 0.5f)
            {
                // Complete it
                flipped[idx] = true;
                Challenges.CompleteChallenge(idx, skipped);

                // When no slot is left completed, Next is raised and the chosen callout is shown;
                // a callout of the right type is reused, and a doubler callout gets its discounted
                // or full price set again for challreward.
                if (!Challenges.current[0].completed && !Challenges.current[1].completed && !Challenges.current[2].completed)
                {
                    // Switch to popup callout
                    if (advertisedoubler)
                    {
                        if (callout == null || !(callout is DoublerCallout))
                        {
                            callout = new DoublerCallout(calloutrect, challreward);
                            if (doubleronsale) (callout as DoublerCallout).SetDiscounted(challreward);
                        }
                        else if (doubleronsale) (callout as DoublerCallout).SetDiscounted(challreward);
                        else (callout as DoublerCallout).SetFullPrice(challreward);
                    }
                    else if (advertisecolors)
                    {
                        if (callout == null || !(callout is ColorCallout))
                        {
                            callout = new ColorCallout(calloutrect);
                        }
                    }
                    else if (advertisegold)
                    {
                        if (callout == null || !(callout is GoGoldCallout))
                        {
                            callout = new GoGoldCallout(calloutrect);
                        }
                    }

                    HOTween.To(instance, 1, new TweenParms().Prop("pnext", 1.0f).Ease(EaseType.EaseOutBack));
                    if (advertisecolors || advertisedoubler || advertisegold) instance.OpenOther("pcallout", 0.6f);
                }
            }
        }
    }

    /// <summary>
    /// Picks the offer: the doubler at even odds, since integer Random.Range(0, 2) yields 0 or 1,
    /// when the account lacks it and challreward is positive; otherwise colors when gems exceed 14
    /// and one of the first 15 colors is locked; otherwise gold.
    /// </summary>
    public static void Open(bool _fromgameover, int _challreward)
    {
        // The first shop deal's index decides which value the doubler callout passes to
        // A3.TryPurchase.
        doubleronsale = Shop.Offers.deals[0].dealidx == 5;
        challreward = _challreward;
        advertisedoubler = !Account.hasdoubler && challreward > 0 && Random.Range(0, 2) == 0;
        advertisecolors = !advertisedoubler && Account.gems > 14;
        if (advertisecolors)
        {
            advertisecolors = false;
            for (int i = 0; i < 15; i++)
            {
                if (Shop.Colors.colors[i].locked)
                {
                    advertisecolors = true;
                    break;
                }
            }
        }
        advertisegold = !advertisedoubler && !advertisecolors;

        instance.gameObject.SetActive(true);
        fromgameover = _fromgameover;

        next.title.val = _fromgameover ? "Play Again" : "Next Board";

        if (HOTween.IsTweening(instance)) HOTween.Kill(instance);
        HOTween.Kill(instance);
        instance.Tween(1);
        open = true;

        // All progress fields restart at 0 and flipped is replaced, so no flip or callout carries
        // over from the last opening before p1 to p6 are raised again in order.
        instance.pcallout = instance.pnext = instance.pref1 = instance.pref2 = instance.pref3 = instance.p1 = instance.p2 = instance.p3 = instance.p4 = instance.p5 = instance.p6 = 0;
        flipped = new bool[3];

        instance.OpenOther("p1", 0.3f);
        instance.OpenOther("p2", 0.4f);
        instance.OpenOther("p3", 0.5f);
        instance.OpenOther("p4", 0.6f);
        instance.OpenOther("p5", 0.7f);
        instance.OpenOther("p6", 0.8f);
    }

    public static void Close()
    {
        // The gem counter fades only when not returning from game over, and open is cleared at
        // once so input stops while the coroutine runs.
        if (!fromgameover) Const.counter.Fade();
        if (HOTween.IsTweening(instance)) HOTween.Kill(instance);
        instance.StartCoroutine("CloseCoroutine");
        open = false;
    }

    /// <summary>
    /// Closes elements in reverse of Open, 0.1 seconds apart, then deactivates the object half a
    /// second after the last one.
    /// </summary>
    public IEnumerator CloseCoroutine()
    {
        CloseOther("p6");
        CloseOther("pnext");
        CloseOther("pcallout");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p5");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p4");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p3");
        Tween(0);
        yield return new WaitForSeconds(0.1f);
        CloseOther("p2");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p1");
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
    }

    public static void CloseCallout()
    {
        // Hides only the callout and leaves the rest of the overlay open.
        instance.CloseOther("pcallout");
    }
}
