/*
 * Keeps the player's account state in static fields and moves it between four sources: a server
 * hashtable (LoadFromHashtable), encrypted local prefs (LoadOfflineData/Initialize), plain legacy
 * PlayerPrefs (LoadUnencryptedData) and AGSWhispersyncClient game data (LoadOldGamecircleData).
 * Initialize must run first to restore identity fields; one of the loaders must then build
 * visible_int_values and _stats before the counter properties or asHashtable are used. Public
 * property setters write through to SecurePlayerPrefs, while the loaders assign the underscore
 * fields directly. The login and account-creation callbacks route ZenmeRix responses through
 * temp_data into SetLogin, registered or a conflict popup. Connectivity re-fetches the user when
 * the status changes to online.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Holds the email, login name and password entered for a new account, kept in
/// Account.temp_create_data so CreateAccountLoginError can retry the registration with the same
/// values.
/// </summary>
public class CreateAccountData
{
    public string email;
    public string login_name;
    public string password;

    public CreateAccountData(string email, string login_name, string password)
    {
        this.email = email;
        this.login_name = login_name;
        this.password = password;
    }
}

/// <summary>
/// Static store for the player's identity, consumable counts, progress indexes and stats. The
/// underscore fields hold the loaded values, and the matching public properties persist each
/// change.
/// </summary>
public static class Account
{
    /// <summary>
    /// Credentials for the login in progress, set by logged_in before GetUser is called and read
    /// back by AfterLoginSuccess to decide which account the response belongs to.
    /// </summary>
    public static LoginData temp_data;
    public static CreateAccountData temp_create_data;

    public static bool newsletter;

    static bool sync_enabled = false;

    /// <summary>
    /// Values for the four counters shown in the UI; the gems, buddies, skips and chills getters
    /// read from here, so it must be built by a loader before those getters are used.
    /// </summary>
    public static Dictionary<string, int> visible_int_values;

    /// <summary>
    /// Fallbacks returned by GetDefaultString; keys not listed here resolve to string.Empty.
    /// </summary>
    static readonly Dictionary<string, string> default_strings = new Dictionary<string, string>{
		        { "login_name",                       string.Empty },
		        { "password",              string.Empty }
    };

    /// <summary>
    /// Starting values for a fresh account, used by GetDefaultInt. A user id of 0 marks "no
    /// account" and a device_user_id of 0 marks "device not linked", and registered compares the
    /// counters against these values to decide whether there is progress to upload.
    /// </summary>
    static readonly Dictionary<string, int> default_ints = new Dictionary<string, int>
	        {
		        { "user_id",                        0 },
		        { "device_user_id",                 0 },
		        { "gems",                  0 },
		        { "chills",                3 },
		        { "skips",                 3 },
		        { "buddies",               3 },
	        };

    /// <summary>
    /// Set by Initialize so a second call returns early; logout clears it to force a reload.
    /// </summary>
    public static bool initialized = false;
    public static bool offline_data_loaded = false;

    static bool _hasdoubler;
    static bool _rated;
    static bool _noads;
    static int _user_id;
    static int _device_user_id;
    static int _gems;
    static int _buddies;
    static int _skips;
    static int _chills;

    static int _easyidx;
    static int _medmidx;
    static int _hardidx;
    static int _color;
    static int _mostcleared;
    static int _bonuswords;
    static int _colorsunlocked;
    static int _gamesplayed;

    static string _login_name = string.Empty;
    static string _password = string.Empty;

    static string _email;

    static string _firstday = string.Empty;
    static string _lastrefresh;
    static string _lastsynced;

    /// <summary>
    /// Maps a string key to its backing field without touching storage; an unknown key, including
    /// "email" and "lastsynced", yields string.Empty.
    /// </summary>
    public static string GetAccountStringValue(string key)
    {
        switch (key)
        {
            case "login_name":
                return Account._login_name;

            case "password":
                return Account._password;

            case "firstday":
                return Account._firstday;

            case "lastrefresh":
                return Account._lastrefresh;

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Int view of the account for generic callers. Booleans come back as 1 or 0, and an unknown
    /// key returns 0, so a misspelled key cannot be told apart from a real zero.
    /// </summary>
    public static int GetAccountIntValue(string key)
    {
        switch (key)
        {
            case "user_id":
                return Account._user_id;

            case "gems":
                return Account._gems;

            case "buddies":
                return Account._buddies;

            case "skips":
                return Account._skips;

            case "chills":
                return Account._chills;

            case "rated":
                return (!Account._rated ? 0 : 1);

            case "hasdoubler":
                return (!Account._hasdoubler ? 0 : 1);

            case "easyidx":
                return Account._easyidx;

            case "medmidx":
                return Account._medmidx;

            case "hardidx":
                return Account._hardidx;

            case "color":
                return Account._color;

            case "mostcleared":
                return Account._mostcleared;

            case "bonuswords":
                return Account._bonuswords;

            case "colorsunlocked":
                return Account._colorsunlocked;

            case "gamesplayed":
                return Account._gamesplayed;

            default:
                return 0;
        }
    }

    /// <summary>
    /// Routes through the public properties, so each assignment is also persisted; keys not listed
    /// are ignored silently.
    /// </summary>
    public static void SetAccountStringValue(string key, string value)
    {
        switch (key)
        {
            case "login_name":
                Account.login_name = value;
                break;

            case "password":
                Account.password = value;
                break;

            case "firstday":
                Account.firstday = value;
                break;

            case "lastrefresh":
                Account.lastrefresh = value;
                break;
        }
    }

    /// <summary>
    /// Also goes through the persisting properties. For "rated" and "hasdoubler" only exactly 1
    /// means true, so a value of 2 stores false.
    /// </summary>
    public static void SetAccountIntValue(string key, int value)
    {
        switch (key)
        {
            case "user_id":
                Account.user_id = value;
                break;

            case "gems":
                Account.gems = value;
                break;

            case "buddies":
                Account.buddies = value;
                break;

            case "skips":
                Account.skips = value;
                break;

            case "chills":
                Account.chills = value;
                break;

            case "rated":
                Account.rated = value == 1;
                break;

            case "hasdoubler":
                Account.hasdoubler = value == 1;
                break;

            case "easyidx":
                Account.easyidx = value;
                break;

            case "medmidx":
                Account.medmidx = value;
                break;

            case "hardidx":
                Account.hardidx = value;
                break;

            case "color":
                Account.color = value;
                break;

            case "mostcleared":
                Account.mostcleared = value;
                break;

            case "bonuswords":
                Account.bonuswords = value;
                break;

            case "colorsunlocked":
                Account.colorsunlocked = value;
                break;

            case "gamesplayed":
                Account.gamesplayed = value;
                break;
        }
    }

    /// <summary>
    /// True once a device user id other than the default 0 has been stored, i.e. some account has
    /// been bound to this device.
    /// </summary>
    public static bool device_linked
    {
        get
        {
            return !(Account._device_user_id == Account.GetDefaultInt("device_user_id"));
        }
    }

    /// <summary>
    /// Applies the three credentials through their setters. user_id is set first, so if the device
    /// is not yet linked it becomes linked to this id as a side effect.
    /// </summary>
    public static void SetLogin(LoginData data)
    {
        Account.user_id = data.user_id;
        Account.login_name = data.login_name;
        Account.password = data.password;
    }

    /// <summary>
    /// Missing keys fall back to string.Empty rather than throwing.
    /// </summary>
    public static string GetDefaultString(string key) { return default_strings.ContainsKey(key) ? default_strings[key] : string.Empty; }

    /// <summary>
    /// Unknown keys return 0, the same value as a real default of 0.
    /// </summary>
    public static int GetDefaultInt(string key) { return default_ints.ContainsKey(key) ? default_ints[key] : 0; }

    public static bool GetDefaultBool(string key) { return false; }

    /// <summary>
    /// Writes to storage before updating the field, so the stored value and the field change
    /// together on every assignment.
    /// </summary>
    public static string email
    {
        get { return Account._email; }
        set { 
            SecurePlayerPrefs.SetStringOffline("email", value);
            Account._email = value;
        }
    }

    public static Dictionary<string, Stats> _stats;
    public static Dictionary<string, Stats> stats
    {
        get { return _stats; }
        set { _stats = value; }
    }

    /// <summary>
    /// Stat groups kept per account. Each one becomes a Stats entry, and
    /// TryToGetUnencryptedStatsData pairs them by index with its own prefix array, so the order
    /// matters.
    /// </summary>
    static string[] stats_keys = { "RUSHED", "CAS5", "CAS10", "CAS15" };

    public static string timestamp;
    public static Hashtable hashtable;
    /// <summary>
    /// Replaces the in-memory account with server data. A null table is treated as empty, so every
    /// lookup falls back to whatever TryToGetInt returns for a missing key. Identity fields and
    /// lastsynced are left untouched.
    /// </summary>
    public static void LoadFromHashtable(Hashtable _hashtable)
    {
        hashtable = _hashtable;
        if (hashtable == null)
        {
            hashtable = new Hashtable();
        }
        Account._noads = hashtable.TryToGetBool("com.PelmeBex.RushFree.NoAds");
        Account._gems = hashtable.TryToGetInt("gems");
        Account._buddies = hashtable.TryToGetInt("buddies");
        Account._chills = hashtable.TryToGetInt("chills");
        Account._skips = hashtable.TryToGetInt("skips");
        Account._rated = hashtable.TryToGetInt("rated") == 1;
        Account._hasdoubler = hashtable.TryToGetInt("hasdoubler") == 1;
        Account._easyidx = hashtable.TryToGetInt("easyidx");
        Account._medmidx = hashtable.TryToGetInt("medmidx");
        Account._hardidx = hashtable.TryToGetInt("hardidx");
        // Missing firstday is treated as today, using the same DateTime.Now.Date.ToString() format
        // that is_firstday compares against; missing lastrefresh stays null, which lets canrefresh
        // return true.
        Account._firstday = hashtable.ContainsKey("firstday") ? hashtable["firstday"] as string : DateTime.Now.Date.ToString();
        Account._lastrefresh = hashtable.ContainsKey("lastrefresh") ? hashtable["lastrefresh"] as string : null;
        Account._color = hashtable.TryToGetInt("color");
        Account._mostcleared = hashtable.TryToGetInt("mostcleared");
        Account._bonuswords = hashtable.TryToGetInt("bonuswords");
        Account._colorsunlocked = hashtable.TryToGetInt("colorsunlocked");
        Account._gamesplayed = hashtable.TryToGetInt("gamesplayed");

        // Rebuilt from scratch so that asHashtable finds exactly one Stats object per key.
        _stats = new Dictionary<string, Stats>();
        foreach (string s in Account.stats_keys)
        {
            _stats.Add(s, new Stats(s, hashtable));
        }

        // Snapshot of the four counters after loading; later changes must go through the
        // properties so this dictionary and the fields stay in step.
        visible_int_values = new Dictionary<string, int>{
            { "gems",                  Account._gems                },
            { "buddies",               Account._buddies             },
            { "skips",                 Account._skips               },
            { "chills",                Account._chills              }
        };

    }

    /// <summary>
    /// Rebuilds the account from encrypted local storage when there is no server session. Stats are
    /// created with a null table, which leaves their loading to the Stats constructor.
    /// </summary>
    public static void LoadOfflineData()
    {
        offline_data_loaded = true;

        Account._stats = new Dictionary<string, Stats>();
        for (int i = 0; i < Account.stats_keys.Length; i++)
        {
            _stats.Add(Account.stats_keys[i], new Stats(Account.stats_keys[i], null));
        }

        Account._gems = SecurePlayerPrefs.GetIntForAccount("gems");
        Account._buddies = SecurePlayerPrefs.GetIntForAccount("buddies");
        Account._skips = SecurePlayerPrefs.GetIntForAccount("skips");
        Account._chills = SecurePlayerPrefs.GetIntForAccount("chills");
        Account._rated = SecurePlayerPrefs.GetIntForAccount("rated") == 1;
        Account._hasdoubler = SecurePlayerPrefs.GetIntForAccount("hasdoubler") == 1;
        // Uses today's date string when firstday was never stored, and null for lastrefresh so a
        // refresh is allowed immediately.
        Account._firstday = SecurePlayerPrefs.GetString("firstday", DateTime.Now.Date.ToString());
        Account._lastrefresh = SecurePlayerPrefs.GetString("lastrefresh", null);
        Account._easyidx = SecurePlayerPrefs.GetIntForAccount("easyidx");
        Account._medmidx = SecurePlayerPrefs.GetIntForAccount("medmidx");
        Account._hardidx = SecurePlayerPrefs.GetIntForAccount("hardidx");
        Account._color = SecurePlayerPrefs.GetIntForAccount("color");
        Account._mostcleared = SecurePlayerPrefs.GetIntForAccount("mostcleared");
        Account._bonuswords = SecurePlayerPrefs.GetIntForAccount("bonuswords");
        Account._colorsunlocked = SecurePlayerPrefs.GetIntForAccount("colorsunlocked");
        Account._gamesplayed = SecurePlayerPrefs.GetIntForAccount("gamesplayed");

        visible_int_values = new Dictionary<string, int>{
            { "gems",                   Account._gems                },
            { "buddies",                Account._buddies             },
            { "skips",                  Account._skips               },
            { "chills",                 Account._chills              }
        };
    }

    /// <summary>
    /// Restores identity and credentials from secure storage once per session. In offline mode it
    /// also loads the local progress, closes any popup and jumps straight to the Home scene, so
    /// callers should expect a scene load.
    /// </summary>
    public static void Initialize()
    {
        if (Account.initialized) { return; }
        Account.initialized = true;

        Account._user_id = SecurePlayerPrefs.GetIntForAccount("user_id");
        Account._device_user_id = SecurePlayerPrefs.GetIntForAccount("device_user_id");
        Account._login_name = SecurePlayerPrefs.GetStringForAccount("login_name");
        Account._password = SecurePlayerPrefs.GetStringForAccount("password");
        Account._email = SecurePlayerPrefs.GetStringForAccount("email");

        // lastsynced stays null unless the key exists, so GetString is never asked for a missing
        // key here.
        Account._lastsynced = SecurePlayerPrefs.HasKey("lastsynced") ? SecurePlayerPrefs.GetString("lastsynced") : null;

        if (Account.offline)
        {
            Account.LoadOfflineData();
            DOW.DOWPopup.Close();
            A3.ScreenDisplay("home", "received_client_token_event");
            Application.LoadLevel("Home");
        }
    }

    /// <summary>
    /// Called once a server account is in place. It leaves offline mode, fixes firstday (today if
    /// empty) and persists it, rebuilds the visible counters, and uploads local progress when it
    /// differs from a fresh account.
    /// </summary>
    public static void registered()
    {
        Account.offline = false;
        
        Account._firstday       = Account._firstday == string.Empty ? DateTime.Now.Date.ToString() : Account._firstday;
        // Goes through the property so the resolved date is also written to storage.
        Account.firstday        = Account._firstday;
        
        Account.visible_int_values = new Dictionary<string, int>
        {
            { "gems",                  Account._gems                },
            { "buddies",               Account._buddies             },
            { "skips",                 Account._skips               },
            { "chills",                Account._chills              },
        };

        // Upload check, e.g. gems 0, buddies 3, chills 3, skips 3 and no games played matches the
        // defaults and sends nothing; gems 5 or one finished game triggers SetDataMultiple with
        // the full asHashtable payload. Both callbacks ignore the result.
        if (Account._gamesplayed > 0 ||
        Account._gems       != GetDefaultInt("gems") ||
        Account._buddies    != GetDefaultInt("buddies") ||
        Account._chills     != GetDefaultInt("chills") ||
        Account._skips      != GetDefaultInt("skips") )
        {
            ZenmeRix.instance.SetDataMultiple(asHashtable(), (parameters) => { }, (parameters) => { });
        }
    }

    /// <summary>
    /// Requests a password token with the stored credentials; the caller's callbacks decide what
    /// happens next.
    /// </summary>
    public static void quick_log_in(DOW.func success_callback, DOW.func error_callback) { ZenmeRix.instance.GetPasswordToken(Account.user_id, Account.login_name, Account.password, success_callback, error_callback); }
    /// <summary>
    /// Re-runs the login flow with the credentials already held, ending in AfterLoginSuccess or
    /// LoginError.
    /// </summary>
    public static void logged_in() { Account.logged_in(Account.user_id, Account.login_name, Account.password, Account.AfterLoginSuccess, Account.LoginError); }
    /// <summary>
    /// Stores the attempted credentials in temp_data before fetching the user, because the success
    /// callback decides between conflict, linking and a plain login by reading temp_data rather
    /// than the live fields.
    /// </summary>
    public static void logged_in(int user_id_, string login_name_, string password_, DOW.func success_callback, DOW.func error_callback) { Account.temp_data = new LoginData(user_id_, login_name_, password_); ZenmeRix.instance.GetUser(true, success_callback, error_callback); }
    /// <summary>
    /// Switches to offline mode, clears the initialized guard and re-runs Initialize. Because
    /// offline is now true, that reloads local data and loads the Home scene, and only then is
    /// user_id reset to the default 0.
    /// </summary>
    public static void logout()
    {
        Account.offline = true;
        Account.initialized = false;
        Account.Initialize();
        Account.user_id = GetDefaultInt("user_id");
        DOW.DOWPopup.Close();
    }

    
    static Dictionary<string, bool> features;
    /// <summary>
    /// For a signed-in user (id above 0) ownership comes from the features dictionary under a
    /// "rush-" prefix, and it is false while that dictionary is null. Otherwise a local
    /// "has-feature-" key decides.
    /// </summary>
    public static bool hasShopItem(string name)
    {
        if (Account.user_id > 0)
        {
            if (Account.features == null)
                return false;
            return Account.features.ContainsKey("rush-" + name);
        }
        else
            return SecurePlayerPrefs.HasKey("has-feature-" + name);
    }
    /// <summary>
    /// Signed-in users are granted the feature through ZenmeRix with no callbacks; anonymous users
    /// get a local flag that hasShopItem reads back.
    /// </summary>
    public static void addShopItem(string name)
    {
        if (Account.user_id > 0)
            ZenmeRix.instance.GrantFeature(name, null, null);
        else
            SecurePlayerPrefs.SetInt("has-feature-" + name, 1);
    }

    /// <summary>
    /// Flattens the whole account into one table for upload or local saving. Hashtable.Add throws
    /// on a repeated key, so stat keys and stored casual-progress keys must never repeat each other
    /// or the fixed keys. _stats must already be loaded.
    /// </summary>
    public static Hashtable asHashtable()
    {
        Hashtable info = new Hashtable();
        info.Add("gems", Account._gems);
        info.Add("buddies", Account._buddies);
        info.Add("skips", Account._skips);
        info.Add("chills", Account._chills);
        info.Add("rated", Account._rated ? 1 : 0);
        info.Add("hasdoubler", Account._hasdoubler ? 1 : 0);
        info.Add("firstday", Account._firstday);
        info.Add("easyidx", Account._easyidx);
        info.Add("medmidx", Account._medmidx);
        info.Add("hardidx", Account._hardidx);
        info.Add("color", Account._color);
        info.Add("mostcleared", Account._mostcleared);
        info.Add("bonuswords", Account._bonuswords);
        info.Add("colorsunlocked", Account._colorsunlocked);
        info.Add("gamesplayed", Account._gamesplayed);

        // lastrefresh is omitted while null instead of being sent as a null value.
        if (Account._lastrefresh != null)
        {
            info.Add("lastrefresh", Account._lastrefresh);
        }

        for (int i = 0; i < Account.stats_keys.Length; i++)
        {
            Hashtable ht = Account.stats[Account.stats_keys[i]].asHashtable();
            foreach (string key in ht.Keys)
            {
                info.Add(key, ht[key]);
            }
        }
        // Casual progress is read from PlayerPrefs at call time rather than kept in a field, so
        // the payload reflects whatever was saved last.
        Hashtable stored_casual_progress = Casual.LoadHashtableFromPlayerPrefs();
        if (stored_casual_progress != null)
        {
            foreach (string key in stored_casual_progress.Keys)
            {
                info.Add(key, stored_casual_progress[key]);
            }
        }
        return info;
    }

    /// <summary>
    /// Persisted with SetIntOffline, the same call used for the other identity fields.
    /// </summary>
    public static int device_user_id
    {
        get { return Account._device_user_id; }
        set
        {
            Account._device_user_id = value;
            SecurePlayerPrefs.SetIntOffline("device_user_id", value);
        }
    }

    /// <summary>
    /// Setting the same id is a no-op. The first id assigned while the device is unlinked
    /// (device_user_id 0) also becomes the device id. Example: device 0, user_id set to 42 makes
    /// device 42; a later user_id of 7 leaves the device at 42.
    /// </summary>
    public static int user_id
    {
        get { return Account._user_id; }
        set
        {
            if (Account._user_id == value) { return; }
            
            if (Account.device_user_id == GetDefaultInt("device_user_id")) {Account.device_user_id = value;}

            Account._user_id = value;
            SecurePlayerPrefs.SetIntOffline("user_id", value);
        }
    }

    /// <summary>
    /// Skips the storage write when the name is unchanged.
    /// </summary>
    public static string login_name
    {
        get { return Account._login_name; }
        set
        {
            if (Account._login_name == value) { return; }
            Account._login_name = value;
            SecurePlayerPrefs.SetStringOffline("login_name", value);
        }
    }

    public static string password
    {
        get { return Account._password; }
        set
        {
            if (Account._password == value) { return; }
            Account._password = value;
            SecurePlayerPrefs.SetStringOffline("password", value);
        }
    }

    /// <summary>
    /// Each counter setter updates, in order, the visible dictionary, the matching UI object, the
    /// backing field and secure storage. GemCounter here and the Boost items below are written
    /// directly, so they must exist when these setters run.
    /// </summary>
    public static int gems
    {
        get { return visible_int_values["gems"]; }
        set { visible_int_values["gems"] = value; GemCounter.gemcount = value; Account._gems = value; SecurePlayerPrefs.SetInt("gems", value); }
    }
    public static int buddies
    {
        get { return visible_int_values["buddies"]; }
        set { visible_int_values["buddies"] = value; Boost.budd.quantity = value; Account._buddies = value; SecurePlayerPrefs.SetInt("buddies", value); }
    }
    public static int skips
    {
        get { return visible_int_values["skips"]; }
        set { visible_int_values["skips"] = value; Boost.skip.quantity = value; Account._skips = value; SecurePlayerPrefs.SetInt("skips", value); }
    }
    public static int chills
    {
        get { return visible_int_values["chills"]; }
        set { visible_int_values["chills"] = value; Boost.chil.quantity = value; Account._chills = value; SecurePlayerPrefs.SetInt("chills", value); }
    }
    public static bool hasdoubler
    {
        get { return Account._hasdoubler; }
        set { Account._hasdoubler = value; SecurePlayerPrefs.SetInt("hasdoubler", value ? 1 : 0); }
    }
    /// <summary>
    /// The no-ads flag is stored under a product-specific key, which must match the key
    /// LoadFromHashtable reads.
    /// </summary>
    public static bool noads
    {
        get { return Account._noads; }
        set { Account._noads = value; SecurePlayerPrefs.SetInt("com.PelmeBex.RushFree.NoAds", value ? 1 : 0); }
    }
    /// <summary>
    /// Stored in plain PlayerPrefs, not SecurePlayerPrefs: true means the "offline" key exists.
    /// Every change is saved to disk at once.
    /// </summary>
    public static bool offline { get { return PlayerPrefs.HasKey("offline"); } set { if (value) { PlayerPrefs.SetInt("offline", 1); } else { PlayerPrefs.DeleteKey("offline"); } PlayerPrefs.Save(); } }
    public static bool rated { get { return Account._rated; } set { Account._rated = value; SecurePlayerPrefs.SetInt("rated", value ? 1 : 0); } }
    public static int easyidx { get { return Account._easyidx; } set { Account._easyidx = value; SecurePlayerPrefs.SetInt("easyidx", value); } }
    public static int medmidx { get { return Account._medmidx; } set { Account._medmidx = value; SecurePlayerPrefs.SetInt("medmidx", value); } }
    public static int hardidx { get { return Account._hardidx; } set { Account._hardidx = value; SecurePlayerPrefs.SetInt("hardidx", value); } }
    public static int color { get { return Account._color; } set { Account._color = value; SecurePlayerPrefs.SetInt("color", value); } }
    public static int mostcleared { get { return Account._mostcleared; } set { Account._mostcleared = value; SecurePlayerPrefs.SetInt("mostcleared", value); } }
    public static int bonuswords { get { return Account._bonuswords; } set { Account._bonuswords = value; SecurePlayerPrefs.SetInt("bonuswords", value); } }
    public static int colorsunlocked { get { return Account._colorsunlocked; } set { Account._colorsunlocked = value; SecurePlayerPrefs.SetInt("colorsunlocked", value); } }
    public static int gamesplayed { get { return Account._gamesplayed; } set { Account._gamesplayed = value; SecurePlayerPrefs.SetInt("gamesplayed", value); } }
    public static string firstday { get { return Account._firstday; } set { Account._firstday = value; SecurePlayerPrefs.SetString("firstday", value); } }
    /// <summary>
    /// Compares the stored string with today's date formatted the same way, so the result depends
    /// on firstday having been written by DateTime.Now.Date.ToString() under the same culture.
    /// </summary>
    public static bool is_firstday
    {
        get
        {
            return Account._firstday.Equals(DateTime.Now.Date.ToString());
        }
    }
    public static string lastrefresh { 
        get { return Account._lastrefresh; }
        set { Account._lastrefresh = value; SecurePlayerPrefs.SetString("lastrefresh", value); }
    }

    /// <summary>
    /// Written with SetStringOffline, like the identity fields, and read back by Initialize.
    /// </summary>
    public static string lastsynced { 
        get { return Account._lastsynced; }
        set { Account._lastsynced = value; SecurePlayerPrefs.SetStringOffline("lastsynced", value); }
    }
    
    /// <summary>
    /// The threshold 3600 × 1000 × 10000 ticks is one hour, because a tick is 100 ns (10,000 per
    /// ms). Example: a refresh 90 minutes ago has 54,000,000,000 elapsed ticks, which is over
    /// 36,000,000,000, so it returns true; a null lastrefresh always allows a refresh.
    /// </summary>
    public static bool canrefresh { 
        get { return lastrefresh == null || DateTime.Now.Ticks - DateTime.Parse(lastrefresh).Ticks > 3600L * 1000 * 10000; } 
    }


    //Show Failure or Success Popups
    public static void ForgotPasswordUserExists(Dictionary<string, object> parameters)
    {
        // The server reported that the user exists, so its id is used to request the password
        // mail.
        int user_id = Convert.ToInt32(parameters["user_id"]);
        ZenmeRix.instance.ForgotPassword(user_id, Account.ForgotPasswordSuccess, Account.ForgotPasswordError);
    }
    public static void ForgotPasswordNoUser(Dictionary<string, object> parameters)
    {
        (DOW.DOWPopup.loaded["recover_account"] as DOWRecoverAccount).ErrorEvent(string.Empty);
    }
    public static void ForgotPasswordSuccess(Dictionary<string, object> parameters)
    {
        DOW.DOWPopup.SetActivePopup("get_password_success", "forgot_password_success");
    }
    public static void ForgotPasswordError(Dictionary<string, object> parameters)
    {
        (DOW.DOWPopup.loaded["recover_account"] as DOWRecoverAccount).ErrorEvent(string.Empty);
    }
    /// <summary>
    /// Account lookup succeeded; the returned id, username and password start the full login
    /// through logged_in.
    /// </summary>
    public static void LoginSuccess(Dictionary<string, object> parameters)
    {
        Account.logged_in(Convert.ToInt32(parameters["user_id"]), parameters["username"] as string, parameters["password"] as string, Account.AfterLoginSuccess, Account.LoginError);
    }

    public static void QuickLoginSuccess(Dictionary<string, object> parameters)
    {
        Account.logged_in();
    }

    /// <summary>
    /// Resolves the fetched user against local state. Online, the server data simply replaces local
    /// data. Offline, local progress may clash with the account: server data carrying a TIMESTAMP
    /// gives a conflict popup, a device already linked to some account offers login as a new user,
    /// and otherwise the login is adopted and local progress is uploaded by registered.
    /// </summary>
    public static void AfterLoginSuccess(Dictionary<string, object> parameters)
    {
        if (Account.offline)
        {

            // The user's data sits under the "rush" entry of the returned hashtable; a TIMESTAMP
            // there marks server progress that would compete with the offline progress.
            Hashtable user_data = ((parameters["hashtable"] as Hashtable)["rush"] as Hashtable);
            bool offlineConflict = user_data.ContainsKey("TIMESTAMP");

            if (offlineConflict)
            {
                // When the account logging in is the one already bound to this device, a plain
                // conflict choice is shown; for a different account the link variant is labelled
                // "LOGIN".
                if (Account.device_user_id == Account.temp_data.user_id)
                {
                    DOWConflict.login = Account.temp_data;
                    DOWConflict.data_left = user_data;
                    DOW.DOWPopup.SetActivePopup("conflict", "login");
                }
                else
                {
                    DOWConflict.login = Account.temp_data;
                    DOWConflict.data_left = user_data;
                    DOWConflict.text_left = "LOGIN";
                    DOW.DOWPopup.SetActivePopup("conflict_link", "login");
                }
            }
            else if (Account.device_user_id != GetDefaultInt("device_user_id"))
            {

                // The left-hand side of the choice is a fresh account built from default counter
                // values, not the current offline progress.
                Hashtable offline_data = new Hashtable();
                offline_data.Add("gems", GetDefaultInt("gems"));
                offline_data.Add("buddies", GetDefaultInt("buddies"));
                offline_data.Add("skips", GetDefaultInt("skips"));
                offline_data.Add("chills", GetDefaultInt("chills"));
                DOWConflict.login = Account.temp_data;
                DOWConflict.data_left = offline_data;
                DOWConflict.text_left = "LOGIN AS NEW USER";
                DOW.DOWPopup.SetActivePopup("conflict_link", "account_created");
            }
            else
            {
                Account.SetLogin(Account.temp_data);
                Account.registered();
                DOW.DOWPopup.SetActivePopup("account_created", "account_created");
            }
        }
        else
        {
            // The GameData constructor is invoked only for its side effects; the object is not
            // kept.
            Account.SetLogin(Account.temp_data);

            new ZenmeRix.GameData(parameters["hashtable"] as Hashtable);
            DOW.DOWPopup.SetActivePopup("welcome_back", "login");
        }
    }
    /// <summary>
    /// A null response is replaced by type "empty", so the log-in popup always gets an error type
    /// to show.
    /// </summary>
    public static void LoginError(Dictionary<string, object> parameters)
    {
        if(parameters == null)
        {
            parameters = new Dictionary<string, object>();
            parameters.Add("type", "empty");
        }
        string type = parameters["type"] as string;
        DOW.DOWPopup.SetActivePopup("log_in", "login_error");
        (DOW.DOWPopup.loaded["log_in"] as DOWLogIn).ErrorEvent(type);
    }
    public static void CreateAccountSuccess(Dictionary<string, object> parameters)
    {
        Account.logged_in(Convert.ToInt32(parameters["user_id"]), parameters["username"] as string, parameters["password"] as string, Account.AfterLoginSuccess, Account.LoginError);
    }
    /// <summary>
    /// A login error of type "email" is taken to mean the account can be created, so registration
    /// is retried with the stored create data; any other type reports a creation error.
    /// </summary>
    public static void CreateAccountLoginError(Dictionary<string, object> parameters)
    {
        string type = parameters["type"] as string;
        if(type.Equals("email"))
        {
            ZenmeRix.instance.RegisterUser(Account.temp_create_data, Account.CreateAccountSuccess, Account.CreateAccountError);
        }
        else
        {
            CreateAccountError(null);
        }
    }
    public static void CreateAccountError(Dictionary<string, object> parameters)
    {
        (DOW.DOWPopup.loaded["create_account"] as DOWCreateAccount).ErrorEvent(string.Empty);
    }

    /// <summary>
    /// Reads a legacy int from plain PlayerPrefs under its uppercase key. When that key is absent
    /// it uses the new key's default, e.g. missing "CHILLS" gives 3.
    /// </summary>
    static int TryToGetUnencryptedData(string old_pref_key, string new_pref_key)
    {
        return PlayerPrefs.HasKey(old_pref_key) ? PlayerPrefs.GetInt(old_pref_key) : GetDefaultInt(new_pref_key);
    }

    /// <summary>
    /// The legacy flag is considered set when the key merely exists, regardless of its stored
    /// value.
    /// </summary>
    static bool TryToGetUnencryptedData(string old_pref_key)
    {
        return PlayerPrefs.HasKey(old_pref_key);
    }

    /// <summary>
    /// Builds the stat table that Stats reads, with keys such as "RUSHEDHIGHSCORE" or "CAS5WORDS".
    /// Legacy entry i is paired with stats_keys[i], so both arrays must keep the same order and
    /// length.
    /// </summary>
    static Hashtable TryToGetUnencryptedStatsData()
    {
        SaveDataStats[] unencrypted_stats = new SaveDataStats[]{
            new SaveDataStats(""),
            new SaveDataStats("CAS5_"),
            new SaveDataStats("CAS10_"),
            new SaveDataStats("CAS15_")
        };
        Hashtable ht = new Hashtable();


        for (int i = 0; i < Account.stats_keys.Length; i++)
        {
            ht.Add(Account.stats_keys[i] + "HIGHSCORE", unencrypted_stats[i].highscore);
            ht.Add(Account.stats_keys[i] + "WORDS", unencrypted_stats[i].words);
            ht.Add(Account.stats_keys[i] + "LONGEST", unencrypted_stats[i].longest);
            ht.Add(Account.stats_keys[i] + "FINISHED", unencrypted_stats[i].finished);
        }

        return ht;

    }

    /// <summary>
    /// One-way migration of plain legacy prefs. It loads the counters and stats, switches to
    /// offline mode, saves everything through SetMultipleOffline, closes popups and loads Home.
    /// Fields with no legacy key, such as firstday, keep their current values.
    /// </summary>
    public static void LoadUnencryptedData()
    {
        Account._gems = Account.TryToGetUnencryptedData("GEMS", "gems");
        Account._colorsunlocked = Account.TryToGetUnencryptedData("COLORSUNLOCKED", "colorsunlocked");
        Account._skips = Account.TryToGetUnencryptedData("SKIPS", "skips");
        Account._buddies = Account.TryToGetUnencryptedData("BUDDIES", "buddies");
        Account._chills = Account.TryToGetUnencryptedData("CHILLS", "chills");
        Account._mostcleared = Account.TryToGetUnencryptedData("MOSTCLEARED", "mostcleared");
        Account._hasdoubler = Account.TryToGetUnencryptedData("HASDOUBLER");
        Account._color = Account.TryToGetUnencryptedData("COLOR", "color");
        Account._easyidx = Account.TryToGetUnencryptedData("EASYIDX", "easyidx");
        Account._medmidx = Account.TryToGetUnencryptedData("MEDMIDX", "medmidx");
        Account._hardidx = Account.TryToGetUnencryptedData("HARDIDX", "hardidx");


        visible_int_values = new Dictionary<string, int>{
            { "gems", Account._gems                },
            { "buddies", Account._buddies             },
            { "skips", Account._skips               },
            { "chills", Account._chills              }
        };

        Hashtable ht = Account.TryToGetUnencryptedStatsData();

        Account._stats = new Dictionary<string, Stats>();
        for (int i = 0; i < Account.stats_keys.Length; i++)
        {
            _stats.Add(Account.stats_keys[i], new Stats(Account.stats_keys[i], ht));
        }

        Account.offline = true;
        SecurePlayerPrefs.SetMultipleOffline(asHashtable());
        DOW.DOWPopup.Close();

        Application.LoadLevel("Home");
    }

    /// <summary>
    /// Migration from AGSWhispersyncClient data. The manager object is created and the ready
    /// handler subscribed before AGSClient.Init, so the handler is in place when the service
    /// becomes ready.
    /// </summary>
    public static void LoadOldGamecircleData()
    {
        new GameObject().AddComponent<GameCircleManager>();


        AGSClient.ServiceReadyEvent += delegate () {
            // Counters are stored as earned and spent totals, so the balance is their difference,
            // e.g. 50 gems earned and 20 spent gives 30.
            Account._gems = GetIntFromDataMap("gemsearned") - GetIntFromDataMap("gemsspent");
            Account._colorsunlocked = GetIntFromDataMap("colorsunlocked");
            Account._skips = GetIntFromDataMap("skipsearned") - GetIntFromDataMap("skipsspent");
            Account._buddies = GetIntFromDataMap("buddiesearned") - GetIntFromDataMap("buddiesspent");
            Account._chills = GetIntFromDataMap("chillsearned") - GetIntFromDataMap("chillsspent");
            Account._mostcleared = GetIntFromDataMap("mostcleared");
            Account._hasdoubler = GetIntFromDataMap("hasdoubler") == 1;
            Account._color = GetIntFromDataMap("color");
            Account._easyidx = GetIntFromDataMap("easyidx");
            Account._medmidx = GetIntFromDataMap("medmidx");
            Account._hardidx = GetIntFromDataMap("hardidx");


            visible_int_values = new Dictionary<string, int>{
                { "gems", Account._gems                },
                { "buddies", Account._buddies             },
                { "skips", Account._skips               },
                { "chills", Account._chills              }
            };

            // Stats still come from the legacy PlayerPrefs keys, not from the synced data.
            Hashtable ht = Account.TryToGetUnencryptedStatsData();

            Account._stats = new Dictionary<string, Stats>();
            for (int i = 0; i < Account.stats_keys.Length; i++)
            {
                _stats.Add(Account.stats_keys[i], new Stats(Account.stats_keys[i], ht));
            }

            Account.offline = true;
            SecurePlayerPrefs.SetMultipleOffline(asHashtable());
            DOW.DOWPopup.Close();

            Application.LoadLevel("Home");
        };
        AGSClient.Init(false, false, true);
    }

    /// <summary>
    /// Reads the highest recorded number for the name and returns 0 when it was never set; both
    /// using blocks dispose the data objects before returning.
    /// </summary>
    public static int GetIntFromDataMap(string name)
    {

        using (var gameData = AGSWhispersyncClient.GetGameData())
        {
            using (var variable = gameData.GetHighestNumber(name))
            {
                return variable.IsSet() ? variable.AsInt() : 0;
            }
        }

    }
}

/// <summary>
/// Tracks network status as one of the STATUS ints and refreshes the signed-in user when the
/// connection returns.
/// </summary>
public static class Connectivity
{
    static int _status = STATUS.UNKNOWN;
    public static int status
    {
        get { return _status; }
        set
        {
            // A repeated status is ignored, so neither the user fetch nor the timer restart
            // happens twice for the same state.
            if (Connectivity._status == value) { return; }
            Connectivity._status = value;
            // The user is re-fetched only on a change to ONLINE for a signed-in, non-offline
            // account that already holds a password token; the result is not handled here.
            if (value == STATUS.ONLINE && !Account.offline && Account.user_id != Account.GetDefaultInt("user_id") && ZenmeRix.password_token != null) {
                ZenmeRix.instance.GetUser(false, null, null);
            }

            // Restarted on every real status change, online or offline.
            Timer.Start("last_connectivity_update");
        }
    }
    public static class STATUS
    {
        public const int UNKNOWN = 0;
        public const int ONLINE = 1;
        public const int OFFLINE = 2;
    }
}
