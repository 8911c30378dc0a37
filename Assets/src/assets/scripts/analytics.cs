/*
 * Sends game analytics events to Amplitude, each merged with a fresh set of common headers. Static
 * fields carry match and shop session state between calls. MatchStart opens a match session and
 * resets the per-match gem and boost counters. The FlowIn and FlowOut helpers add to those
 * counters only while a match session is open, and MatchStop reports them and clears the session.
 * ScreenDisplay opens a shop session when a shop screen is entered and closes it when one is left.
 * A confirmed ShopItemFocus inside that session makes ShopStop report a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class A3 : MonoBehaviour {

  /*
  |--------------------------------------------------------------------------
  | Parameters
  |--------------------------------------------------------------------------
  |
  */

  static string active_match_session = null;
  /// <summary>
  /// Null when no shop session is open. ShopStart and ShopStop check it, so sessions never nest and
  /// a stop without a start sends nothing.
  /// </summary>
  static string active_shop_session = null;
  /// <summary>
  /// Set only by a confirmed purchase during a shop session. ShopStop reports it and resets it.
  /// </summary>
  static bool did_purchase = false;

  static readonly string[] colornames = new string[15] {"Default", "Gold", "Blue", "Green", "Royal", "Orange", "Sky", "Pine", "Pinkish", "Princess", "Lime", "Red", "Crimson", "Purple", "Brown"};

  // used to track the most recent screens for nav action exports
  public static string screen_previous = "NA";
  /// <summary>
  /// Number sent with the next screen_display event. It starts at 1 and rises by one after each
  /// event.
  /// </summary>
  public static int screen_counter = 1;

  /*
  |--------------------------------------------------------------------------
  | Core Functions
  |--------------------------------------------------------------------------
  |
  */

  public static void Init()
  {
    Amplitude amplitude = Amplitude.Instance;
    amplitude.logging = false;
    // The client is set up, with logging off, before AppBoot and HardwareProfile send the first
    // two events.
    amplitude.init("YOUR_AMPLITUDE_API_KEY");
    AppBoot();
    HardwareProfile();
  }

  static A3 entity;
  void Start()
  {
    entity = this;
    DontDestroyOnLoad(gameObject);
  }

  // used to assemble static properties that get exported with each amplitude event
  static Dictionary<string, object> GetHeaders()
  {
    Dictionary<string, object> headers = new Dictionary<string, object>();
    // Local offset from UTC in whole minutes. Rounding absorbs the tiny gap between the two clock
    // reads, so a device at UTC+5:30 sends 330.
    headers.Add("timezone_client", Mathf.RoundToInt((float)(System.DateTime.Now - System.DateTime.UtcNow).TotalMinutes));
    headers.Add("first_party", "GooglePlay");
    headers.Add("environment", "prod");
    headers.Add("is_trial", false);
    headers.Add("user_id_first_party", SystemInfo.deviceUniqueIdentifier);
    // user_id is added only when Account.user_id differs from its default value. Events before
    // then carry only the device identifier.
    if (Account.user_id != Account.GetDefaultInt("user_id")) headers.Add("user_id", Account.user_id);
    return headers;
  }

  /*
  |--------------------------------------------------------------------------
  | Events
  |--------------------------------------------------------------------------
  |
  */

  /**
   * Start a new match or continue an existing match of Casual Mode
   */
  static string active_match_mode = "normal";
  static int match_boost_buddy_used;
  static int match_boost_chill_used;
  static int match_boost_skip_used;
  static int match_gem_start;
  static int match_gem_spent;
  static int match_gem_earned;
  static bool match_is_casual;
  public static string MatchStart(bool new_match, bool casual_mode, string launch_method, string mode)
  {
    active_match_mode = mode;
    // MatchStop stops this timer and reports its value as time_active_sec.
    Timer.Start("active_board");
    match_is_casual = casual_mode;

    // new match, generate a session id and clear the previous values
    if (new_match)
    {
      // Gem balance at match start. MatchStop sends it next to the balance at stop.
      match_gem_start = Account.gems;
      match_gem_spent = 0;
      match_boost_buddy_used = 0;
      // In casual mode the skip, chill and gems-earned counters start at -1, the same value these
      // events use for fields that do not apply. The buddy counter always starts at 0. The FlowIn
      // and FlowOut helpers still add to these counters while the session is open.
      match_boost_skip_used = casual_mode ? -1 : 0;
      match_boost_chill_used = casual_mode ? -1 : 0;
      match_gem_earned = casual_mode ? -1 : 0;
      active_match_session = System.Guid.NewGuid().ToString();
    }

    // continue the previous casual match
    else {
      // A resumed casual match reuses the session id saved in the casual state, so both runs
      // report under one id. The gem and boost counters keep their earlier values instead of being
      // reset.
      Hashtable state = Casual.LoadHashtable();
      active_match_session = state["casual_match_session_id"] as string;
    }

    // actually push the event
    string event_type = "match_start";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("match_session_id", active_match_session);
    dictionary.Add("map_id", "standard_thirteen");
    dictionary.Add("player_count_human", 1);
    dictionary.Add("player_count_ai", 0);
    dictionary.Add("player_faction", "not_applicable");
    dictionary.Add("player_playorder", -1);
    dictionary.Add("launch_method", launch_method);
    dictionary.Add("is_online", false);
    dictionary.Add("mode", mode);
    AmplitudeEvent(event_type, dictionary);
    // Returns the id now in use, whether new or resumed.
    return active_match_session;
  }

  /**
   * Stop a match/casual-run of any kind
   */
  public static void MatchStop(string end_reason, int score, int level)
  {
    string event_type = "match_stop";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("match_session_id", active_match_session);
    dictionary.Add("map_id", "standard_thirteen");
    dictionary.Add("time_active_sec", Timer.Stop("active_board"));
    dictionary.Add("player_count_human", 1);
    dictionary.Add("player_faction", "not_applicable");
    dictionary.Add("game_turn", -1);
    dictionary.Add("score", score);
    dictionary.Add("level", level);
    // Challenge counts are -1 for casual matches and 0 when a list has not been created.
    dictionary.Add("challenges_completed_easy_count", match_is_casual ? -1 : Challenges.completed_easy == null ? 0 : Challenges.completed_easy.Count);
    dictionary.Add("challenges_completed_medium_count", match_is_casual ? -1 : Challenges.completed_medm == null ? 0 : Challenges.completed_medm.Count);
    dictionary.Add("challenges_completed_hard_count", match_is_casual ? -1 : Challenges.completed_hard == null ? 0 : Challenges.completed_hard.Count);
    dictionary.Add("gem_start_count", match_gem_start);
    dictionary.Add("gem_stop_count", Account.gems);
    dictionary.Add("gem_earned_count", match_gem_earned);
    dictionary.Add("gem_spent_count", match_gem_spent);
    dictionary.Add("boost_buddy_available_count", Account.buddies);
    dictionary.Add("boost_buddy_use_count", match_boost_buddy_used);
    dictionary.Add("boost_chill_available_count", Account.chills);
    dictionary.Add("boost_chill_use_count", match_boost_chill_used);
    dictionary.Add("boost_skip_available_count", Account.skips);
    dictionary.Add("boost_skip_use_count", match_boost_skip_used);
    dictionary.Add("end_reason", end_reason);
    dictionary.Add("mode", active_match_mode);
    AmplitudeEvent(event_type, dictionary);
    // The lists are emptied after reporting, so the next match counts challenges from zero.
    if (Challenges.completed_easy != null) {
      Challenges.completed_easy.Clear();
      Challenges.completed_medm.Clear();
      Challenges.completed_hard.Clear();
    }
    // With the session cleared, the gem and boost helpers stop adding to the match counters until
    // the next MatchStart.
    active_match_session = null;
  }

  public static void AppBoot(bool resume = false)
  {
    string event_type = "app_boot";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("launch_method", resume ? "resume" : "boot");
    dictionary.Add("pause_type", "not_available");
    dictionary.Add("time_paused_sec", Time.realtimeSinceStartup);
    AmplitudeEvent(event_type, dictionary);
  }

  public static void HardwareProfile()
  {
    string event_type = "hardware_profile";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("device_type", "not_available");
    // Sent as width*height, for example 1080*1920.
    dictionary.Add("screen_resolution", Screen.width + "*" + Screen.height);
    AmplitudeEvent(event_type, dictionary);
  }

  /**
   * Display a screen. Typically after a change in scene.
   */
  public static void ScreenDisplay (string screen_current, string screen_previous_nav_action)
  {
    // shop start and stop. unsure about regular menu level navigation but seems to make sense to bundle shop with matches
    if (screen_current == "shop_gems" || screen_current == "shop_deals") {
      // Moving between the two shop screens keeps one session open. Going to any other screen
      // closes it before the screen event is sent, so shop_stop comes before that screen's
      // screen_display.
      if (active_shop_session == null)
        ShopStart(screen_previous_nav_action);
    } else if (active_shop_session != null) ShopStop();

    // export the event and clean up
    string event_type = "screen_display";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("screen_previous", screen_previous);
    dictionary.Add("screen_current", screen_current);
    dictionary.Add("screen_count", screen_counter);
    dictionary.Add("screen_previous_nav_action", screen_previous_nav_action);
    // Read from the screen timer before it is restarted below, so the value covers the screen
    // being left.
    dictionary.Add("time_screen_previous_sec", Timer.Peek("screen"));
    AmplitudeEvent(event_type, dictionary);
    Timer.Start("screen");
    // Updated after the event is sent, so the next event reports this screen as the previous one.
    screen_previous = screen_current;
    screen_counter += 1;
  }

  /**
   * Mobile Shop
   */
  public static void ShopStart (string entry_point)
  {
    if (active_shop_session != null) return; // no nesting
    // A new GUID per session ties this start to the matching shop_stop and to the item and flow
    // events sent in between.
    active_shop_session = System.Guid.NewGuid().ToString();
    Timer.Start("shop_session");
    string event_type = "shop_start";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("shop_session_id", active_shop_session);
    dictionary.Add("entry_point", entry_point);
    dictionary.Add("item_id", "NA");
    AmplitudeEvent(event_type, dictionary);
  }

  // session stop
  public static void ShopStop ()
  {
    if (active_shop_session == null) return;
    string event_type = "shop_stop";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("shop_session_id", active_shop_session);
    dictionary.Add("did_purchase", did_purchase);
    // Duration comes from the timer started in ShopStart.
    dictionary.Add("time_delta_startstop_sec", Timer.Stop("shop_session"));
    AmplitudeEvent(event_type, dictionary);
    // Reset here so a purchase does not carry into the next shop session.
    did_purchase = false;
    active_shop_session = null;
  }

  // try to purchase an item with the IAP handler and then pass the callback
  // to confirm an existing purchase
  public static void TryPurchase (int item, string entry_point)
  {
    // item indexes Shop.Items.names. The name is captured here, so the callback reports the same
    // product as the first event.
    string product_id = Shop.Items.names[item];
    ShopItemFocus(entry_point, product_id, false);
    // The first call logs an unconfirmed focus. When Shop invokes this callback, a second,
    // confirmed focus is logged, which sets did_purchase if a shop session is open.
    Shop.Purchase(item, () => {
      ShopItemFocus(entry_point, product_id, true);
    });
  }

  // this event is triggered when focusing in on any purchase and then again
  // when that purchase is confirmed. on items that are supposed to give rewards
  // corresponding events are manually mangaged from their respective areas in
  // the code, not from here. this indicates did_purchase
  public static void ShopItemFocus (string entry_point, string product_id, bool item_purchase_confirmed_user)
  {
    // A confirmed purchase outside a shop session is still logged, with purchases_outside_shop
    // true, but it leaves did_purchase unchanged.
    if (active_shop_session != null && item_purchase_confirmed_user)
      did_purchase = true;

    float item_price_currency = Shop.GetItemPrice(product_id);
    // Converts the item price with the exchange rate, or gives -1 when no rate is set or the price
    // is not positive. Example: 4.99 at rate 0.2 gives 0.998.
    float price = (ExchangeRate.rate_set && item_price_currency > 0.0f) ? item_price_currency * ExchangeRate.rate : -1.0f;

    // actually export the event
    string event_type = "shop_itemfocus";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("shop_session_id", active_shop_session == null ? "not_applicable" : active_shop_session);
    dictionary.Add("entry_point", entry_point);
    dictionary.Add("product_id", product_id);
    dictionary.Add("item_price_currency", item_price_currency);
    dictionary.Add("price", price);
    dictionary.Add("quantity", 1.0f);
    dictionary.Add("transaction_currency", ExchangeRate.code_set == true ? ExchangeRate.currency_code : "N/A");
    // Revenue is counted only on confirmation, so the unconfirmed focus event adds none.
    dictionary.Add("revenue", item_purchase_confirmed_user ? price : 0.0f);
    dictionary.Add("item_view", false);
    dictionary.Add("item_purchase", true);
    dictionary.Add("item_purchase_confirmed_user", item_purchase_confirmed_user);
    dictionary.Add("item_purchase_confirmed_first_party", false);
    dictionary.Add("purchases_outside_shop", active_shop_session == null);
    AmplitudeEvent(event_type, dictionary);
  }

  /*
  |--------------------------------------------------------------------------
  | Event Helpers
  |--------------------------------------------------------------------------
  |
  */

  // earn gems
  public static void FlowInGems (string context_id, string ItemFrom, int quantity, string tx_id)
  {
    // Gems earned outside a match session are sent only in the get_use_drop event.
    if (active_match_session != null)
      match_gem_earned += quantity;
    GetUseDrop(true, context_id, ItemFrom, "player", "gems", "gem", "hard_currency", -1, quantity, tx_id);
  }

  // get a new color from the shop
  public static void FlowInColors (string context_id, string item_id, string tx_id)
  {
    GetUseDrop(true, context_id, "shop", "player", "colors", item_id, "cosmetics", -1, 1, tx_id);
  }

  // earn boost from the shop
  public static void FlowInBoosts (string context_id, string item_unit, string item_id, int quantity, string tx_id)
  {
    GetUseDrop(true, context_id, "shop", "player", item_unit, item_id, "boosts", -1, quantity, tx_id);
  }

  // spend gems
  public static void FlowOutGems (string context_id, string ItemTo, int quantity, string tx_id)
  {
    // Gems spent outside a match session are sent only in the get_use_drop event.
    if (active_match_session != null)
      match_gem_spent += quantity;
    GetUseDrop(false, context_id, "player", ItemTo, "gems", "gem", "hard_currency", -1, quantity, tx_id);
  }

  // boost spent from mobile shop
  public static void FlowOutBoosts (string item_unit, string item_id)
  {
    // Ids not listed here still send the event but change no counter.
    if (active_match_session != null) switch (item_id)
      {
        case "boost_buddy": match_boost_buddy_used++; break;
        case "boost_chill": match_boost_chill_used++; break;
        case "boost_skip": match_boost_skip_used++; break;
      }
    // Each use gets a fresh transaction id, since callers pass none.
    GetUseDrop(false, "used_boost", "player", "game", item_unit, item_id, "boosts", -1, 1, System.Guid.NewGuid().ToString());
  }

  /**
   * Baseline Event: Get/Use/Drop Item
   */
  public static void GetUseDrop(bool direction, string context_id, string ItemFrom, string ItemTo, string item_unit, string item_id, string item_type, int uses_remaining, int quantity, string tx_id)
  {
    string event_type = "get_use_drop";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("perspective", "player");
    // true when items flow to the player (gets), false when they leave the player (spends and
    // uses).
    dictionary.Add("direction", direction);
    dictionary.Add("context_id", context_id);
    dictionary.Add("ItemFrom", ItemFrom);
    dictionary.Add("ItemTo", ItemTo);
    // The match and shop fields fall back to not_applicable when no session is open, so every
    // event carries all of its keys.
    dictionary.Add("map_id", active_match_session == null ? "not_applicable" : "standard_thirteen");
    dictionary.Add("match_session_id", active_match_session == null ? "not_applicable" : active_match_session);
    dictionary.Add("shop_session_id", active_shop_session == null ? "not_applicable" : active_shop_session);
    dictionary.Add("item_unit", item_unit);
    dictionary.Add("item_id", item_id);
    dictionary.Add("item_type", item_type);
    dictionary.Add("uses_remaining", uses_remaining);
    dictionary.Add("quantity", quantity);
    dictionary.Add("tx_id", tx_id);
    AmplitudeEvent(event_type, dictionary);
  }

  /*
  |--------------------------------------------------------------------------
  | Misc/Custom Events
  |--------------------------------------------------------------------------
  |
  */

  // challenge reroll/unranked start
  public static void ChallengeSkip (string challenge_id)
  {
    string event_type = "challenge_skip";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("challenge_id", challenge_id);
    AmplitudeEvent(event_type, dictionary);
  }

  // tutorial step progress event
  public static void TutorialStepEvent (string step_status)
  {
    string event_type = "tutorial_step";
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    // Stopping the tutorial_step timer makes time_on_step cover the time since that timer last
    // started.
    dictionary.Add("step_id", Tutorial.active_step.ToString());
    dictionary.Add("step_status", step_status);
    dictionary.Add("time_on_step", Timer.Stop("tutorial_step"));
    AmplitudeEvent(event_type, dictionary);
  }

  /*
  |--------------------------------------------------------------------------
  | Event Delegate
  |--------------------------------------------------------------------------
  |
  */

  public static void AmplitudeEvent (string event_type, Dictionary<string, object> dictionary)
  {
    // Headers are rebuilt for every event, so a user id set mid-session appears in events from
    // then on.
    Amplitude.Instance.logEvent(event_type, GetHeaders().MergeLeft(dictionary));
  }

}
