/*
 * Implements a GUI toolkit on top of Unity's OnGUI calls. DOWResources.Init fills static resource
 * tables. Drawable pieces (textures, scaled text, nine-slice boxes, buttons, fields, checkboxes)
 * each draw either in place or shifted left by an offset, and clickables poll the mouse in Check
 * each frame. DOWPopup keeps a static registry of popups, built lazily and keyed by string.
 * SetActivePopup switches between them, a fading background drives the slide offset, and Check
 * turns a completed click into a DOWPopupEvent that HandleClickEvent carries out.
 * DOWResources.Init must run before any text or popup is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public static partial class DOW {

  /// <summary>
  /// Splits a rect into a nine-slice layout with square corners of side p, where p = percent ×
  /// height (or × width). Example: (0, 0, 100, 50) with 0.1 gives p = 5, corners (0,0,5,5),
  /// (100,0,-5,5), (0,50,5,-5), (100,50,-5,-5), and a centre of (5, 5, 90, 40).
  /// </summary>
  public static Dictionary<string,Rect[]> PiecesFromRect (Rect rect, float percent, bool compare_height = true) {
    float x = rect.x;
    float y = rect.y;
    float w = rect.width;
    float h = rect.height;

    float p = (compare_height ? rect.height : rect.width) * percent;
    float f_w = w - (p*2.0f);
    float f_h = h - (p*2.0f);

    Dictionary<string,Rect[]> result = new Dictionary<string, Rect[]>();
    // On the far sides the corner sizes are negative, so one corner texture drawn into all four
    // rects appears mirrored toward each corner.
    result.Add("corners", new Rect[]{
      new Rect(x, y, p, p),
      new Rect(x+w, y, -p, p),
      new Rect(x, y+h, p, -p),
      new Rect(x+w, y+h, -p, -p),
    });

    // The order is top, left, bottom, right, centre; DOWBorderBox picks strips by these indices.
    result.Add("filler", new Rect[]{
      //top
      new Rect(x+p, y, f_w, p),

      //left
      new Rect(x, y+p, p, f_h),

      //bottom
      new Rect(x+p, y+h-p, f_w, p),

      //right
      new Rect(x+w-p, y+p, p, f_h),

      //center
      new Rect(x+p, y+p, f_w, f_h),
    });

    return result;
  }

  public abstract class DOWObject {}
  /// <summary>
  /// hidden is not checked by Draw itself; DOWPopup.Draw and DOWPopup.Check skip items that have it
  /// set.
  /// </summary>
  public abstract class DOWDrawable : DOWObject {
    public abstract void Draw();
    public abstract void DrawOffset(float offset);
    public bool hidden;
  }

  /// <summary>
  /// Global lookup tables shared by every DOW type. They are null until Init runs, and looking up a
  /// missing key throws KeyNotFoundException.
  /// </summary>
  public class DOWResources {
    public static Dictionary<string,Texture2D> textures;
    public static Dictionary<string,Font> fonts;
    public static Dictionary<string,Material> materials;
    public static Dictionary<string,Shader> shaders;
    public static Dictionary<string,string> messages;

    /// <summary>
    /// Each call builds a new Material, so every entry in materials is its own object and can be
    /// recoloured alone, as DOWTrigger.SetColors does.
    /// </summary>
    public static Material NewMaterialFromColor (string shader_key, Color32 color) {
      return new Material(DOWResources.shaders[shader_key]) { color = color };
    }

    /// <summary>
    /// Order matters here: shaders must exist before the materials are built, and DOWText.Init at
    /// the end reads fonts["lato_regular"].
    /// </summary>
    public static void Init () {
      //Get all of the textures
      UnityEngine.Object[] loaded_textures = Resources.LoadAll("ZenmeRix/Textures", typeof(Texture2D));
      DOWResources.textures = new Dictionary<string, Texture2D>();
      // Textures and fonts are keyed by asset name, and Dictionary.Add throws if two loaded assets
      // share a name.
      foreach (UnityEngine.Object o in loaded_textures) {
        Texture2D texture = o as Texture2D;
        DOWResources.textures.Add(texture.name, texture);
      }

      UnityEngine.Object[] loaded_fonts = Resources.LoadAll("ZenmeRix/Fonts", typeof(Font));
      DOWResources.fonts = new Dictionary<string, Font>();
      foreach (UnityEngine.Object f in loaded_fonts) {
        Font font = f as Font;
        DOWResources.fonts.Add(font.name, font);
      }

      DOWResources.shaders = new Dictionary<string, Shader> {
        { "alpha8", Shader.Find ("GUI/Text Shader 3.X") },
      };

      // Every material uses the same shader and differs only in colour. DOWTrigger overwrites the
      // colours of "rush" and "rush_down" every frame it draws.
      DOWResources.materials = new Dictionary<string, Material> {
        { "button_up", NewMaterialFromColor("alpha8", new Color32(90, 200, 250, 255)) },
        { "button_down", NewMaterialFromColor("alpha8", new Color32(90, 90, 250, 255)) },
        { "checkbox", NewMaterialFromColor("alpha8", new Color32(160, 200, 100, 255)) },
        { "popup", NewMaterialFromColor("alpha8", new Color32(255, 255, 255, 255)) },
        { "placeholder", NewMaterialFromColor("alpha8", new Color32(208, 208, 208, 255)) },
        { "dark", NewMaterialFromColor("alpha8", new Color32(32, 32, 32, 255)) },
        { "green", NewMaterialFromColor("alpha8", new Color32(167, 195, 102, 255)) },
        { "red", NewMaterialFromColor("alpha8", new Color32(197, 28, 61, 255)) },
        { "borderbox", NewMaterialFromColor("alpha8", new Color32(227, 227, 227, 255)) },
        { "splash_background", NewMaterialFromColor("alpha8", new Color32(232, 232, 232, 255)) },
        { "gamify_orange", NewMaterialFromColor("alpha8", new Color32(239, 117, 3, 255)) },
        { "gamify_gray", NewMaterialFromColor("alpha8", new Color32(64, 64, 64, 255)) },
        { "rush", NewMaterialFromColor("alpha8", new Color32(170, 22, 108, 255)) },
        { "rush_down", NewMaterialFromColor("alpha8", new Color32(170, 22, 108, 255)) },
        { "rush_text", NewMaterialFromColor("alpha8", new Color32(255, 255, 255, 255)) },
        { "rush_text_down_state", NewMaterialFromColor("alpha8", new Color32(200, 200, 200, 255)) },
      };

      // Popups build their lookups from these keys: a popup key plus "_title" or "_content", and
      // "error_" + type + "_title"/"_content" for typed errors. A new popup therefore needs
      // matching entries here.
      DOWResources.messages = new Dictionary<string, string> {
        { "button_login", "LOGIN" },
        { "button_login_playreal", "LOGIN" },
        { "button_cancel", "CANCEL" },
        { "button_ok", "OK" },
        { "button_done", "ALL DONE" },
        { "button_create", "SIGN UP" },
        { "button_no", "NO" },
        { "button_logout", "Logout" },
        { "button_account_settings", "Nordadex Account Settings" },
        { "button_retry", "Retry" },
        { "button_offline", "Play Offline" },

        { "login_title", "Log In" },
        { "login_email_placeholder", "Email or Username" },
        { "login_password_placeholder", "Password" },
        { "login_create_account", "Want to _create an account_?" },
        { "login_forgot_password", "Forgot password?" },

        { "create_account_title", "Create an Account" },
        { "create_account_username_placeholder", "Username" },
        { "create_account_email_placeholder", "Email" },
        { "create_account_password_placeholder", "Password" },
        { "create_account_welcome", "Please enter your e-mail\nand choose a username and password" },
        { "create_account_receive_news", "Receive ZenmeRix news" },

        { "welcome_back_title", "Welcome Back!" },
        { "welcome_back_content", "You're successfully logged in." },

        { "offline_title", "No Connection!" },
        { "offline_content", string.Empty },

        { "recover_account_title", "Recover Account" },
        { "recover_account_content", "Enter your email, or username, and we'll\nsend you an email with instructions to\nretrieve your password." },
        { "recover_account_error_title", "Oops!" },
        { "recover_account_error_description", "We could not send a password recovery email" },

        { "please_wait_title", "Please Wait" },
        { "please_wait_content", "We're just setting some things up for you." },
        { "finding_networks_content", "Checking for a stable Internet connection" },

        { "enter_password_title", "Enter Password" },
        { "enter_password_recover_content", "Follow the instructions in the email we\njust sent and enter your password\nbelow." },
        { "enter_password_exists_content", "Looks like you already have an account!\n\nWe've sent you an email with\ninstructions to retrieve your password." },

        { "email_not_found_title", "Email not Found" },
        { "email_not_found_content", "We can't find an account with that email.\n\nDo you want to create one?" },

        { "account_created_title", "Account Created!" },
        { "account_created_content", "Your account is ready to go!\n\nWe've sent you an email to confirm." },

        { "error_email_title", "Oops!" },
        { "error_email_content", "The email or password was incorrect.\nPlease try again" },

        { "error_password_title", "Wrong Password" },
        { "error_password_content", "Sorry, but it looks like that's the wrong\npassword. Please try again." },

        { "error_empty_title", "Oops!" },
        { "error_empty_content", "Please fill in all fields" },

        { "error_no_user_title", "Oops!" },
        { "error_no_user_content", "Please fill in all fields" },

        { "error_create_account_title", "Account Creation Failed!" },
        { "error_create_account_content", "Please try a different email or username." },

        { "get_password_error_title", "Oops!" },
        { "get_password_error_content", "Please try again later." },

        { "get_password_success_title", "Email Successfully Sent" },
        { "get_password_success_content", "Please check your inbox to reset your password." },

        { "hello_title", "Welcome!" },
        { "hello_description_l1", "Would you like to log in or sign up with" },
        { "hello_description_l2", "an Nordadex account to back up your data" },
        { "hello_description_l3", "and play between multiple devices?" },

        { "account_settings_title", "Account Settings" },
        { "account_settings_edit_profile", "Edit Email Settings" },
        { "account_settings_get_password", "Get my Password" },
        { "account_settings_support", "Support" },

        { "edit_profile_title", "Email Settings" },
        { "edit_profile_email_placeholder", "Enter your new Email Address" },
        { "edit_profile_error_title", "Oops!" },
        { "edit_profile_error_content", "There was an issue updating your email." },

        { "conflict_title", "You Have Two Save Files!" },
        { "conflict_content", "Please choose the save data you want to use." },

        { "conflict_link_title", "You Already Have an Account!" },
        { "conflict_link_content", "Please choose the save data you want to use." },
      };

      DOWText.Init();
    }
  }

  /// <summary>
  /// Sizes text by scaling the GUI matrix rather than the font. unscaled is the target screen rect,
  /// and scaled is that rect expressed in pre-scale space. Draw scales by ratio × multi around
  /// midp, which brings scaled back onto unscaled. multi comes from the style, so each style draws
  /// at its own relative size.
  /// </summary>
  public class DOWText : DOWClickable {
    public Rect scaled;
    public Rect unscaled;
    public Vector2 midp;
    public string val;
    public float multi;
    /// <summary>
    /// Base scale that depends on the screen, set in Init. A 1080 px tall screen gives 1080 ×
    /// 0.0825 / 80 = 1.11375.
    /// </summary>
    public static float ratio_f;
    public static Vector2 ratio;
    /// <summary>
    /// Cache of on-screen text sizes, keyed by style_key + "_" + text. Init also stores each
    /// style's space width under style_key + "_ ".
    /// </summary>
    public static Dictionary<string,Vector2> sizes;
    public static Dictionary<string,GUIStyle> styles;
    public static Dictionary<string,float> multis_by_style;

    public string style_key;
    public string down_style_key;
    public string key;
    public bool secure;
    public DOW.DOWInputField parent;

    public DOWText () {}
    /// <summary>
    /// midp is taken once from unscaled, so changing unscaled later without also updating midp and
    /// calling Adjust puts the text in the wrong place. The style must already be registered, or
    /// the multis lookup throws.
    /// </summary>
    public DOWText (Rect unscaled, string val, string style_key, bool secure = false) {
      this.unscaled = unscaled;
      this.midp = unscaled.center;

      this.val = val;
      this.style_key = style_key;
      this.multi = DOWText.multis_by_style[style_key];
      this.secure = secure;

      this.Adjust();
    }

    /// <summary>
    /// The base style is copied so each key gets its own colour without changing the shared
    /// GUIStyle. Registering the same key twice throws.
    /// </summary>
    public static void AddNewStyle (string key, GUIStyle style, Color32 color, float multi) {
      GUIStyle new_style = new GUIStyle(style);
      new_style.normal.textColor = color;
      DOWText.styles.Add(key, new_style);
      DOWText.multis_by_style.Add(key, multi);
    }
    public static void AddNewStyle (string key, GUIStyle style, Color32 color, float multi, TextAnchor alignment) {
      GUIStyle new_style = new GUIStyle(style);
      new_style.normal.textColor = color;
      new_style.alignment = alignment;
      DOWText.styles.Add(key, new_style);
      DOWText.multis_by_style.Add(key, multi);
    }

    /// <summary>
    /// Measures the text with the unscaled GUIStyle, multiplies by ratio_f × multi to get screen
    /// pixels, and caches the result. A request for " " hits the entry prepared in Init: its width
    /// is the measured gap between letters, and its height is left unscaled.
    /// </summary>
    public static float GetSize (string style_key, string text, bool get_height = true) {
      float multi = DOWText.multis_by_style[style_key];
      string key = style_key+"_"+text;
      if (!DOWText.sizes.ContainsKey(key)) {
        DOWText.sizes[key] = styles[style_key].CalcSize( new GUIContent(text) );
        DOWText.sizes[key] = DOWText.sizes[key] * DOWText.ratio_f * multi;
      }
      return get_height ? DOWText.sizes[key].y : DOWText.sizes[key].x;
    }

    /// <summary>
    /// Must run after the fonts are loaded and before any DOWText is constructed. It replaces the
    /// style tables each time it is called.
    /// </summary>
    public static void Init () {
      DOWText.ratio_f = Screen.height*0.0825f/80;
      DOWText.ratio = new Vector2(DOWText.ratio_f, DOWText.ratio_f);

      GUIStyle style = new GUIStyle();
      style.font = DOWResources.fonts["lato_regular"];
      style.alignment = TextAnchor.MiddleCenter;
      style.wordWrap = true;

      DOWText.styles = new Dictionary<string, GUIStyle>();
      DOWText.multis_by_style = new Dictionary<string, float>();

      DOWText.AddNewStyle("title", style, new Color32(51, 51, 51, 255), 1f);
      DOWText.AddNewStyle("description", style, new Color32(153, 153, 153, 255), 0.6f);
      DOWText.AddNewStyle("white", style, new Color32(255, 255, 255, 255), 0.8f);
      // The "_down" variants pair with SetClickable, which looks up style_key + "_down". 0.68 is
      // 0.8 × 0.85, so the pressed text shrinks in step with DOWButton's 85% pressed box.
      DOWText.AddNewStyle("white_down", style, new Color32(200, 200, 200, 255), 0.68f);
      DOWText.AddNewStyle("blue", style, new Color32(90, 200, 250, 255), 0.6f);
      DOWText.AddNewStyle("blue_down", style, new Color32(90, 90, 250, 255), 0.6f);
      DOWText.AddNewStyle("placeholder", style, new Color32(208, 208, 208, 255), 0.6f);
      DOWText.AddNewStyle("description_left", style, new Color32(153, 153, 153, 255), 0.6f, TextAnchor.MiddleLeft);
      DOWText.AddNewStyle("error", style, new Color32(226, 77, 77, 255), 0.6f, TextAnchor.MiddleCenter);
      DOWText.AddNewStyle("account_settings_login", style, new Color32(51, 51, 51, 255), 0.8f);
      DOWText.AddNewStyle("green", style, new Color32(167, 195, 102, 255), 0.8f, TextAnchor.MiddleLeft);
      DOWText.AddNewStyle("red", style, new Color32(197, 28, 61, 255), 0.8f, TextAnchor.MiddleLeft);

      GUIStyle rush_style = new GUIStyle(style);
      rush_style.font = Resources.Load("Fonts/Poetse", typeof(Font)) as Font;
      DOWText.AddNewStyle("rush", rush_style, new Color32(255, 255, 255, 255), 0.4f, TextAnchor.MiddleCenter);
      DOWText.AddNewStyle("rush_down", rush_style, new Color32(200, 200, 200, 255), 0.34f, TextAnchor.MiddleCenter);

      DOWText.sizes = new Dictionary<string, Vector2>();
      // Space width is the width of "A A" minus the width of "AA", scaled to screen pixels like
      // GetSize results.
      GUIContent test_content = new GUIContent("A A");
      GUIContent test_content2 = new GUIContent("AA");
      foreach (KeyValuePair<string,GUIStyle> pair in DOWText.styles) {
        string key = pair.Key+"_ ";
        Vector2 with_space = pair.Value.CalcSize( test_content );
        Vector2 without_space = pair.Value.CalcSize( test_content2 );
        DOWText.sizes[key] = new Vector2( (with_space.x-without_space.x)*DOWText.ratio_f*DOWText.multis_by_style[pair.Key], with_space.y );
      }
    }

    public static Rect FromButtonRect (Rect button_rect) {
      return button_rect;
    }

    /// <summary>
    /// Example: unscaled (100, 200, 300, 50) at scale 0.891 gives a scaled width of 336.70 and
    /// height of 56.12. The rect is shifted to (81.65, 196.94) so both rects share the centre (250,
    /// 225), and scaling around that centre maps scaled back onto unscaled.
    /// </summary>
    public void Adjust () {
      this.scaled = this.unscaled;

      this.scaled.width /= multi * ratio.x;
      this.scaled.height /= multi * ratio.y;

      this.scaled.x -= (this.scaled.width - this.unscaled.width)*0.5f;
      this.scaled.y -= (this.scaled.height - this.unscaled.height)*0.5f;
    }

    /// <summary>
    /// Secure text shows one bullet per character. The pressed style is used only when the text is
    /// clickable and currently pressed. The matrix is restored afterwards so later GUI calls are
    /// not scaled.
    /// </summary>
    public override void Draw () {
      Matrix4x4 matrixBackup = GUI.matrix;
      GUIUtility.ScaleAroundPivot(ratio * multi, midp);
      GUI.Label(this.scaled, this.secure ? new string('•', this.val.Length): this.val, DOWText.styles[(this.is_clickable && this.dow) ? this.down_style_key : this.style_key]);
      GUI.matrix = matrixBackup;
    }

    public virtual void Draw (string text_override) {
      Matrix4x4 matrixBackup = GUI.matrix;
      GUIUtility.ScaleAroundPivot(ratio * multi, midp);
      GUI.Label(this.scaled, this.secure ? new string('•', text_override.Length) : text_override, DOWText.styles[(this.is_clickable && this.dow) ? this.down_style_key : this.style_key]);
      GUI.matrix = matrixBackup;
    }

    /// <summary>
    /// Alpha is applied through GUI.color, which is reset to opaque white afterwards rather than to
    /// its earlier value.
    /// </summary>
    public virtual void Draw (float alpha) {
      GUI.color = new Color(1.0f,1.0f,1.0f,alpha);
      this.Draw();
      GUI.color = Color.white;
    }

    /// <summary>
    /// The shift is divided by the scale because scaled lives in pre-scale space: after
    /// ScaleAroundPivot, a shift of offset / (multi × ratio) becomes offset pixels on screen. x is
    /// restored after drawing.
    /// </summary>
    public override void DrawOffset (float offset) {
      float og_x = this.scaled.x;

      this.scaled.x -= offset/(multi*ratio.x);
      this.Draw();

      this.scaled.x = og_x;
    }

    /// <summary>
    /// Pressed drawing needs a style named style_key + "_down", e.g. "white" → "white_down". For a
    /// style without one, Draw throws while the text is pressed.
    /// </summary>
    public override void SetClickable (Rect click_rect) {
      base.SetClickable(click_rect);
      this.down_style_key = this.style_key+"_down";
    }
  }

  public class DOWTextGroup : DOWText {
    public DOWText[] group;

    /// <summary>
    /// Lays out a line whose underscore-wrapped part is drawn in another style and made clickable.
    /// Example: "Want to _create an account_?" splits into "Want to ", "create an account" and "?".
    /// The regex captures "create an account", so only the middle piece gets special_style_key and
    /// a click rect. Without underscores the match fails and no piece is special.
    /// </summary>
    public DOWTextGroup (Rect unscaled, string val, string regular_style_key, string special_style_key) : base() {
      string[] words = val.Split(new char[]{'_'},StringSplitOptions.RemoveEmptyEntries);
      System.Text.RegularExpressions.Match special_match = System.Text.RegularExpressions.Regex.Match(val, "_([^)]*)_");
      string special_text = special_match.Groups[1].Value;

      // The whole string, underscores included, is measured in the regular style to centre the
      // line inside unscaled. The pieces are then placed left to right from that starting point.
      float og_width = DOWText.GetSize(regular_style_key, val, false);
      float og_height = DOWText.GetSize(regular_style_key, val, true);

      Rect word_rect = new Rect(unscaled.x + (unscaled.width-og_width)*0.5f, unscaled.y + (unscaled.height-og_height)*0.5f, 0.0f, og_height);

      this.group = new DOWText[words.Length];
      for (int i = 0; i < words.Length; i++) {
        // Any piece equal to the captured text counts as special, wherever it appears.
        bool special = words[i].Equals(special_text);
        string style = special ? special_style_key : regular_style_key;
        word_rect.width = DOWText.GetSize(style, words[i], false);
        this.group[i] = new DOWText(word_rect, words[i], style, false);
        if (special) {
          this.group[i].SetClickable(word_rect);
        }
        // Each piece advances by its own width plus its style's space width from the Init cache.
        word_rect.x += word_rect.width + DOWText.GetSize(style, " ", false);
      }
    }

    public override void Draw () {
      foreach (DOWText text in this.group) {
        text.Draw();
      }
    }

    public override void DrawOffset (float offset) {
      foreach (DOWText text in this.group) {
        text.DrawOffset(offset);
      }
    }
  }

  /// <summary>
  /// Shared press tracking: sel marks a press that started inside click_rect, and dow marks whether
  /// that press is currently inside.
  /// </summary>
  public abstract class DOWClickable : DOWDrawable {
    public Rect click_rect;
    public string trigger_name;
    public bool sel;
    public bool dow;
    public bool is_clickable;

    /// <summary>
    /// Check must be called once per frame. It reports a click only on the first call after
    /// release, and only if the press began inside click_rect and the pointer was still inside.
    /// </summary>
    public virtual bool Check () {
      if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0)) {
        // Input.mousePosition counts y from the bottom; flipping it matches the top-left origin of
        // GUI rects.
        Vector2 m_pos = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
        // Only a press that starts inside selects the item; dragging in from outside afterwards
        // does not.
        if (Input.GetMouseButtonDown(0)) {
          if (this.click_rect.Contains(m_pos)) {
            this.sel = this.dow = true;
          }
        } else {
          // While the button is held, dow follows whether the pointer is inside, so sliding off
          // and releasing cancels the click.
          if (this.sel) {
            this.dow = this.click_rect.Contains(m_pos);
          }
        }
        return false;
      } else {
        bool result = this.sel && this.dow;
        this.sel = false;
        this.dow = false;
        return result;
      }
    }

    /// <summary>
    /// is_clickable controls the pressed text style and whether a popup adds the item to its
    /// clickables. click_rect is not moved by DrawOffset shifts.
    /// </summary>
    public virtual void SetClickable (Rect click_rect) {
      this.click_rect = click_rect;
      this.is_clickable = true;
    }
  }

  /// <summary>
  /// An input box with a background, placeholder texts and a value text. Its key is what
  /// OnInputFieldSelect uses to choose the keyboard.
  /// </summary>
  public class DOWInputField : DOWClickable {
    public DOWMaterialTexture background;
    public Dictionary<string,DOWText> text;
    public DOWText value;
    public string key;
    public string error_empty;
    public bool secure;

    /// <summary>
    /// The placeholder rect starts at the field's left edge and is the text width plus 0.75 ×
    /// height wide; the style centres the text, which leaves 0.375 × height on each side. The value
    /// text uses the field rect inset by the same 0.375 × height on both sides, with a left-aligned
    /// style. A 40 px tall field gets 15 px margins.
    /// </summary>
    public DOWInputField (Rect rect, string placeholder, bool secure = false, string error_empty = "Field is empty") {
      this.SetClickable(rect);
      this.background = new DOWMaterialTexture(rect, "input_field", "placeholder");

      Rect placeholder_rect = rect;
      placeholder_rect.width = DOWText.GetSize("placeholder",placeholder,false) + (rect.height*0.75f);
      this.text = new Dictionary<string, DOWText> () {
        { "placeholder", new DOWText(placeholder_rect, placeholder, "placeholder") }
      };

      placeholder_rect.width = rect.width;
      placeholder_rect.width -= rect.height*0.75f;
      placeholder_rect.x += rect.height*0.375f;
      this.value = new DOWText(placeholder_rect, string.Empty, "description_left", secure);
      this.error_empty = error_empty;
      this.secure = secure;
    }

    public override void Draw () {
      this.background.Draw();
      // Placeholders show only while the value is empty.
      if (this.value.val == string.Empty) {
        foreach (KeyValuePair<string,DOWText> pair in this.text) {
          pair.Value.Draw();
        }
      } else {
        this.value.Draw();
      }
    }

    public override void DrawOffset (float offset) {
      this.background.DrawOffset(offset);
      if (this.value.val == string.Empty) {
        foreach (KeyValuePair<string,DOWText> pair in this.text) {
          pair.Value.DrawOffset(offset);
        }
      } else {
        this.value.DrawOffset(offset);
      }
    }
  }

  public class DOWCheckbox : DOWClickable {
    public DOWText label;
    public DOWMaterialTexture box_on;
    public DOWMaterialTexture box_off;
    public bool is_checked;
    public string key;

    /// <summary>
    /// The box texture is 1.1967 × height wide. The click area is a square of side height centred
    /// in it, and the label starts 1.08 box widths to the right of that square. With height 50: box
    /// 59.84 wide, square at x + 4.92, label at x + 69.55.
    /// </summary>
    public DOWCheckbox (Rect rect, string label) {
      this.dow = this.sel = false;
      float relative_width = rect.height*1.1967213115f;
      this.box_on = new DOWMaterialTexture(new Rect(rect.x, rect.y, relative_width, rect.height), "check_on", "checkbox");
      this.box_off = new DOWMaterialTexture(this.box_on.rect, "check_off", "checkbox");

      Rect box_rect = this.box_on.rect;
      box_rect.width = box_rect.height;
      box_rect.x += (relative_width-box_rect.width)*0.5f;
      this.SetClickable(box_rect);
      box_rect.x += relative_width*1.08f;
      box_rect.width = DOWText.GetSize("description",label,false);
      this.label = new DOWText(box_rect, label, "description");

      this.is_checked = false;
    }

    public override void Draw () {
      this.label.Draw();
      if (this.is_checked) {
        this.box_on.Draw();
      } else {
        this.box_off.Draw();
      }
    }

    public override void DrawOffset (float offset) {
      this.label.DrawOffset(offset);
      if (this.is_checked) {
        this.box_on.DrawOffset(offset);
      } else {
        this.box_off.DrawOffset(offset);
      }
    }

    /// <summary>
    /// A completed click flips is_checked once, and the result is still returned so the popup can
    /// react to it.
    /// </summary>
    public override bool Check () {
      bool result = base.Check();
      if (result) {
        this.is_checked = !this.is_checked;
      }
      return result;
    }
  }

  public class DOWCloseButton : DOWTextureButton {
    /// <summary>
    /// Reads pad_close and close_h from the popup, so it has to be built after those fields are
    /// set, as Initialize does.
    /// </summary>
    public DOWCloseButton (DOWPopup popup) : base(new Rect(popup.x + popup.pad_close, popup.y + popup.pad_close, popup.close_h, popup.close_h), "x_up", "x_down", "button_up", "button_down") {}
  }

  public class DOWTextureButton : DOWClickable {
    public DOWMaterialTexture up;
    public DOWMaterialTexture down;

    /// <summary>
    /// click_rect is set directly rather than through SetClickable, so is_clickable stays false.
    /// DOWPopup.AssignDrawables adds its close button to the clickables explicitly.
    /// </summary>
    public DOWTextureButton (Rect rect, string up_texture_key, string down_texture_key, string up_material_key, string down_material_key) {
      this.click_rect = rect;
      this.up = new DOWMaterialTexture(rect, up_texture_key, up_material_key);
      this.down = new DOWMaterialTexture(rect, down_texture_key, down_material_key);
    }

    public override void Draw () {
      if (dow) {
        this.down.Draw();
      } else {
        this.up.Draw();
      }
    }

    public override void DrawOffset (float offset) {
      if (dow) {
        this.down.DrawOffset(offset);
      } else {
        this.up.DrawOffset(offset);
      }
    }
  }

  public class DOWTexture : DOWDrawable {
    public Rect rect;
    public string texture_key;

    public DOWTexture (Rect rect, string texture_key) {
      this.rect = rect;
      this.texture_key = texture_key;
    }

    public static DOWTexture[] FromRect (Rect[] rect, string texture_key) {
      DOWTexture[] result = new DOWTexture[rect.Length];
      for (int i = 0; i < result.Length; i++) {
        result[i] = new DOWTexture(rect[i], texture_key);
      }
      return result;
    }

    public override void Draw () {
      // Throws KeyNotFoundException if texture_key is not the name of a loaded texture.
      GUI.DrawTexture(this.rect, DOWResources.textures[this.texture_key]);
    }

    /// <summary>
    /// Shifts the rect left by offset for one draw and then restores x, so the stored rect never
    /// changes.
    /// </summary>
    public override void DrawOffset (float offset) {
      float og_x = this.rect.x;
      this.rect.x -= offset;
      this.Draw();
      this.rect.x = og_x;
    }
  }

  public class DOWMaterialTexture : DOWTexture {
    public string material_key;

    public DOWMaterialTexture (Rect rect, string texture_key, string material_key) : base(rect, texture_key) {
      this.material_key = material_key;
    }

    public static DOWMaterialTexture[] FromRect (Rect[] rect, string texture_key, string material_key) {
      DOWMaterialTexture[] result = new DOWMaterialTexture[rect.Length];
      for (int i = 0; i < result.Length; i++) {
        result[i] = new DOWMaterialTexture(rect[i], texture_key, material_key);
      }
      return result;
    }

    /// <summary>
    /// Draws with the shared material, so a colour change on that material affects every texture
    /// that uses the same key.
    /// </summary>
    public override void Draw () {
      Graphics.DrawTexture(this.rect, DOWResources.textures[this.texture_key], DOWResources.materials[this.material_key]);
    }

    private Material temporary_material;
    private Color temporary_color;

    /// <summary>
    /// On first use a private copy of the material is made and its colour captured, so setting
    /// alpha does not touch the shared material. Colour changes made later to the shared material
    /// do not reach the copy.
    /// </summary>
    public virtual void Draw (float alpha) {
      if (this.temporary_material == null) {
        this.temporary_material = new Material(DOWResources.materials[this.material_key]);
        this.temporary_color = this.temporary_material.color;
      }

      this.temporary_color.a = alpha;
      this.temporary_material.color = this.temporary_color;

      Graphics.DrawTexture(this.rect, DOWResources.textures[this.texture_key], this.temporary_material);
    }
  }

  public class HasPieces : DOWClickable {
    public string texture_key;
    public DOWMaterialTexture[] corners;
    public DOWMaterialTexture[] filler;

    public HasPieces () {}
    /// <summary>
    /// Nine-slice box: the corners use texture_key, and all five filler rects, centre included, use
    /// the "pixel" texture with the same material, so the inside is covered as well.
    /// </summary>
    public HasPieces (Rect rect, string texture_key, string material_key, float corner_percent, bool corner_compare_height = true) {
      this.texture_key = texture_key;
      Dictionary<string,Rect[]> pieces = DOW.PiecesFromRect(rect, corner_percent, corner_compare_height);

      this.corners = DOWMaterialTexture.FromRect(pieces["corners"], texture_key, material_key);
      this.filler = DOWMaterialTexture.FromRect(pieces["filler"], "pixel", material_key);
    }

    public override void Draw () {
      foreach (DOWMaterialTexture corner in this.corners) {
        corner.Draw();
      }
      foreach (DOWMaterialTexture filler in this.filler) {
        filler.Draw();
      }
    }

    /// <summary>
    /// Each piece is shifted left by offset for one draw and then restored.
    /// </summary>
    public override void DrawOffset (float offset) {
      foreach (DOWMaterialTexture corner in this.corners) {
        float og_x = corner.rect.x;
        corner.rect.x -= offset;
        corner.Draw();
        corner.rect.x = og_x;
      }
      foreach (DOWMaterialTexture filler in this.filler) {
        float og_x = filler.rect.x;
        filler.rect.x -= offset;
        filler.Draw();
        filler.rect.x = og_x;
      }
    }
  }

  public class DOWButton : HasPieces {
    public DOWText text;
    public DOWText text_down_state;
    public HasPieces down_state;
    public string key;

    /// <summary>
    /// The up state is this HasPieces itself, and the down state is a second box at 85% size
    /// centred inside it. Example: (0, 0, 200, 60) gives a 170 × 51 down box at (15, 4.5). Both
    /// labels show the same text, with the down style drawn smaller.
    /// </summary>
    public DOWButton (Rect rect, string text = "", string trigger_name = "") : base(rect, "button_corner", "button_up", 0.20512820512f) {
      this.dow = this.sel = false;
      float corner_percent = 0.20512820512f;
      float new_width = rect.width*0.85f;
      float new_height = rect.height*0.85f;
      Rect down_state_rect = new Rect(
        rect.x + (rect.width-new_width)*0.5f, 
        rect.y + (rect.height-new_height)*0.5f, 
        new_width, 
        new_height
      );
      this.down_state = new HasPieces(down_state_rect, "button_corner", "button_down", corner_percent, true);

      this.trigger_name = trigger_name;
      this.SetClickable(rect);
      this.text = new DOWText(DOWText.FromButtonRect(rect), text, "white");
      this.text_down_state = new DOWText(DOWText.FromButtonRect(down_state_rect), text, "white_down");
    }
    public override void Draw () {
      this.DrawBackground();
      if (this.dow) {
        this.text_down_state.Draw();
      } else {
        this.text.Draw();
      }
    }

    /// <summary>
    /// Which background and label show depends on dow. Check sets it, and DOWSaveData copies it in
    /// from the card instead.
    /// </summary>
    public void DrawBackground () {
      if (this.dow) {
        this.down_state.Draw();
      } else {
        base.Draw();
      }
    }

    public virtual void Draw (string text_override) {
      DrawBackground();
      if (this.dow) {
        this.text_down_state.Draw(text_override);
      } else {
        this.text.Draw(text_override);
      }
    }

    /// <summary>
    /// The background is shifted by drawing it inside a GUI group whose origin is moved to -offset,
    /// while the labels use their own DrawOffset.
    /// </summary>
    public override void DrawOffset (float offset) {
      GUI.BeginGroup(new Rect(offset*-1, 0, Screen.width, Screen.height));
      DrawBackground();
      GUI.EndGroup();

      if (dow) {
        this.text_down_state.DrawOffset(offset);
      } else {
        this.text.DrawOffset(offset);
      }
    }
  }

  public class DOWRenderTexture : DOWDrawable {
    public Rect rect;
    public RenderTexture texture;

    public DOWRenderTexture (Rect rect, RenderTexture texture) {
      this.rect = rect;
      this.texture = texture;
    }

    public override void Draw () {
      GUI.DrawTexture(this.rect, this.texture);
    }

    public override void DrawOffset (float offset) {
      float og_x = this.rect.x;
      this.rect.x -= offset;
      this.Draw();
      this.rect.x = og_x;
    }
  }

  /// <summary>
  /// Base of all popups. A subclass fills the text, fields, buttons, textures and checkboxes
  /// dictionaries after Initialize, then calls AssignDrawables to build the draw and click lists.
  /// OnClick maps a clicked item to an event.
  /// </summary>
  public abstract class DOWPopup : HasPieces {
    public static DOWInputField selected_field;
    public static DOWBackground background;
    public static TouchScreenKeyboard keyboard;
    public static bool is_open;

    public Dictionary<string,DOWText> text;
    public Dictionary<string,DOWInputField> fields;
    public Dictionary<string,DOWButton> buttons;
    public Dictionary<string,DOWTexture> textures;
    public Dictionary<string,DOWRenderTexture> render_textures;
    public Dictionary<string,DOWCheckbox> checkboxes;
    public List<DOWDrawable> drawables;
    public List<DOWClickable> clickables;

    public float x;
    public float y;
    public float w;
    public float h;

    public float pad_x;
    public float pad_y;
    public float pad_items;
    public float pad_close;

    public float use_x;
    public float use_y;
    public float use_w;
    public float use_h;

    public float button_h;
    public float field_h;
    public float checkbox_h;
    public float close_h;

    public float content_y;
    public float content_h;

    public DOWTextureButton close_button;
    public string key;

    public List<DOWDrawable> errors;
    public bool is_error;

    public abstract DOWPopupEvent OnClick (DOWClickable clickable, string trigger);

    public DOWPopup () {}
    public DOWPopup (Rect rect) : base(rect, "popup_corner", "popup", 0.05f, false) {
      Initialize(rect);
    }
    public DOWPopup (Rect rect, string title_key) : base(rect, "popup_corner", "popup", 0.05f, false) {
      Initialize(rect);
      Rect title_rect = new Rect(this.use_x, this.use_y, this.use_w, DOWText.GetSize("title", DOWResources.messages[title_key], true));
      this.content_y += title_rect.height + this.pad_items;
      this.content_h -= title_rect.height + this.pad_items;

      this.text.Add("title", new DOWText(title_rect, DOWResources.messages[title_key], "title"));
    }

    /// <summary>
    /// Cache of built popups by key. Each popup is built once and reused, and its field values are
    /// cleared through SetInactive instead of by rebuilding it.
    /// </summary>
    public static Dictionary<string, DOWPopup> loaded = new Dictionary<string, DOWPopup>();
    public static string _active = string.Empty;
    public static string previous = string.Empty;
    /// <summary>
    /// Reading active while it is empty opens the "please_wait" popup as a side effect. _active is
    /// set before SetActivePopup is called, so reads inside that call see a key and do not recurse.
    /// </summary>
    public static string active {
      get {
        if (_active == string.Empty) {
          _active = "please_wait";
          SetActivePopup(_active, "app_boot");
        }
        return _active;
      }
      set {
        _active = value;
      }
    }

    /// <summary>
    /// The steps run in this order: deactivate the current popup (which clears its fields), fade
    /// the background in when opening for the first time, build the target if it is not cached,
    /// record the current key as previous, then make the target active and call its SetActive.
    /// </summary>
    public static void SetActivePopup (string key, string trigger) {
      A3.ScreenDisplay("dow_popup_"+key, trigger);

      if (is_open && active != string.Empty && loaded.ContainsKey(active)) {
        loaded[active].SetInactive();
      }
      
      if (!is_open) {
        if (background == null) {
          background = new DOWBackground();
        }
        background.FadeIn();
        is_open = true;
      }

      // GetPopup returns null for a key it does not list, so key must be one of its cases.
      if (!loaded.ContainsKey (key)) {
        loaded.Add(key, GetPopup(key));
        loaded[key].key = key;
      }

      // previous is updated only when the current popup is not a DOWPleaseWait and is of a
      // different class from the target. Moving between popups of one class, such as
      // "create_account" and "email_not_found", keeps the earlier back target.
      if (active != string.Empty && loaded.ContainsKey(active) && !(GetActivePopup() is DOWPleaseWait) && loaded[active].GetType() != loaded[key].GetType()) {
        previous = active;
      }

      active = key;
      GetActivePopup().SetActive();
    }

    /// <summary>
    /// Reading active here can itself open the boot popup.
    /// </summary>
    public static DOWPopup GetActivePopup () {
      return loaded.ContainsKey (active) ? loaded[active] : null;
    }

    public static DOWPopup GetPopup (string popup_key) {
      switch (popup_key) {
        case "log_in":                  return DOWLogIn.Get();
        case "create_account":          return DOWCreateAccount.Get(string.Empty);
        case "welcome_back":            return DOWWelcomeBack.Get();
        case "recover_account":         return DOWRecoverAccount.Get();
        case "enter_password_recover":  return DOWEnterPassword.Get("recover");
        case "enter_password_exists":   return DOWEnterPassword.Get("exists");
        case "email_not_found":         return DOWCreateAccount.Get("email_not_found");
        case "account_created":         return DOWAccountCreated.Get();
        case "please_wait":             return DOWPleaseWait.Get(string.Empty);
        case "hello":                   return DOWHello.Get();
        case "account_settings":        return DOWAccountSettings.Get();
        case "edit_profile":            return DOWEditProfile.Get();
        case "offline":                 return DOWOffline.Get();
        case "finding_networks":        return DOWPleaseWait.Get("finding_networks");
        case "get_password_success":    return DOWGetPasswordSuccess.Get();
        case "get_password_error":      return DOWGetPasswordError.Get();
        case "edit_profile_error":      return DOWEditProfileError.Get();
        case "conflict":                return DOWConflict.Get(string.Empty);
        case "conflict_link":           return DOWConflict.Get("link");
      }
      return null;
    }

    /// <summary>
    /// is_open is cleared at once, so Check ignores clicks during the fade-out, while Draw slides
    /// the popup away as the background alpha drops.
    /// </summary>
    public static void Close () {
      is_open = false;
      GetActivePopup().SetInactive();
      background.FadeOut(() => {
        is_open = false;
      });
    }

    /// <summary>
    /// All popup sizes are derived from the screen height. On a 1000 px tall screen the width is
    /// about 769.9, pad_x about 38.5 and the button height about 90.1.
    /// </summary>
    public static float GetPopupWidth () {
      return Screen.height*0.95f*0.8103864734f;
    }

    public static float GetButtonHeight () {
      return (GetPopupWidth()-(GetPadX()*2))*0.13f;
    }

    public static float GetPadX () {
      return DOWPopup.GetPopupWidth()*0.05f;
    }

    /// <summary>
    /// These helpers centre a popup on screen: tall uses 95% of the screen height, midsized and
    /// mini are 0.875 and 0.65 of the width tall, and fat is wider than it is tall.
    /// </summary>
    public static Rect GetTallRect () {
      float height = Screen.height*0.95f;
      float width = DOWPopup.GetPopupWidth();
      return new Rect((Screen.width-width)*0.5f, (Screen.height-height)*0.5f, width, height);
    }

    public static Rect GetMidsizedRect () {
      float width = DOWPopup.GetPopupWidth();
      float height = width*0.875f;

      return new Rect((Screen.width-width)*0.5f, (Screen.height-height)*0.5f, width, height);
    }

    public static Rect GetMiniRect () {
      float width = DOWPopup.GetPopupWidth();
      float height = width*0.65f;

      return new Rect((Screen.width-width)*0.5f, (Screen.height-height)*0.5f, width, height);
    }

    public static Rect GetFatRect () {
      float height = Screen.height*0.95f;
      float width = height*1.153846153846f;

      return new Rect((Screen.width-width)*0.5f, (Screen.height-height)*0.5f, width, height);
    }

    /// <summary>
    /// Computes the layout grid. use_* is the rect minus side and top/bottom padding. content_y and
    /// content_h start as the whole use area and shrink as the title and buttons take space. For a
    /// standard-width popup on a 1000 px screen: pad_y 47.5, pad_items 23.75, use_w 692.9, field_h
    /// 83.1, close_h 55.4.
    /// </summary>
    public void Initialize (Rect rect) {
      this.x = rect.x;
      this.y = rect.y;
      this.w = rect.width;
      this.h = rect.height;

      this.pad_x = GetPadX();
      this.pad_y = (this.w/0.8103864734f)*(0.05f);
      this.pad_items = this.pad_y*0.5f;

      this.use_x = this.x + this.pad_x;
      this.use_y = this.y + this.pad_y;
      this.use_w = this.w - (this.pad_x*2);
      this.use_h = this.h - (this.pad_y*2);

      this.button_h = GetButtonHeight();
      this.field_h = this.use_w*0.12f;
      this.checkbox_h = this.use_w*0.1f;

      this.content_y = this.use_y;
      this.content_h = this.use_h;

      // text is kept if it already exists, but the other dictionaries are always replaced, so
      // anything put into them before Initialize is lost.
      if (this.text == null) {
        this.text = new Dictionary<string, DOWText>();  
      }
      this.fields = new Dictionary<string, DOWInputField>();
      this.buttons = new Dictionary<string, DOWButton>();
      this.textures = new Dictionary<string, DOWTexture>();
      this.render_textures = new Dictionary<string, DOWRenderTexture>();
      this.checkboxes = new Dictionary<string, DOWCheckbox>();

      this.drawables = new List<DOWDrawable>();
      this.clickables = new List<DOWClickable>();

      this.pad_close = this.w*0.02f;
      this.close_h = this.use_w*0.08f;
      // pad_close and close_h must be set before this line because DOWCloseButton reads them.
      this.close_button = new DOWCloseButton(this);

      this.errors = new List<DOWDrawable>();
      this.is_error = false;
    }

    public virtual void SetActive () {}
    /// <summary>
    /// Clears every input field's value. This runs whenever another popup takes over, and also when
    /// this popup is activated again while already active.
    /// </summary>
    public virtual void SetInactive () {
      foreach (KeyValuePair<string,DOWInputField> pair in this.fields) {
        pair.Value.value.val = string.Empty;
      }
    }

    public override bool Check () {
      if (!is_open) {
        return false;
      }
      
      // Clickables are checked in AssignDrawables order, and the loop stops at the first completed
      // click, so later items are not polled that frame. Hidden items are skipped.
      foreach (DOWClickable clickable in this.clickables) {
        if (clickable.hidden) continue;
        if (clickable.Check()) {
          DOWPopupEvent e = this.OnClick(clickable, clickable.trigger_name);
          this.HandleClickEvent(clickable, e);
          break;
        }
      }

      // When the on-screen keyboard finishes, its text goes into the field that opened it, and
      // both static references are cleared.
      if (DOWPopup.keyboard != null && DOWPopup.keyboard.done) {
        DOWPopup.selected_field.value.val = DOWPopup.keyboard.text;
        DOWPopup.selected_field = null;
        DOWPopup.keyboard = null;
      }

      // Always returns false; clicks are dealt with here through OnClick and HandleClickEvent.
      return false;
    }

    /// <summary>
    /// data holds a level name for LOAD and a popup key for POPUP. REQUEST has no case here, and a
    /// null event from OnClick does nothing.
    /// </summary>
    public virtual void HandleClickEvent (DOWClickable clickable, DOWPopupEvent e) {
      if (e == null) return;

      switch (e.type) {
        case DOWPopupEvent.TYPE.LOAD:
          A3.ScreenDisplay(e.data.ToLower(), e.trigger);
          Close();
          UnityEngine.Application.LoadLevel(e.data);
          break;

        case DOWPopupEvent.TYPE.POPUP:
          SetActivePopup(e.data, string.Empty);
          break;

        // FOCUS expects the clicked item to be a DOWInputField.
        case DOWPopupEvent.TYPE.FOCUS:
          OnInputFieldSelect(clickable as DOWInputField);
          break;

        // CLOSE goes back to the previous popup when one is recorded; otherwise it closes the
        // popup layer.
        case DOWPopupEvent.TYPE.CLOSE:
          if (previous != string.Empty && previous != null) {
            SetActivePopup(previous, "dow_popup_"+active+"_close_button");
          } else {
            Close();
          }
          break;
      }
    }

    /// <summary>
    /// The field's key picks the keyboard: "password" opens a secure ASCII keyboard, "email" an
    /// email keyboard, and any other key the default one. Check collects the typed text once the
    /// keyboard reports done.
    /// </summary>
    public static void OnInputFieldSelect (DOWInputField field) {
      TouchScreenKeyboardType type = TouchScreenKeyboardType.Default;
      bool secure = false;
      switch (field.key) {
        default:
        case "username":
          type = TouchScreenKeyboardType.Default;
          break;

        case "password":
          type = TouchScreenKeyboardType.ASCIICapable;
          secure = true;
          break;

        case "email":
          type = TouchScreenKeyboardType.EmailAddress;
          break;
      }

      selected_field = field;
      keyboard = TouchScreenKeyboard.Open(string.Empty, type, false, false, secure);
    }

    /// <summary>
    /// Places the buttons in one row along the bottom of the use area with pad_x gaps, and takes
    /// their height plus pad_items off content_h, so call it before laying out content. Example:
    /// use_w 692.9 with two keys gives widths of (692.9 − 38.5) / 2 ≈ 327.2. Each label key is also
    /// the button's dictionary key and trigger name.
    /// </summary>
    public void AddButtons (params string[] label_keys) {
      float gap = this.pad_x;
      float width = label_keys.Length == 1 ? this.use_w : (this.use_w - (gap*(label_keys.Length-1)))/label_keys.Length;
      float button_x = this.use_x;
      float button_y = this.use_y + this.use_h - this.button_h;
      this.content_h -= this.button_h+this.pad_items;
      foreach (string label_key in label_keys) {
        this.buttons.Add(label_key, new DOWButton(new Rect(button_x, button_y, width, this.button_h), DOWResources.messages[label_key], label_key));
        button_x += gap + width;
      }
    }

    public void ResetDrawables() {
      drawables.Clear();
      clickables.Clear();
      this.AssignDrawables();
    }

    /// <summary>
    /// The order sets both draw order (later items on top) and click priority in Check: close
    /// button, texts, fields, buttons, textures, render textures, checkboxes. Each clickable item's
    /// key is set to its dictionary key.
    /// </summary>
    public virtual void AssignDrawables () {
      // Only texts stored under exactly "error_title" and "error_content" are collected for
      // HideErrors.
      if (this.text.ContainsKey("error_title") && this.text.ContainsKey("error_content")) {
        this.errors.Add(this.text["error_title"]);
        this.errors.Add(this.text["error_content"]);
      }

      if (this.close_button != null) {
        this.drawables.Add(this.close_button);
        this.clickables.Add(this.close_button);
      }

      foreach (KeyValuePair<string,DOWText> pair in this.text) {
        this.drawables.Add(pair.Value);
        // A text group is drawn as one item, but only its clickable pieces are polled, each under
        // the group's key.
        if (pair.Value is DOWTextGroup) {
          foreach (DOWText sub_text in (pair.Value as DOWTextGroup).group) {
            if (sub_text.is_clickable) {
              sub_text.key = pair.Key;
              this.clickables.Add(sub_text);
            }
          }
        } else {
          if (pair.Value.is_clickable) {
            pair.Value.key = pair.Key;
            this.clickables.Add(pair.Value);
          }
        }
      }

      foreach (KeyValuePair<string,DOWInputField> pair in this.fields) {
        this.drawables.Add(pair.Value);
        foreach (KeyValuePair<string,DOWText> inner_pair in pair.Value.text) {
          if (inner_pair.Value.is_clickable) {
            inner_pair.Value.key = inner_pair.Key;
            this.clickables.Add(inner_pair.Value);
          }
        }
        if (pair.Value.is_clickable) {
          pair.Value.key = pair.Key;
          this.clickables.Add(pair.Value);
        }
      }

      foreach (KeyValuePair<string,DOWButton> pair in this.buttons) {
        this.drawables.Add(pair.Value);
        if (pair.Value.is_clickable) {
          pair.Value.key = pair.Key;
          this.clickables.Add(pair.Value);
        }
      }

      foreach (KeyValuePair<string,DOWTexture> pair in this.textures) {
        this.drawables.Add(pair.Value);
      }
      foreach (KeyValuePair<string,DOWRenderTexture> pair in this.render_textures) {
        this.drawables.Add(pair.Value);
      }

      foreach (KeyValuePair<string,DOWCheckbox> pair in this.checkboxes) {
        this.drawables.Add(pair.Value);
        if (pair.Value.is_clickable) {
          pair.Value.key = pair.Key;
          this.clickables.Add(pair.Value);
        }
      }
    }

    /// <summary>
    /// The slide offset follows the background alpha. On a 1920 px wide screen, alpha 0.25 shifts
    /// everything 1440 px left and alpha 1 puts it in place, so the popup slides in from the left
    /// while fading in and slides back out while fading out. At alpha 0 only the background is
    /// drawn.
    /// </summary>
    public override void Draw () {
      DOWPopup.background.Draw();
      if (DOWPopup.background.color.a > 0.0f) {
        float offset = Screen.width*(1.0f - DOWPopup.background.color.a);
        base.DrawOffset(offset);
        foreach (DOWDrawable drawable in this.drawables) {
          if (drawable.hidden) continue;
          drawable.DrawOffset(offset);
        }
      }
     }

    /// <summary>
    /// Returns one error_empty message for each empty field.
    /// </summary>
    public virtual string[] Errors () {
      List<string> errors = new List<string>();
      foreach (KeyValuePair<string,DOWInputField> pair in this.fields) {
        if (pair.Value.value.val.Equals(string.Empty)) {
          errors.Add(pair.Value.error_empty);
        }
      }
      return errors.ToArray();
    }

    /// <summary>
    /// Activates this popup again, which first runs SetInactive on the active one, so if this popup
    /// is already active its fields are emptied. Title, content and logo are hidden and the chosen
    /// error texts shown. With no type, the default error_title and error_content texts must exist.
    /// </summary>
    public virtual void ErrorEvent (string type = "") {
      SetActivePopup(this.key, "dow_popup_error_event");
      this.HideErrors();
      this.is_error = true;
      if (this.text.ContainsKey("title")) {
        this.text["title"].hidden = true;
      }
      if (this.text.ContainsKey("content")) {
        this.text["content"].hidden = true;
      }
      if (this.textures.ContainsKey("logo")) {
        this.textures["logo"].hidden = true;
      }

      if (type == string.Empty) {
        this.text["error_title"].hidden = false;
        this.text["error_content"].hidden = false;
      } else {
        string error_title = "error_"+type+"_title";
        string error_content = "error_"+type+"_content";
        if (this.text.ContainsKey(error_title)) {
          this.text[error_title].hidden = false;
        }
        if (this.text.ContainsKey(error_content)) {
          this.text[error_content].hidden = false;
        }
      }
    }

    /// <summary>
    /// Hides the collected error texts and shows title, content and logo again where they exist.
    /// </summary>
    public virtual void HideErrors () {
      foreach (DOWDrawable error in this.errors) {
        error.hidden = true;
      }
      if (this.text.ContainsKey("title")) {
        this.text["title"].hidden = false;
      }
      if (this.text.ContainsKey("content")) {
        this.text["content"].hidden = false;
      }
      if (this.textures.ContainsKey("logo")) {
        this.textures["logo"].hidden = false;
      }
    }

    /// <summary>
    /// The error title reuses the title's rect, and the error content covers the content text or,
    /// if there is none, the logo; with neither, only the title is added. Both start hidden, and
    /// the keys must be new or Add throws. AssignDrawables must run afterwards for them to be
    /// drawn.
    /// </summary>
    public virtual void AddError (string title_message_key, string content_message_key, string title_key = "error_title", string content_key = "error_content") {
      if (this.text.ContainsKey("title")) {
        this.text.Add(title_key, new DOWText(this.text["title"].unscaled, DOWResources.messages[title_message_key], "title"));
        this.text[title_key].hidden = true;
      }

      Rect content_rect;
      if (this.text.ContainsKey("content")) {
        content_rect = this.text["content"].unscaled;
      } else if (this.textures.ContainsKey("logo")) {
        content_rect = this.textures["logo"].rect;
      } else {
        return;
      }
      
      this.text.Add(content_key, new DOWText(content_rect, DOWResources.messages[content_message_key], "error"));
      this.text[content_key].hidden = true;
    }

    /// <summary>
    /// Example: "email" adds texts keyed "error_email_title" and "error_email_content", using the
    /// messages of the same names, which ErrorEvent("email") then shows.
    /// </summary>
    public void AddErrorType(string type) {
      string error_title = "error_"+type+"_title";
      string error_content = "error_"+type+"_content";
      this.AddError(error_title, error_content, error_title, error_content);
    }

  }

  public class DOWMiniContentPopup : DOWPopup {
    public DOWMiniContentPopup () {}
    /// <summary>
    /// The buttons are added before the content, so content_h already excludes the button row and
    /// the content fills what is left under the title.
    /// </summary>
    public DOWMiniContentPopup (Rect rect, string popup_key) : base(rect, popup_key+"_title") {
      this.AddButtons("button_done");
      this.text.Add("content", new DOWText(new Rect(this.use_x, this.content_y, this.use_w, this.content_h), DOWResources.messages[popup_key+"_content"], "description"));
      this.AssignDrawables();
    }

    public static DOWMiniContentPopup Get (string popup_key) {
      return new DOWMiniContentPopup(GetMiniRect(), popup_key);
    }

    /// <summary>
    /// Every click, the done button included, returns CLOSE.
    /// </summary>
    public override DOWPopupEvent OnClick (DOWClickable clickable, string trigger) {
      return new DOWPopupEvent(DOWPopupEvent.TYPE.CLOSE, trigger);
    }
  }

  /// <summary>
  /// type holds one of the TYPE constants, and what data means depends on the type.
  /// </summary>
  public class DOWPopupEvent  {
    public static class TYPE {
      public const int CLOSE = 0;
      public const int LOAD = 1;
      public const int POPUP = 2;
      public const int FOCUS = 3;
      public const int REQUEST = 4;
    }

    public int type;
    public string data;
    public string trigger;

    public DOWPopupEvent (int type, string trigger, string data = "") {
      this.type = type;
      this.trigger = trigger;
      this.data = data;
    }
  }

  public class DOWTrigger : DOWDrawable {
    public DOWButton button;
    public DOWText button_text;
    public DOWText button_text_down_state;
    public bool offline;
    public Rect rect;

    /// <summary>
    /// Recolours the button by switching its pieces' material keys to "rush" and "rush_down", whose
    /// colours SetColors rewrites each frame.
    /// </summary>
    public DOWTrigger (Rect rect) {
      this.button = new DOWButton(rect, string.Empty, string.Empty);
      foreach (DOW.DOWMaterialTexture corner in this.button.corners) {
        corner.material_key = "rush";
      }
      foreach (DOW.DOWMaterialTexture filler in this.button.filler) {
        filler.material_key = "rush";
      }
      foreach (DOW.DOWMaterialTexture corner in this.button.down_state.corners) {
        corner.material_key = "rush_down";
      }
      foreach (DOW.DOWMaterialTexture filler in this.button.down_state.filler) {
        filler.material_key = "rush_down";
      }

      this.rect = rect;
      this.SetPositioning();
    }

    /// <summary>
    /// The label comes from Account.offline, and the cached offline flag lets Draw redo this layout
    /// when the state changes. The rest centres a row of text, two parts sized from the rect
    /// height, and padding inside rect. With height 100 those parts are 77.4 and 224 wide with 10
    /// px padding. It also builds normal and pressed texts, the pressed one at 85% scale.
    /// </summary>
    public void SetPositioning () {
      this.offline = Account.offline;
      this.button.text.val = DOWResources.messages[!Account.offline ? "button_account_settings" : "button_login_playreal"];
      this.button.text_down_state.val = this.button.text.val;
      float female_right_padding = rect.height*0.1f;
      float c_height = rect.height-(female_right_padding*6.0f);
      float c_width = c_height*1.935727821f;
      float r_height = rect.height*0.35f;
      float r_width = r_height*6.4f;

      float text_width = DOWText.GetSize("rush", this.button.text.val, false);
      float whole_width = (c_width+r_width)+text_width+(female_right_padding*2);
      Rect start_at = new Rect(rect.x+((rect.width-whole_width)*0.5f), this.button.text.unscaled.y, text_width, this.button.text.unscaled.height);
      this.button_text = new DOWText(start_at, this.button.text.val, "rush");

      float male_multi = 0.85f;
      float m_width = text_width*male_multi;
      float m_height = this.button_text.unscaled.height*male_multi;
      float m_padding = female_right_padding*male_multi;
      float m_whole_width = whole_width*male_multi;
      Rect start_at_m = new Rect(rect.x + ((rect.width-m_whole_width)*0.5f), rect.y+((rect.height-(this.button.text.unscaled.height*male_multi))*0.5f), m_width, m_height);
      this.button_text_down_state = new DOWText(start_at_m, this.button.text.val, "rush_down");
    }

    /// <summary>
    /// Writes into the shared materials, so every texture that uses "rush" or "rush_down" changes
    /// colour.
    /// </summary>
    private void SetColors () {
      DOWResources.materials["rush"].color = Const.GTbutton.color;
      DOWResources.materials["rush_down"].color = Const.GTtint.color;
    }

    public override void Draw () {
      if (this.offline != Account.offline) {
        this.SetPositioning();
      }
      this.SetColors();

      this.button.Draw();
    }

    /// <summary>
    /// p is treated as progress, with offset = Screen.width × (1 − p); for example, p 0.5 on a 1920
    /// px wide screen gives 960.
    /// </summary>
    public override void DrawOffset (float p) {
      if (this.offline != Account.offline) {
        this.SetPositioning();
      }
      this.SetColors();

      float offset = Screen.width*(1.0f-p);
      this.button.DrawOffset(offset);
    }

    /// <summary>
    /// The trigger name is refreshed from the account state before polling, so a click reports the
    /// current action.
    /// </summary>
    public bool Check () {
      this.button.trigger_name = !Account.offline ? "home_my_profile_button" : "home_login_button";
      return this.button.Check();
    }
  }

  public class DOWBackground : DOWDrawable {
    public Color color;
    public DOWTexture texture;

    /// <summary>
    /// Starts as opaque dark grey over the whole screen. DOWPopup.Draw reads its alpha to position
    /// the popup.
    /// </summary>
    public DOWBackground () {
      this.color = new Color32(32, 32, 32, 255);
      this.texture = new DOWTexture(new Rect(0, 0, Screen.width, Screen.height), "pixel");
    }

    /// <summary>
    /// The tint goes through GUI.color, which is reset to white afterwards.
    /// </summary>
    public override void Draw () {
      GUI.color = this.color;
      this.texture.Draw();
      GUI.color = Color.white;
    }

    public override void DrawOffset (float offset) {
      float og_x = this.texture.rect.x;
      this.texture.rect.x -= offset;
      this.Draw();
      this.texture.rect.x = og_x;
    }

    /// <summary>
    /// Only alpha changes. Any tween already running on this object is killed first, so a fade-in
    /// and a fade-out never run together. HOTween animates the color field by name over one second
    /// with an ease-out curve and then calls the callback.
    /// </summary>
    public void Fade (float target_alpha, Action success_callback = null) {
      Color target_color = this.color;
      target_color.a = target_alpha;

      if (HOTween.IsTweening(this)) {
        HOTween.Kill(this);
      }
      HOTween.To(this, 1.0f, new TweenParms().Prop("color", target_color).Ease(EaseType.EaseOutExpo).OnComplete(() => {
        if (success_callback != null) {
          success_callback();
        }
      }));
    }

    public void FadeIn (Action success_callback = null) {
      this.Fade(1.0f, success_callback);
    }

    public void FadeOut (Action success_callback = null) {
      this.Fade(0.0f, success_callback);
    }
  }
}
