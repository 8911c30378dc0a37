/*
 * Runs a full-screen popup with three pages: a picker between rush and casual play, a rush page
 * with three refreshable challenge cards and a purchase callout, and a casual page with three
 * board sizes. Start builds every control once from the screen size and assigns instance, which
 * the static members use, then hides the object. Open activates it and fades in six staggered
 * parts, p1 to p6, and may start Load, which loads the chosen scene additively in the background.
 * Each frame Update polls input for the page in idx, and the static Draw paints that page with
 * each element scaled by its part's fraction. Page changes run through the Transition coroutine,
 * and closing runs through CloseCoroutine, which waits for any scene load before deactivating.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Holoville.HOTween;

//Intermediate popup

public class Intermediate : Overlay {

    /// <summary>
    /// Assigned in Start, so the static members need Start to have run.
    /// </summary>
    public static Intermediate instance;
    
    /// <summary>
    /// Page numbers used by idx, next and Open's argument. CHAS is the rush page with challenges,
    /// CASUAL the size picker and MODE the picker between the two.
    /// </summary>
    public static class IDX {        
        public const int CHAS = 0;
        public const int CASUAL = 1;
        public const int MODE = 2;
    }
    
    /// <summary>
    /// Gates Update. Open sets it and Close clears it at once, so input stops while the closing
    /// animation still plays.
    /// </summary>
    public static bool open = false;
    [HideInInspector]
    public float confirm=0f;
    /// <summary>
    /// Index of the pressed challenge refresh button, used by Extensions.CheckButtons and by Draw
    /// to show that card pressed. -1 means none.
    /// </summary>
    static int rsel = -1;
    /// <summary>
    /// Same role as rsel for the buttons of the confirmation popup.
    /// </summary>
    static int csel = -1;    
    /// <summary>
    /// Each sel/dow pair tracks one button's press for Extensions.CheckButton: m is the rush play
    /// button, save the casual continue button, b the back button, and r and c the challenge and
    /// confirmation buttons.
    /// </summary>
    static bool mdow = false;
    static bool msel = false;
    static bool rdow = false;
    static bool cdow = false;
    static bool savesel = false;
    static bool savedow = false;
    static bool bsel = false;
    static bool bdow = false;
    [HideInInspector]
    public float pref1=0f;
    [HideInInspector]
    public float pref2=0f;
    [HideInInspector]
    public float pref3=0f;
    [HideInInspector]
    public float pcallout = 0f;
    /// <summary>
    /// Per card, set once the flip passes halfway so Challenges.CompleteChallenge runs once per
    /// flip. It is cleared when the flip tween ends, or replaced when Transition or CloseCoroutine
    /// kill the tweens.
    /// </summary>
    static bool[] flipped = new bool[3];
    /// <summary>
    /// Page that Transition switches to and that Load reads to pick the scene.
    /// </summary>
    static int next;
    
    /// <summary>
    /// Backing field for idx. Reading it has no side effect.
    /// </summary>
    static int _idx;
    public static int idx {
        get { return _idx; }
        // Setting CHAS restarts the "REFRESH" timer with the seconds left of the hour since
        // Account.lastrefresh. For a refresh 1200 s ago, diff is 3600-1200 = 2400. With no
        // lastrefresh it is the full 3600. Any other value is just stored.
        set {
             if (value==Intermediate.IDX.CHAS) {
                 int diff = 3600;
                 if (Account.lastrefresh != null) {
                     // lastrefresh is parsed as a date string and compared with local Now, so the
                     // result is elapsed wall-clock time.
                     System.TimeSpan t = System.TimeSpan.FromTicks(System.DateTime.Now.Ticks - System.DateTime.Parse(Account.lastrefresh).Ticks);
                     diff -= (int)t.TotalSeconds;
                 }
                 Timer.Start("REFRESH", true, diff);
             }
             _idx = value;
        }
    }
    
    /// <summary>
    /// Unity calls this on pause and on resume. Assigning idx to itself runs the setter, so on the
    /// rush page the timer is recomputed from the clock after time spent in the background.
    /// </summary>
    void OnApplicationPause(bool paused) {
        //Reset so that any logic relying on changes will run
        idx = idx;
    }   

    /// <summary>
    /// True only once the overlay's overall fade p has reached exactly 1, which Open requests with
    /// Tween(1f).
    /// </summary>
    public static bool fullyvisible { get { return instance.p == 1f; } }    

    /// <summary>
    /// Every rect is a fraction of Screen.width and Const.height. DontDestroyOnLoad keeps the popup
    /// alive across the additive scene loads it starts.
    /// </summary>
    void Start() {
        instance = this;
        DontDestroyOnLoad(gameObject);
        
        string jotsstring = "How is Casual Mode different?\n- There is no time, no boosts and no challenges.\n- There are 3 boards, and a bonus board.\n- Spelling X words clears a board.\n- You need all 3 bonus words to play the bonus board.\n- In the bonus board, tiles will drop away.\n- The bonus round ends after 5 words are spelled.";
        // Measured unscaled here. The jots width at its text size is derived below from this.
        float jotswidth = Fonts.rob.CalcSize(new GUIContent(jotsstring)).x;
        Texture2D gridtex = Resources.Load("Mode/Grid",typeof(Texture2D)) as Texture2D;
        Texture2D gemtex = Resources.Load("Mode/Gem",typeof(Texture2D)) as Texture2D;
        Texture2D strktex = Resources.Load("Mode/Strike",typeof(Texture2D)) as Texture2D;        
        Material whitemat = new Material(Const.guitex);
        whitemat.color = Const.colr[17];
        //Play
        float height = Const.height,width = Screen.width;
        // Margin is 1.25% of width, and back is 11% of height tall and three times as wide. With
        // width 1024 and height 768 that is a margin of 12.8 and a 253.44 by 84.48 button. Play is
        // then 1.25 times larger, at 316.8 by 105.6, anchored to the bottom-right corner.
        float minmargin = width*0.0125f,buttheight = height*0.11f,buttwidth = buttheight*3f;
        Shared.back = new Button(new Rect(minmargin,minmargin,buttwidth,buttheight),"Back",0.4f);
        buttwidth *= 1.25f;
        buttheight *= 1.25f;
        Rect playrect = new Rect(width-minmargin-buttwidth,height-buttheight-minmargin,buttwidth,buttheight);
        Shared.play = new Button(playrect,string.Empty,1f);
        // The title keeps a fixed aspect ratio and is centered within the left 65% of the play
        // button, leaving the right part for the arrow.
        float ptitlewidth = buttwidth*0.65f,ptitleheight = ptitlewidth*0.28309572f;
        Shared.playtitle = new ImageAlpha8(new Rect(playrect.x+(playrect.width*0.65f-ptitlewidth)*0.5f,playrect.y+(playrect.height-ptitleheight)*0.5f,ptitlewidth,ptitleheight),Const.rushf,Const.GTwhite);
        Shared.arrow = new ImageAlpha8(new Rect(width-minmargin*2f-buttwidth*0.25f,height-buttheight-minmargin+buttheight*0.2f,buttheight*0.6f*1.0114943f,buttheight*0.6f),Const.arro,Const.GTwhite);        
        //Challs
        float titleheight = height*0.15f, subtitleheight = height*0.075f;
        Challs.title = new PoeText(new Rect(0,0,width,titleheight),"Ready?",0.7f);
        Challs.subtitle = new RobText(new Rect(0f,height*0.175f,width,subtitleheight),"Complete challenges to earn Gems!",0.5f);
        //Cas
        float jotsscaledwidth = jotswidth*Fonts.ratio.x*0.6f;
        Cas.title = new PoeText(new Rect(0,0,width,titleheight),"Pick a Size",0.7f);        
        Cas.jots = new RobText(new Rect((width-jotsscaledwidth)*0.5f,height*0.24f,jotsscaledwidth,height*0.4f),jotsstring,0.6f);
        Cas.inprogress = new Button(new Rect(width*0.1f,height*0.84f,width*0.8f,height*0.12f),"Continue saved game instead",0.55f);
        // Three cards, each 30% of the width with gaps. The numbers 5, 10 and 15 match Cas.keys
        // and the Casual.size set when a card is tapped.
        Cas.sizes = new SizeSelect[3];
        Cas.sizes[0] = new SizeSelect(new Rect(width*0.025f,height*0.25f,width*0.3f,height*0.55f),"Short",5);
        Cas.sizes[1] = new SizeSelect(new Rect(width*0.35f,height*0.25f,width*0.3f,height*0.55f),"Medium",10);
        Cas.sizes[2] = new SizeSelect(new Rect(width*0.675f,height*0.25f,width*0.3f,height*0.55f),"Long",15);
        //Mode
        Mode.title = new PoeText(new Rect(0,0,width,titleheight),"Pick a Mode",0.7f);
        Mode.rush_back = new BorderedArea(new Rect(width*0.04f,height*0.25f,width*0.44f,height*0.65f));
        Mode.rush_title = new PoeText(new Rect(width*0.04f,height*0.28f,width*0.44f,height*0.08f),"RUSH Mode",0.7f);        
        string rushdescription = "Earn gems by clearing as\nmany boards as you can\nbefore time runs out.";
        // Height of the description at its text size, which is smaller on iPad. The casual
        // description reuses it, so both panels align.
        float rdescript = Fonts.rob.CalcSize(new GUIContent(rushdescription)).y*Fonts.ratio.y*(Device.iPad ? 0.475f : 0.525f);
        Mode.rush_description = new RobText(new Rect(width*0.04f,height*0.875f-rdescript,width*0.44f,rdescript),rushdescription,(Device.iPad ? 0.475f : 0.525f));
        float iwidth = width*0.25f,iheight = iwidth*0.57461023f;
        // Centers the 25%-wide grid icon across the panel, and vertically in the space between the
        // title and the description.
        playrect = new Rect(width*0.05f+(width*0.4f-iwidth)*0.5f,height*0.38f+(height*0.48f-rdescript-iheight)*0.5f,iwidth,iheight);
        Mode.rush_grid = new Image(playrect,gridtex);
        // Square badge at the grid's top-right corner, 22.5% of the grid's width. The gem overlaps
        // the bottom-left corner.
        Mode.rush_iconback = new Button(new Rect(playrect.x+playrect.width*0.925f,playrect.y+playrect.height*0.025f,playrect.width*0.225f,playrect.width*0.225f),string.Empty,1f);
        Mode.rush_gem = new Image(new Rect(playrect.x-playrect.width*0.14f,playrect.y+playrect.height*0.76f,playrect.width*0.2f*1.0106384f,playrect.width*0.2f),gemtex);
        // playrect is reused to center the infinity image inside the badge, keeping the texture's
        // aspect.
        playrect = Mode.rush_iconback.area;                        
        float infywidth = playrect.width*0.8f,infyheight = infywidth*Images.Pre.infinity.height/Images.Pre.infinity.width;
        Mode.rush_infinity = new ImageAlpha8(new Rect(playrect.x+(playrect.width-infywidth)*0.5f,playrect.y+(playrect.height-infyheight)*0.5f,infywidth,infyheight),Images.Pre.infinity,Const.GTwhite);
        Mode.rush_play = new PoeText(Mode.rush_back.rect,"Play",1f);
        Mode.rush_overlay = new ImageAlpha8(Mode.rush_back.rect,Const.pixl,Const.GToverlay);
        Mode.cas_back = new BorderedArea(new Rect(width*0.52f,height*0.25f,width*0.44f,height*0.65f));
        Mode.cas_title = new PoeText(new Rect(width*0.52f,height*0.28f,width*0.44f,height*0.08f),"Casual Mode",0.7f);
        Mode.cas_description = new RobText(new Rect(width*0.52f,height*0.875f-rdescript,width*0.44f,rdescript),"No time limit. Clear 3 boards\nfor a chance at a bonus round!",(Device.iPad ? 0.475f : 0.525f));        
        playrect = new Rect(width*0.55f+(width*0.4f-iwidth)*0.5f,height*0.38f+(height*0.48f-rdescript-iheight)*0.5f,iwidth,iheight);
        Mode.cas_grid = new Image(playrect,gridtex);
        Mode.cas_iconback = new Button(new Rect(playrect.x+playrect.width*0.925f,playrect.y+playrect.height*0.025f,playrect.width*0.225f,playrect.width*0.225f),string.Empty,1f);
        Mode.cas_x3 = new PoeText(Mode.cas_iconback.area,"x3",Device.iPad ? 0.475f : 0.525f,0);        
        Mode.cas_timer = new Image(new Rect(playrect.x-playrect.width*0.14f,playrect.y+playrect.height*0.76f,playrect.width*0.2f*0.8440367f,playrect.width*0.2f),Images.Pre.timericon);
        // Turns the timer rect into a square centered on it, then grows it 1.5 times around the
        // same center. For a timer 40 wide, a 40 square is shifted by -10 on each axis and becomes
        // 60, so the strike covers the icon.
        playrect = Mode.cas_timer.rect;
        playrect.y += (playrect.height-playrect.width)*0.5f;
        playrect.height = playrect.width;
        playrect.x -= playrect.width*0.25f;
        playrect.y -= playrect.height*0.25f;
        playrect.width *= 1.5f;
        playrect.height *= 1.5f;
        Mode.cas_strike = new ImageAlpha8(playrect,strktex,whitemat);
        Mode.cas_play = new PoeText(Mode.cas_back.rect,"Play",1f);
        Mode.cas_overlay = new ImageAlpha8(Mode.cas_back.rect,Const.pixl,Const.GToverlay);
        //Confirm
        minmargin = height*0.025f;
        Confirm.popup = new Popup(new Rect(width*0.1f,height*0.3f,width*0.8f,height*0.4f));
        Confirm.yesbutton = new Button(new Rect(width*0.65f-minmargin,height*0.575f,width*0.25f,height*0.125f-minmargin),"Yes",0.5f);
        Confirm.nobutton = new Button(new Rect(width*0.1f+minmargin,height*0.575f,width*0.25f,height*0.125f-minmargin),"No",0.5f);
        Confirm.okbutton = new Button(new Rect(width*0.375f,height*0.575f,width*0.25f,height*0.125f-minmargin),"Ok",0.5f);        
        // Hidden until Open activates it. Update and coroutines do not run while the object is
        // inactive.
        gameObject.SetActive(false);
    }    
    
    void Update() {
        // The Shop or GoGold screens drawn above the popup take input from it.
        if (!open || Shop.open || GoGold.open) return;
        
        if (Input.GetKeyDown(KeyCode.Escape)) {
            A3.ScreenDisplay("shop","intermediate_popup_back_button");
            Close();
            return;
        }
        switch (idx) {
            case Intermediate.IDX.CHAS:
                // Tapping the gem counter opens the gems shop.
                if (Const.counter.Check()) {
                    A3.ScreenDisplay("shop_gems","intermediate_popup_rushed_buy_gems_button");
                    Shop.Open(Shop.IDX.GEMS,6);
                }
                // Challs.Check leaves exactly one advertise flag true. This test matches Draw's,
                // so a gold callout neither draws nor reacts for noads accounts.
                if (((Challs.advertisegold && !Account.noads)) || Challs.advertisenoboosts || Challs.advertisesale || Challs.advertisenoboostssale) {
                    if (Challs.advertisegold && Challs.callout.Check()) {
                        A3.TryPurchase(30,"intermediate_popup_rushed_go_gold_callout");
                        return;
                    }
                    else if (Challs.advertisenoboosts && Challs.callout.Check()) {
                        // The cast holds because Challs.Check sets a NoBoostsCallout whenever
                        // advertisenoboosts stays true. The boost title picks the purchase index
                        // and analytics id, and a title not listed returns without a purchase.
                        NoBoostsCallout noboostscallout = (NoBoostsCallout)Challs.callout;
                        Shop.iscallout = true;
                        Shop.isfrom = 6;
                        int nb_buyidx = -1;
                        string nb_sku = null;
                        switch (noboostscallout.b.title) {
                            case "Bonus Buddy":
                                nb_buyidx = 27;
                                nb_sku = "intermediate_popup_rushed_no_buddies_callout";
                                break;
                            case "Chill Out":
                                nb_buyidx = 28;
                                nb_sku = "intermediate_popup_rushed_no_chills_callout";
                                break;
                            case "Skip Board":
                                nb_buyidx = 29;
                                nb_sku = "intermediate_popup_rushed_no_skips_callout";
                                break;
                        }
                        
                        if (nb_buyidx<0) return;
                        A3.TryPurchase(nb_buyidx,nb_sku);
                        return;
                    }   
                    else if (Challs.advertisenoboostssale && Challs.callout.Check()) {
                        // Same as above, for a sale on a boost the player has none of.
                        NoBoostsSaleCallout nosalecallout = (NoBoostsSaleCallout)Challs.callout;
                        Shop.iscallout = true;
                        Shop.isfrom = 6;
                        int nbs_buyidx = -1;
                        string nbs_sku = null;
                        switch (nosalecallout.b.title) {
                            case "Bonus Buddy":
                                nbs_buyidx = 11;
                                nbs_sku = "intermediate_popup_rushed_buddies_sale_callout";
                                break;
                            case "Chill Out":
                                nbs_buyidx = 12;
                                nbs_sku = "intermediate_popup_rushed_chills_sale_callout";
                                break;
                            case "Skip Board":
                                nbs_buyidx = 10;
                                nbs_sku = "intermediate_popup_rushed_skips_sale_callout";
                                break;
                        }
                        
                        if (nbs_buyidx<0) return;
                        A3.TryPurchase(nbs_buyidx,nbs_sku);
                        return;
                    }
                    else if (Challs.advertisesale && Challs.callout.Check()) {
                        Shop.iscallout = true;
                        SaleCallout salecallout = (SaleCallout)Challs.callout;
                        A3.TryPurchase(salecallout.dealidx,"intermediate_popup_rushed_sale_callout");
                    }
                }
                // While the confirmation is open, its buttons take input and the refresh buttons
                // are ignored.
                if (Confirm.open) {
                    CheckConfirmationChallenges();
                }
                else {                
                    // A value of 0 or more is the index of the challenge whose refresh button was
                    // tapped.
                    int check = Extensions.CheckButtons(ref rsel,ref rdow,new Rect[]{Challenges.current[0].refback.rect,Challenges.current[1].refback.rect,Challenges.current[2].refback.rect});
                    if (check>=0) {
                        string id = "intermediate_popup_rushed_refresh_challenge_"+check.ToString();
                        // Noads accounts refresh freely, others once per hour while
                        // Account.canrefresh holds, and the rest are sent to GoGold. Refresh reads
                        // Confirm.idx, so the tapped index is stored before GoGold opens.
                        if (Account.noads) {
                            A3.ScreenDisplay("refresh_challenge_popup_gold",id);
                            OpenConfirmation("Refresh Challenge?","You can refresh as often as you like!",check);
                        }
                        else if (Account.canrefresh) {
                            A3.ScreenDisplay("refresh_challenge_popup_free",id);
                            OpenConfirmation("Refresh Challenge?","You can only refresh once every hour",check);
                        }
                        else {
                            A3.ScreenDisplay("gogold_refresh",id);
                            Confirm.idx = check;
                            GoGold.Open(1,id);
                        }
                    }
                }
                // Play is accepted only once Load has finished the game scene.
                if (Game.loaded && Extensions.CheckButton(ref Shared.play.area,ref msel,ref mdow)) {
                    Const.counter.Fade();
                    Close();
                    Game.ContinueFromAd();
                    Home.inst.gameObject.SetActive(false);
                }
                break;
            case Intermediate.IDX.CASUAL:
                // Continuing keeps the save. Picking a size below clears it first.
                if (Casual.hasload && Extensions.CheckButton(ref Cas.inprogress.area,ref savesel,ref savedow)) {                    
                    Close();                    
                    Casual.ContinueFromAd();
                    Home.inst.gameObject.SetActive(false);                    
                }
                // Card i starts a game of size (i+1)*5. For i=1 the id ends in "CAS10" and
                // Casual.size is 10.
                for (int i=0;i<3;++i) {
                    if (Cas.sizes[i].Check()) {
                        if (Casual.hasload) Casual.ClearSave(true);
                        bool playedcasual = false;
                        // Any CAS stats entry with a game played counts as having played casual.
                        // This picks which screen name is logged.
                        foreach (KeyValuePair<string,Stats> kavp in Account.stats) {
                            if (kavp.Key.Substring(0,3)=="CAS" && kavp.Value.games>0) {
                                playedcasual = true;
                            }
                        }
                        if (!playedcasual) {
                            A3.ScreenDisplay("casual_how_to_play","intermediate_popup_casual_new_CAS"+((i+1)*5).ToString());
                        }
                        else {
                            A3.ScreenDisplay("casual","intermediate_popup_casual_new_CAS"+((i+1)*5).ToString());
                        }
                        Close();
                        Casual.size = (i+1)*5;
                        Casual.ContinueFromAd();
                        Home.inst.gameObject.SetActive(false);
                        return;
                    }
                }
                break;
            case Intermediate.IDX.MODE:
                // Tapping a panel restarts Transition from the start toward that page. The loading
                // flag makes sure each scene's Load is started once.
                if (Extensions.CheckButton(ref Mode.rush_back.rect,ref Mode.rsel,ref Mode.rdow)) {
                    A3.ScreenDisplay("intermediate_popup_rushed","intermediate_popup_select_mode_rushed_button");
                    next = Intermediate.IDX.CHAS;
                    StopCoroutine("Transition");
                    StartCoroutine("Transition");
                    if (!Game.loading) {
                        Game.loading = true;
                        instance.StartCoroutine("Load");
                    }
                }
                if (Extensions.CheckButton(ref Mode.cas_back.rect,ref Mode.csel,ref Mode.cdow)) {
                    A3.ScreenDisplay("intermediate_popup_casual","intermediate_popup_select_mode_casual_button");
                    next = Intermediate.IDX.CASUAL;
                    StopCoroutine("Transition");
                    StartCoroutine("Transition");
                    if (!Casual.loading) {
                        Casual.loading = true;
                        instance.StartCoroutine("Load");
                    }
                }
                break;
        }
        // From the picker, back closes the popup. From either sub-page it returns to the picker.
        if (Extensions.CheckButton(ref Shared.back.area,ref bsel,ref bdow)) {
            switch (idx) {
                case Intermediate.IDX.MODE:
                    A3.ScreenDisplay("home","intermediate_popup_select_mode_back_button");
                    Close();
                    break;
                case Intermediate.IDX.CHAS:
                case Intermediate.IDX.CASUAL:
                    A3.ScreenDisplay("intermediate_popup_select_mode","intermediate_popup_"+((idx==Intermediate.IDX.CHAS) ? "rushed" : "casual")+"_back_button");                        
                    next = Intermediate.IDX.MODE;
                    StopCoroutine("Transition");
                    StartCoroutine("Transition");
                    break;
            }
        }
    }
    
    /// <summary>
    /// Starts the same card flip as the confirmation's Yes, for the card in Confirm.idx. When
    /// Confirm.idx is 2, the field tweened is "pref3". The tween goes to 1 over 1 s, with the index
    /// passed to both callbacks.
    /// </summary>
    public static void Refresh() {
        string field = "pref"+(Intermediate.Confirm.idx+1).ToString();
        HOTween.To(instance,1f,new TweenParms().Prop(field,1f).OnComplete(CompleteChallenge,Intermediate.Confirm.idx).OnUpdate(CheckRefreshStatus,Intermediate.Confirm.idx).Ease(EaseType.EaseOutExpo));
    }
    /// <summary>
    /// A Confirm.idx of -1 shows a single Ok button. Otherwise Yes (0) and No (1) are shown.
    /// </summary>
    void CheckConfirmationChallenges() {
        if (Confirm.idx==-1) {
            if (Extensions.CheckButtons(ref csel,ref cdow,new Rect[]{Confirm.okbutton.area})==0) {
                CloseConfirmation();
            }
        }
        else {
            switch (Extensions.CheckButtons(ref csel,ref cdow,new Rect[]{Confirm.yesbutton.area,Confirm.nobutton.area})) {
                case 0:
                    string field = "pref"+(Confirm.idx+1).ToString();
                    // Builds the flip tween before CloseConfirmation, which only tweens confirm,
                    // so the two run together.
                    HOTween.To(instance,1f,new TweenParms().Prop(field,1f).OnComplete(CompleteChallenge,Intermediate.Confirm.idx).OnUpdate(CheckRefreshStatus,Intermediate.Confirm.idx).Ease(EaseType.EaseOutExpo));
                    CloseConfirmation();
                    break;
                case 1:
                    CloseConfirmation();
                    break;
            }
        }
    }
    
    /// <summary>
    /// Runs on every update of a flip tween. EaseOutExpo moves fast early, so the 0.5 midpoint
    /// comes soon after the flip starts. The flipped guard limits the call to one per flip.
    /// </summary>
    static void CheckRefreshStatus(TweenEvent e) {
        int idx = (int)((object[])e.parms)[0];
        if (!flipped[idx] && ((idx==0 && instance.pref1>0.5f) || (idx==1 && instance.pref2>0.5f) || (idx==2 && instance.pref3>0.5f))) {
            flipped[idx] = true;
            Challenges.CompleteChallenge(idx,true);
        }
    }
    
    /// <summary>
    /// Runs when the flip ends. Zeroing the card's pref returns Draw to DrawRefreshable, and
    /// clearing flipped readies the card for its next refresh.
    /// </summary>
    static void CompleteChallenge(TweenEvent e) {
        int idx = (int)((object[])e.parms)[0];
        switch (idx) {
            case 0:
                instance.pref1 = 0f;
                break;
            case 1:
                instance.pref2 = 0f;
                break;
            case 2:
                instance.pref3 = 0f;
                break;
        }
        flipped[idx] = false;
    }
    
    /// <summary>
    /// The text is rebuilt on each open since it differs per case. The description is wrapped in
    /// Const.instr and Const.insb. The elastic ease makes the popup overshoot as it scales in.
    /// </summary>
    static void OpenConfirmation(string title,string description,int idx) {                
        description = Const.instr+" "+description+Const.insb;
        float width = Screen.width,height = Const.height;
        Confirm.title = new PoeText(new Rect(width*0.1f,height*0.35f,width*0.8f,height*0.125f),title,0.7f);
        Confirm.description = new RobText(new Rect(width*0.1f,height*0.475f,width*0.8f,height*0.075f),description,0.55f);
        Confirm.idx = idx;
        Confirm.open = true;
        HOTween.To(instance,1f,new TweenParms().Prop("confirm",1f).Ease(EaseType.EaseOutElastic));
    }
    /// <summary>
    /// Input stops at once, but Draw keeps painting the popup while confirm fades out over 0.5 s,
    /// with no button shown pressed.
    /// </summary>
    void CloseConfirmation(){
        Confirm.open = false;
        HOTween.To(instance,0.5f,new TweenParms().Prop("confirm",0f).Ease(EaseType.EaseOutExpo));
    }
    
    /// <summary>
    /// Rebuilds each card's high-score digits from the stats entry named in Cas.keys, in the same
    /// order as the cards.
    /// </summary>
    static void UpdateCasualScores() {
        for (int i=0;i<3;++i) {
            Rect drect = Cas.sizes[i].digitsrect;
            Cas.sizes[i].score = new Digits(Account.stats[Cas.keys[i]].highscore,drect.x,drect.y,drect.width,drect.height,2);
        }
    }

    /// <summary>
    /// Kills all tweens on the instance, which can cut a card flip short, so pref and flipped are
    /// reset. Parts close in steps of 0.05 s, and idx changes only after that, so the old page
    /// stays drawn while it fades. The new page then opens in steps of 0.1 s.
    /// </summary>
    IEnumerator Transition() {
        //Stop close
        StopCoroutine("CloseCoroutine");
        //Cancel any tween that might be going on
        HOTween.Kill(instance);        
        pref1 = pref2 = pref3 = 0f;
        flipped = new bool[3];
        //Ensure we are visible.
        if (instance.p<1f) instance.p = 1f;
        CloseOther("p1");        
        // idx is still the page being left, so the counter fades when leaving rush. It appears
        // again below when entering rush.
        if (idx==Intermediate.IDX.CHAS) {
            Const.counter.Fade();
        }
        yield return new WaitForSeconds(0.05f);
        CloseOther("p2");
        yield return new WaitForSeconds(0.05f);
        CloseOther("p3");
        if (idx==Intermediate.IDX.CHAS) CloseOther("pcallout");
        yield return new WaitForSeconds(0.05f);
        CloseOther("p4");
        yield return new WaitForSeconds(0.05f);
        CloseOther("p5");
        yield return new WaitForSeconds(0.05f);
        CloseOther("p6");
        
        //Pause for dramatic effect
        yield return new WaitForSeconds(0.1f);
        // Prepares the next page before it is shown: fresh scores and the account color for
        // casual, and the counter and a new callout for rush.
        if (next==Intermediate.IDX.CASUAL) {
            UpdateCasualScores();
            for (int i=0;i<3;++i) {
                Cas.sizes[i].select.col = Shop.Colors.options[Account.color];
            }
        }
        else if (next==Intermediate.IDX.CHAS) {
            Const.counter.Appear();
            Challs.Check();
        }        
        // Goes through the setter, so entering the rush page restarts the refresh timer.
        idx = next;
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
    }
    
    /// <summary>
    /// Controls of the mode picker. Its rsel/csel are bools per panel, unlike the outer int rsel
    /// and csel.
    /// </summary>
    public static class Mode {
        public static BorderedArea rush_back;
        public static BorderedArea cas_back;
        public static PoeText rush_title;
        public static PoeText rush_play;
        public static PoeText cas_title;
        public static PoeText title;
        public static PoeText cas_x3;
        public static PoeText cas_play;
        public static Image rush_grid;        
        public static Image rush_gem;
        public static Image cas_grid;
        public static Image cas_timer;
        public static Image rush_overlay;
        public static Image cas_overlay;
        public static Button rush_iconback;
        public static Button cas_iconback;
        public static ImageAlpha8 rush_infinity;
        public static ImageAlpha8 cas_strike;
        public static RobText rush_description;
        public static RobText cas_description;
        public static bool rdow = false;
        public static bool cdow = false;        
        public static bool rsel = false;
        public static bool csel = false;
    }
    
    /// <summary>
    /// Controls of the rush page and the choice of which purchase callout it shows.
    /// </summary>
    public static class Challs {
        public static PoeText title = null;
        public static RobText subtitle;
        public static Digits score;
        public static Vector2 scoremidp;
        public static bool advertisegold;
        public static bool advertisesale;
        public static bool advertisenoboosts;
        public static bool advertisenoboostssale;
        public static Callout callout;
        static bool hascalloutrect;
        static Rect calloutrect;
        
        /// <summary>
        /// Picks, in order: a sale on a boost the player has none of, when deals[1] matches that
        /// boost; else a callout for that missing boost; else a 50% chance of the sale in deals[0],
        /// unless its dealidx is 5; else gold. A callout of the same kind is kept rather than
        /// rebuilt.
        /// </summary>
        public static void Check(float delay=0f) {
            if (!hascalloutrect) {
                // Fills the space below the first card with a 2:1 rect, centered left of the play
                // button. With height 768, the card's bottom at 600 and space 10, it is 148 tall,
                // 296 wide and sits at y 610.
                float calloutheight = Const.height-Challenges.current[0].back.yMax-Fonts.space*2f;
                float calloutwidth = calloutheight*2f;
                float calloutypos = Const.height-calloutheight-Fonts.space;
                calloutrect = new Rect((Shared.play.area.x-calloutwidth)*0.5f,calloutypos,calloutwidth,calloutheight);
                hascalloutrect = true;
            }
            
            advertisenoboosts = Account.buddies==0||Account.chills==0||Account.skips==0;
            advertisenoboostssale = false;

            if (advertisenoboosts) {
                // Drops a sale callout from an earlier check, so it is not kept when no deal
                // matches now.
                if (callout is NoBoostsSaleCallout) callout = null;
                if (Account.buddies==0 && Shop.Offers.deals[1].dealidx == 11) {
                    callout = new NoBoostsSaleCallout(calloutrect,Boost.budd);
                }
                else if (Account.chills==0 && Shop.Offers.deals[1].dealidx==12) {
                    callout = new NoBoostsSaleCallout(calloutrect,Boost.chil);
                }
                else if (Account.skips==0 && Shop.Offers.deals[1].dealidx==10) {
                    callout = new NoBoostsSaleCallout(calloutrect,Boost.skip);
                }
                if (callout is NoBoostsSaleCallout) {
                    advertisenoboostssale = true;
                    advertisenoboosts = false;
                }
            }
            // Random.Range with ints excludes the upper bound, so this is 0 or 1, a 50% chance.
            advertisesale = !advertisenoboostssale && !advertisenoboosts && (UnityEngine.Random.Range(0,2)==0) && !(Shop.Offers.deals[0].dealidx==5);
            advertisegold = !advertisenoboostssale && !advertisesale && !advertisenoboosts;           

            if (advertisenoboosts) {                
                // When several boosts are empty, buddies come first, then chills, then skips.
                Boost empty = Account.buddies==0 ? Boost.budd : Account.chills==0 ? Boost.chil : Boost.skip;
                if ((callout==null) || !(callout is NoBoostsCallout) || ((NoBoostsCallout)callout).b!=empty) {                    
                    callout = new NoBoostsCallout(calloutrect,empty);
                }
            }
            if (advertisesale) {
                if ((callout==null) || !(callout is SaleCallout)) {
                    callout = new SaleCallout(calloutrect,Shop.Offers.deals[0].dealidx);
                }
            }
            if (advertisegold) {
                if ((callout==null) || !(callout is GoGoldCallout)) {
                    callout = new GoGoldCallout(calloutrect);
                }
            }
            // Restarting from 0 makes the callout animate in again after delay.
            instance.pcallout = 0f;
            instance.OpenOther("pcallout",delay);
        }
    }
    
    public static class Cas {
        public static PoeText title;
        public static RobText jots;
        public static Button inprogress;
        public static SizeSelect[] sizes;
        /// <summary>
        /// Stats keys in the same order as the size cards.
        /// </summary>
        public static string[] keys = {"CAS5","CAS10","CAS15"};
    }
    
    public static class Shared {
        public static Button play;
        public static Button back;
        public static ImageAlpha8 playtitle;
        public static Image arrow;
    }

    /// <summary>
    /// State of the confirmation popup. idx is the card being refreshed, and open gates its input.
    /// </summary>
    static class Confirm {
        public static PoeText title;
        public static RobText description;
        public static Button yesbutton;
        public static Button nobutton;
        public static Button okbutton;
        public static Popup popup = null;
        public static int idx = 0;
        public static bool open = false;
    }
    
    /// <summary>
    /// Kills tweens and stops a pending close, so reopening during a close works. The page is set
    /// directly, without Transition. The whole overlay fades in, then the parts open from 0.3 s to
    /// 0.8 s.
    /// </summary>
    public static void Open(int switchto=IDX.MODE) {
        instance.StopCoroutine("CloseCoroutine");
        instance.gameObject.SetActive(true);
        idx = switchto;
        next = switchto;
        if (HOTween.IsTweening(instance)) HOTween.Kill(instance);
        switch (switchto) {
            case IDX.CHAS:
                if (!Game.loading) {
                    Game.loading = true;
                    instance.StartCoroutine("Load");       
                }
                // The 0.6 s delay brings the callout in with the later parts.
                Challs.Check(0.6f);
                break;
            case IDX.CASUAL:
                Const.counter.Fade();                
                if (!Casual.loading) {
                    Casual.loading = true;
                    instance.StartCoroutine("Load");
                }
                UpdateCasualScores();
                break;
            case IDX.MODE:
                Const.counter.Fade();
                // Both panels' Play labels take the account's chosen color.
                Mode.rush_play.col = Mode.cas_play.col = Shop.Colors.options[Account.color];
                break;
        }
        instance.Tween(1f);
        open = true;
        instance.OpenOther("p1",0.3f);
        instance.OpenOther("p2",0.4f);
        instance.OpenOther("p3",0.5f);
        instance.OpenOther("p4",0.6f);
        instance.OpenOther("p5",0.7f);
        instance.OpenOther("p6",0.8f);
    }

    public static void Close() {
        // Open faded the counter on the picker page, so leaving from there brings it back.
        if (!Const.counter.visible && idx==Intermediate.IDX.MODE) {
            Const.counter.Appear();
        }
        instance.StopCoroutine("Transition");
        instance.StartCoroutine("CloseCoroutine");
        open = false;
    }
    
    /// <summary>
    /// Reverses the opening order from p6 down to p1, fading the whole overlay midway. It then
    /// waits 0.5 s for the last part before the load check.
    /// </summary>
    public IEnumerator CloseCoroutine() {
        //Stop transition
        StopCoroutine("Transition");
        //Cancel any tween that might be going on
        HOTween.Kill(instance);
        pref1 = pref2 = pref3 = 0f;
        flipped = new bool[3];
        CloseOther("p6");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p5");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p4");
        if (idx==Intermediate.IDX.CHAS) instance.CloseOther("pcallout");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p3");
        Tween(0f);
        yield return new WaitForSeconds(0.1f);
        CloseOther("p2");
        yield return new WaitForSeconds(0.1f);
        CloseOther("p1");
        
        yield return new WaitForSeconds(0.5f);
        //Deactivating stops Load: let a scene that is loading finish first
        while ((Game.loading && !Game.loaded) || (Casual.loading && !Casual.loaded)) yield return null;
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Hides the callout through pcallout. The advertise flags keep it in Draw's calls at scale 0.
    /// </summary>
    public static void CloseCallout() {
        instance.CloseOther("pcallout");
    }
    
    /// <summary>
    /// Static, and draws nothing while the overlay is fully hidden. Each element is scaled by its
    /// part's fraction around its midpoint. GUI.matrix is reset between groups so one group's
    /// scaling does not carry into the next.
    /// </summary>
    public static void Draw() {     
        if (instance.p==0f) return;
        GUI.matrix = Matrix4x4.identity;
        Extensions.DrawBackWithDivider(instance.p);
        Const.counter.Draw(true,true);
        GUI.matrix = Matrix4x4.identity;
        switch (idx) {
            case Intermediate.IDX.CHAS:                               
                Overlay.PinchAndDraw(instance.p2,Challs.title.midp,Challs.title.Draw);
                Overlay.PinchAndDraw(instance.p3,Challs.subtitle.midp,Challs.subtitle.Draw);                
                if ((Challs.advertisegold && !Account.noads) || Challs.advertisenoboosts || Challs.advertisesale || Challs.advertisenoboostssale) {
                    Overlay.PinchAndDraw(instance.pcallout,Challs.callout.midp,Challs.callout.Draw);
                    GUI.matrix = Matrix4x4.identity;
                }
                // While its pref is above 0 a card shows the flip. Otherwise it is refreshable and
                // drawn pressed if its button is down.
                if (instance.pref1>0f) {
                    Overlay.PinchAndDraw(instance.p4,Challenges.current[0].midp,Challenges.current[0].DrawFlip,instance.pref1);
                }
                else {
                    Overlay.PinchAndDraw(instance.p4,Challenges.current[0].midp,Challenges.current[0].DrawRefreshable,rdow && rsel==0);
                }
                if (instance.pref2>0f) {
                    Overlay.PinchAndDraw(instance.p5,Challenges.current[1].midp,Challenges.current[1].DrawFlip,instance.pref2);
                }
                else {
                    Overlay.PinchAndDraw(instance.p5,Challenges.current[1].midp,Challenges.current[1].DrawRefreshable,rdow && rsel==1);
                }
                if (instance.pref3>0f) {
                    Overlay.PinchAndDraw(instance.p6,Challenges.current[2].midp,Challenges.current[2].DrawFlip,instance.pref3);
                }
                else {
                    Overlay.PinchAndDraw(instance.p6,Challenges.current[2].midp,Challenges.current[2].DrawRefreshable,rdow && rsel==2);
                }
                break;
            case Intermediate.IDX.CASUAL:                         
                Overlay.PinchAndDraw(instance.p2,Cas.title.midp,Cas.title.Draw);
                Overlay.PinchAndDraw(instance.p3,Cas.sizes[0].midp,Cas.sizes[0].Draw);
                Overlay.PinchAndDraw(instance.p4,Cas.sizes[1].midp,Cas.sizes[1].Draw);
                Overlay.PinchAndDraw(instance.p5,Cas.sizes[2].midp,Cas.sizes[2].Draw);
                if (Casual.hasload) {
                    Overlay.PinchAndDraw(instance.p4,Cas.inprogress.midp,Cas.inprogress.Draw,savedow);
                }
                break;
            case Intermediate.IDX.MODE:
                Overlay.PinchAndDraw(instance.p2,Mode.title.midp,Mode.title.Draw);
                // A pressed panel shrinks to 85% of its part's scale and shows the overlay with
                // Play.
                float pincher = Mode.rdow ? instance.p3*0.85f : instance.p3;
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_back.Draw);                
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_title.Draw);
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_description.Draw);
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_grid.Draw);
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_gem.Draw);
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_iconback.Draw,false);
                Overlay.PinchAndDraw(pincher,Mode.rush_back.midp,Mode.rush_infinity.Draw);
                if (Mode.rdow) {
                    Overlay.PinchAndDraw(pincher,Mode.rush_play.midp,Mode.rush_overlay.Draw);
                    Overlay.PinchAndDraw(pincher,Mode.rush_play.midp,Mode.rush_play.Draw);
                }
                pincher = Mode.cdow ? instance.p4*0.85f : instance.p4;
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_back.Draw);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_title.Draw);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_description.Draw);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_grid.Draw);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_timer.Draw);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_strike.Draw);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_iconback.Draw,false);
                Overlay.PinchAndDraw(pincher,Mode.cas_back.midp,Mode.cas_x3.Draw);
                if (Mode.cdow) {
                    Overlay.PinchAndDraw(pincher,Mode.cas_play.midp,Mode.cas_overlay.Draw);
                    Overlay.PinchAndDraw(pincher,Mode.cas_play.midp,Mode.cas_play.Draw);                
                }
                GUI.matrix = Matrix4x4.identity;
                break;
        }        
        if (idx==Intermediate.IDX.CHAS) {
            Overlay.PinchAndDraw(instance.p3,Shared.play.midp,Shared.play.Draw,mdow);
            // While pressed, the arrow and title get the same Const.pinch scale around the
            // button's midpoint as the button, so all three shrink together.
            if (mdow) GUIUtility.ScaleAroundPivot(Const.pinch,Shared.play.midp);
            Overlay.PinchAndDraw(instance.p3,Shared.play.midp,Shared.arrow.Draw,mdow);
            if (mdow) GUIUtility.ScaleAroundPivot(Const.pinch,Shared.play.midp);
            Overlay.PinchAndDraw(instance.p3,Shared.play.midp,Shared.playtitle.Draw,mdow);
            GUI.matrix = Matrix4x4.identity;
        }
        Overlay.PinchAndDraw(instance.p1,Shared.back.midp,Shared.back.Draw,bdow);        
        
        // The confirmation is drawn last of the page, scaled by confirm around its midpoint. The
        // matrix is saved after that scaling so each element starts from it.
        if (idx==Intermediate.IDX.CHAS && instance.confirm>0f) {
            Extensions.DrawOverlay(instance.confirm);
            GUIUtility.ScaleAroundPivot(new Vector2(instance.confirm,instance.confirm),Confirm.popup.midp);
            Confirm.popup.Draw();
            Matrix4x4 before = GUI.matrix;
            Confirm.title.Draw();
            GUI.matrix = before;
            Confirm.description.Draw();
            if (Confirm.idx==-1) {
                GUI.matrix = before;
                Overlay.PinchAndDraw(1f,Confirm.okbutton.midp,Confirm.okbutton.Draw,Confirm.open && cdow && csel==0);
            }
            else {
                GUI.matrix = before;
                Overlay.PinchAndDraw(1f,Confirm.yesbutton.midp,Confirm.yesbutton.Draw,Confirm.open && cdow && csel==0);
                GUI.matrix = before;
                Overlay.PinchAndDraw(1f,Confirm.nobutton.midp,Confirm.nobutton.Draw,Confirm.open && cdow && csel==1);
            }
        }
        // Drawn after everything else so GoGold appears on top.
        GoGold.Draw();        
    }
    
    /// <summary>
    /// Captures next at once, since Update or Transition may change it while this coroutine waits.
    /// The hand and boost textures load on first use, one per frame, before the scene loads
    /// additively. Setting loaded enables the play button and lets CloseCoroutine deactivate.
    /// </summary>
    IEnumerator Load() {
        int mynext = next;        
        if (Images.Post.handnotip==null) {
            yield return null;
            Images.Post.handnotip = Resources.Load("Hand-NoTip",typeof(Texture2D)) as Texture2D;
            yield return null;
            Images.Post.handtip = Resources.Load("Hand-Tip",typeof(Texture2D)) as Texture2D;
            yield return null;
            Images.Post.handarrow = Resources.Load("Hand-Arrow",typeof(Texture2D)) as Texture2D;
            yield return null;
            Images.Post.boostareatop = Resources.Load("Boosts/Area-Top",typeof(Texture2D)) as Texture2D;
            yield return null;
            Images.Post.boostareamid = Resources.Load("Boosts/Area-Mid",typeof(Texture2D)) as Texture2D;
        }
        yield return null;
        AsyncOperation load = Application.LoadLevelAdditiveAsync(mynext==IDX.CASUAL ? "Casual" : "Game");
        yield return load;
        if (mynext==IDX.CASUAL) Casual.loaded = true;
        else Game.loaded = true;
    }
}
