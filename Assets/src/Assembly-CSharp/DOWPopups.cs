/*
 * Popups of the account flow: each constructor stacks its texts, fields and checkboxes down from
 * content_y, adding each item's height plus pad_items, then adds buttons and calls AssignDrawables
 * last. OnClick turns a click into a DOW.DOWPopupEvent: FOCUS for input fields, POPUP with the
 * next popup's key, CLOSE, LOAD of the Home scene, or REQUEST after starting a ZenmeRix call whose
 * outcome comes back through Account or a lambda. Popups hand data forward in static fields:
 * DOWRecoverAccount.user and Account.temp_create_data feed DOWEnterPassword, and DOWConflict's
 * statics must be set before it is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The account popups DOW.DOWPopup.GetPopup names, built from DOWResources.messages; they hand on to Account and ZenmeRix.

public class DOWLogIn : DOW.DOWPopup {
  /// <summary>
  /// HideErrors looks up error_&lt;type&gt;_title and error_&lt;type&gt;_content for every entry,
  /// so each type listed here needs both texts, which the constructor asks AddErrorType for.
  /// </summary>
  static string[] error_types = { "email", "password", "empty", "no_user" };

  public DOWLogIn (Rect rect) : base(rect, "login_title") {
    float y = this.content_y;
    // The content box starts with empty text but takes the height measured for the e-mail error
    // message, so the fields below leave room for that message.
    float h = DOW.DOWText.GetSize("description", DOW.DOWResources.messages["error_email_content"], true);
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, y, this.use_w, h), string.Empty, "description"));
    // y is a running sum: with content_y 100, h 40 and pad_items 10 the username field starts at
    // 150 and the password field at 150 + field_h + 10.
    y += h + this.pad_items;
    this.fields.Add("username", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["login_email_placeholder"]));
    y += this.field_h + this.pad_items;
    this.fields.Add("password", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["login_password_placeholder"], true));
    y += this.field_h + this.pad_items;

    h = DOW.DOWText.GetSize("description", DOW.DOWResources.messages["login_create_account"], true);
    DOW.DOWTextGroup create = new DOW.DOWTextGroup(new Rect(this.use_x, y, this.use_w, h), DOW.DOWResources.messages["login_create_account"], "description", "blue");
    // A text group holds one DOWText per word; giving each the same trigger makes a click on any
    // word open the create-account popup.
    foreach (DOW.DOWText word in create.group) {
      word.trigger_name = "login_create_account";
    }
    this.text.Add("login_create_account", create);
    y += h + this.pad_items;
    this.text.Add("login_forgot_password", DOWAccountSettings.Link(this, y, "login_forgot_password"));

    this.AddButtons("button_login");
    foreach (string type in error_types) {
      this.AddErrorType(type);
    }
    // AssignDrawables comes after every text, field, button and error type has been added, as in
    // the other popups here.
    this.AssignDrawables();
  }

  public static DOWLogIn Get () {
    return new DOWLogIn(GetTallRect());
  }

  //shown anew: without the last error
  public override void SetActive () {
    this.HideErrors();
  }

  public override void HideErrors () {
    base.HideErrors();
    foreach (string type in error_types) {
      this.text["error_"+type+"_title"].hidden = true;
      this.text["error_"+type+"_content"].hidden = true;
    }
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    if (clickable is DOW.DOWInputField) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.FOCUS, trigger);
    }
    switch (trigger) {
      case "login_create_account":
        return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "create_account");

      case "login_forgot_password":
        return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "recover_account");

      case "button_login":
        // A non-empty Errors() result shows the "empty" error and returns no event, so no request
        // is sent and the popup stays.
        if (this.Errors().Length > 0) {
          this.ErrorEvent("empty");
          return null;
        }
        // The result comes back through Account.LoginSuccess or Account.LoginError; the REQUEST
        // event only reports that a call is under way.
        ZenmeRix.instance.LogIn(this.fields["username"].value.val, this.fields["password"].value.val, Account.LoginSuccess, Account.LoginError);
        return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.REQUEST, trigger);
    }
    //the X: back to hello while the game starts, else out of the popups (what came before is of another visit)
    previous = string.Empty;
    if (Home.inst == null) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "hello");
    }
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.CLOSE, trigger);
  }
}

public class DOWCreateAccount : DOW.DOWPopup {
  /// <summary>
  /// An empty mode builds the sign-up form; any other mode m builds a message popup titled m_title
  /// with text m_content and only the no and create buttons.
  /// </summary>
  string mode;

  public DOWCreateAccount (Rect rect, string mode) : base(rect, (mode == string.Empty ? "create_account" : mode)+"_title") {
    this.mode = mode;
    string content = DOW.DOWResources.messages[mode == string.Empty ? "create_account_welcome" : mode+"_content"];
    float y = this.content_y;
    float h = DOW.DOWText.GetSize("description", content, true);
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, y, this.use_w, h), content, "description"));
    y += h + this.pad_items;

    // The message variant returns here without fields or errors, so OnClick must leave before
    // reading this.fields, which the mode check further down does.
    if (mode != string.Empty) {
      this.AddButtons("button_no", "button_create");
      this.AssignDrawables();
      return;
    }

    this.fields.Add("email", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["create_account_email_placeholder"]));
    y += this.field_h + this.pad_items;
    this.fields.Add("username", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["create_account_username_placeholder"]));
    y += this.field_h + this.pad_items;
    this.fields.Add("password", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["create_account_password_placeholder"], true));
    y += this.field_h + this.pad_items;
    this.checkboxes.Add("create_account_receive_news", new DOW.DOWCheckbox(new Rect(this.use_x, y, this.use_w, this.checkbox_h), DOW.DOWResources.messages["create_account_receive_news"]));

    this.AddButtons("button_create");
    this.AddError("error_create_account_title", "error_create_account_content");
    this.AddErrorType("empty");
    this.AssignDrawables();
  }

  public static DOWCreateAccount Get (string mode) {
    return new DOWCreateAccount(GetTallRect(), mode);
  }

  //shown anew: without the last error
  public override void SetActive () {
    this.HideErrors();
  }

  public override void HideErrors () {
    base.HideErrors();
    // The message variant has no "empty" error texts, so they are hidden only when present.
    if (this.text.ContainsKey("error_empty_title")) {
      this.text["error_empty_title"].hidden = true;
      this.text["error_empty_content"].hidden = true;
    }
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    if (clickable is DOW.DOWInputField) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.FOCUS, trigger);
    }
    // Clicking a checkbox raises no event; its is_checked state is read only when the account is
    // created.
    if (clickable is DOW.DOWCheckbox) {
      return null;
    }
    // Every trigger but button_create, such as button_no or the X, closes the popup.
    if (trigger != "button_create") {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.CLOSE, trigger);
    }
    // The message variant's create button opens the sign-up form, key create_account.
    if (this.mode != string.Empty) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "create_account");
    }
    if (this.Errors().Length > 0) {
      this.ErrorEvent("empty");
      return null;
    }
    //a new account while the game starts begins, as offline play does, from this device's progress
    if (Account.stats == null) {
      // Only the side effects are used here, the offline flag and the device data; the LOAD event
      // PlayOffline returns is dropped and a REQUEST goes out instead.
      DOWHello.PlayOffline(trigger);
    }
    //signing in first: no such e-mail (error "email") makes Account register it
    Account.temp_create_data = new CreateAccountData(this.fields["email"].value.val, this.fields["username"].value.val, this.fields["password"].value.val);
    Account.newsletter = this.checkboxes["create_account_receive_news"].is_checked;
    // The attempt uses the e-mail, not the username, and failures go to
    // Account.CreateAccountLoginError rather than LoginError.
    ZenmeRix.instance.LogIn(Account.temp_create_data.email, Account.temp_create_data.password, Account.LoginSuccess, Account.CreateAccountLoginError);
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.REQUEST, trigger);
  }
}

public class DOWWelcomeBack : DOW.DOWMiniContentPopup {
  public DOWWelcomeBack (Rect rect) : base(rect, "welcome_back") {}

  public static DOWWelcomeBack Get () {
    return new DOWWelcomeBack(GetMiniRect());
  }

  /// <summary>
  /// Any click loads the Home scene.
  /// </summary>
  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.LOAD, trigger, "Home");
  }
}

public class DOWRecoverAccount : DOW.DOWPopup {
  /// <summary>
  /// Static so it outlives this popup: DOWEnterPassword in "recover" mode logs in with it after the
  /// lookup.
  /// </summary>
  public static string user;

  public DOWRecoverAccount (Rect rect) : base(rect, "recover_account_title") {
    string content = DOW.DOWResources.messages["recover_account_content"];
    float y = this.content_y;
    float h = DOW.DOWText.GetSize("description", content, true);
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, y, this.use_w, h), content, "description"));
    y += h + this.pad_items;
    // The field is named username but shows the log-in popup's e-mail placeholder.
    this.fields.Add("username", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["login_email_placeholder"]));

    this.AddButtons("button_cancel", "button_ok");
    this.AddError("recover_account_error_title", "recover_account_error_description");
    this.AssignDrawables();
  }

  //shown anew: without the last error
  public override void SetActive () {
    this.HideErrors();
  }

  public static DOWRecoverAccount Get () {
    return new DOWRecoverAccount(GetMidsizedRect());
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    if (clickable is DOW.DOWInputField) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.FOCUS, trigger);
    }
    // Cancel and the X both go back to the log-in popup.
    if (trigger != "button_ok") {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "log_in");
    }
    if (this.Errors().Length > 0) {
      // No type is given here; this popup has the one error added in the constructor.
      this.ErrorEvent();
      return null;
    }
    // user is stored before the lookup starts, so it is set by the time either Account callback or
    // DOWEnterPassword runs.
    user = this.fields["username"].value.val;
    ZenmeRix.instance.LookUpUser(user, Account.ForgotPasswordUserExists, Account.ForgotPasswordNoUser);
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.REQUEST, trigger);
  }
}

public class DOWEnterPassword : DOW.DOWPopup {
  string mode;

  public DOWEnterPassword (Rect rect, string mode) : base(rect, "enter_password_title") {
    this.mode = mode;
    // The content key is built from mode: "recover" reads enter_password_recover_content.
    string content = DOW.DOWResources.messages["enter_password_"+mode+"_content"];
    float y = this.content_y;
    float h = DOW.DOWText.GetSize("description", content, true);
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, y, this.use_w, h), content, "description"));
    y += h + this.pad_items;
    this.fields.Add("password", new DOW.DOWInputField(new Rect(this.use_x, y, this.use_w, this.field_h), DOW.DOWResources.messages["login_password_placeholder"], true));

    this.AddButtons("button_login");
    this.AssignDrawables();
  }

  public static DOWEnterPassword Get (string mode) {
    return new DOWEnterPassword(GetTallRect(), mode);
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    if (clickable is DOW.DOWInputField) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.FOCUS, trigger);
    }
    if (trigger != "button_login") {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.CLOSE, trigger);
    }
    //the account asked for: the one being recovered, or the one whose e-mail was already taken
    string name = this.mode == "recover" ? DOWRecoverAccount.user : (Account.temp_create_data != null ? Account.temp_create_data.email : null);
    // The outcome goes to the same callbacks as the log-in popup's.
    ZenmeRix.instance.LogIn(name, this.fields["password"].value.val, Account.LoginSuccess, Account.LoginError);
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.REQUEST, trigger);
  }
}

public class DOWAccountCreated : DOW.DOWMiniContentPopup {
  public DOWAccountCreated (Rect rect) : base(rect, "account_created") {}

  public static DOWAccountCreated Get () {
    return new DOWAccountCreated(GetMiniRect());
  }

  //the device's progress is now the account's
  public override void SetActive () {
    Account.hashtable = Account.asHashtable();
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.LOAD, trigger, "Home");
  }
}

public class DOWPleaseWait : DOW.DOWPopup {
  public DOWPleaseWait (Rect rect, string mode) : base(rect, "please_wait_title") {
    // Without an X and with OnClick returning null, the player cannot leave this popup by
    // clicking; only code such as SetActive below moves on.
    this.close_button = null;
    // An empty mode reads please_wait_content; mode "m" reads m_content.
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, this.content_y, this.use_w, this.content_h), DOW.DOWResources.messages[(mode == string.Empty ? "please_wait" : mode)+"_content"], "description"));
    this.AssignDrawables();
  }

  public static DOWPleaseWait Get (string mode) {
    return new DOWPleaseWait(GetMiniRect(), mode);
  }

  //finding networks: ZenmeRix answers in process, so the connection is there at once
  public override void SetActive () {
    if (this.key == "finding_networks") {
      Connectivity.status = Connectivity.STATUS.ONLINE;
      SetActivePopup("hello", "finding_networks");
    }
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    return null;
  }
}

public class DOWHello : DOW.DOWPopup {
  public DOWHello (Rect rect) : base(rect, "hello_title") {
    this.close_button = null;
    float y = this.content_y;
    // The three description lines are stacked with no padding between them, each as tall as its
    // measured text.
    foreach (string line in new string[] { "hello_description_l1", "hello_description_l2", "hello_description_l3" }) {
      float h = DOW.DOWText.GetSize("description", DOW.DOWResources.messages[line], true);
      this.text.Add(line, new DOW.DOWText(new Rect(this.use_x, y, this.use_w, h), DOW.DOWResources.messages[line], "description"));
      y += h;
    }

    this.AddButtons("button_login", "button_create");
    // With use_y 0, use_h 500, button_h 60 and pad_items 10, button_no spans 370 to 430, leaving
    // pad_items plus one button height below it.
    Rect no = new Rect(this.use_x, this.use_y + this.use_h - (this.button_h*2) - this.pad_items, this.use_w, this.button_h);
    this.buttons.Add("button_no", new DOW.DOWButton(no, DOW.DOWResources.messages["button_no"], "button_no"));
    this.AssignDrawables();
  }

  public static DOWHello Get () {
    return new DOWHello(GetMidsizedRect());
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    if (trigger == "button_login" || trigger == "button_create") {
      //a log-in loads the account's data (Account.AfterLoginSuccess), Boot waits for it
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, trigger == "button_login" ? "log_in" : "create_account");
    }
    // Any other trigger, button_no here, plays offline.
    return PlayOffline(trigger);
  }

  //no account: the progress of this device only, then home
  public static DOW.DOWPopupEvent PlayOffline (string trigger) {
    // Shared by DOWHello, DOWOffline and DOWCreateAccount: the offline flag is set before the
    // device data is loaded, and the Home scene load is returned to the caller.
    Account.offline = true;
    Account.LoadOfflineData();
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.LOAD, trigger, "Home");
  }
}

public class DOWAccountSettings : DOW.DOWPopup {
  public DOWAccountSettings (Rect rect) : base(rect, "account_settings_title") {
    float y = this.content_y;
    // The one-letter sample measures the height of one line; the login text itself stays empty
    // until SetActive fills it.
    float h = DOW.DOWText.GetSize("account_settings_login", "A", true);
    this.text.Add("login", new DOW.DOWText(new Rect(this.use_x, y, this.use_w, h), string.Empty, "account_settings_login"));
    y += h + this.pad_items;
    foreach (string link in new string[] { "account_settings_edit_profile", "account_settings_get_password" }) {
      this.text.Add(link, Link(this, y, link));
      // Each link advances y by its own unscaled height plus pad_items.
      y += this.text[link].unscaled.height + this.pad_items;
    }
    string support = DOW.DOWResources.messages["account_settings_support"];
    this.text.Add("account_settings_support", new DOW.DOWText(new Rect(this.use_x, y, this.use_w, DOW.DOWText.GetSize("description", support, true)), support, "description"));

    this.AddButtons("button_logout");
    this.AssignDrawables();
  }

  public static DOWAccountSettings Get () {
    return new DOWAccountSettings(GetMidsizedRect());
  }

  //a blue text of the popup's width, clickable where it is written; trigger = its message key
  public static DOW.DOWText Link (DOW.DOWPopup popup, float y, string message_key) {
    string message = DOW.DOWResources.messages[message_key];
    float w = DOW.DOWText.GetSize("blue", message, false);
    // The link is centred: with use_x 20, use_w 400 and a text width of 100 it starts at 20 + 150
    // = 170; its width is measured with false and its height with true.
    Rect rect = new Rect(popup.use_x + (popup.use_w-w)*0.5f, y, w, DOW.DOWText.GetSize("blue", message, true));
    DOW.DOWText link = new DOW.DOWText(rect, message, "blue");
    // The clickable area is the text's own rect, so only the written words react, not the full
    // popup width.
    link.SetClickable(rect);
    link.trigger_name = message_key;
    return link;
  }

  public override void SetActive () {
    // Refreshed each time the popup is shown, so a new log-in shows its name.
    this.text["login"].val = Account.login_name;
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    switch (trigger) {
      case "account_settings_edit_profile":
        return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "edit_profile");

      case "account_settings_get_password":
        // Success goes to Account.ForgotPasswordSuccess; failure shows the get_password_error
        // popup.
        ZenmeRix.instance.ForgotPassword(Account.user_id, Account.ForgotPasswordSuccess, (parameters) => {
          SetActivePopup("get_password_error", "forgot_password_error");
        });
        return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.REQUEST, trigger);

      case "button_logout":
        // Log-out returns no event of its own.
        Account.logout();
        return null;
    }
    //the X: out of the popups (what came before is of another visit)
    previous = string.Empty;
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.CLOSE, trigger);
  }
}

public class DOWEditProfile : DOW.DOWPopup {
  public DOWEditProfile (Rect rect) : base(rect, "edit_profile_title") {
    this.fields.Add("email", new DOW.DOWInputField(new Rect(this.use_x, this.content_y, this.use_w, this.field_h), DOW.DOWResources.messages["edit_profile_email_placeholder"]));
    this.AddButtons("button_cancel", "button_ok");
    this.AssignDrawables();
  }

  public static DOWEditProfile Get () {
    return new DOWEditProfile(GetMidsizedRect());
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    if (clickable is DOW.DOWInputField) {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.FOCUS, trigger);
    }
    // Cancel and the X go back to the account settings popup.
    if (trigger != "button_ok") {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "account_settings");
    }
    ZenmeRix.instance.ChangeEmail(this.fields["email"].value.val, (parameters) => {
      // The stored e-mail is the one in the callback's parameters, not the field's text; a value
      // that is not a string becomes null.
      Account.email = parameters["email"] as string;
      SetActivePopup("account_settings", "edit_profile_success");
    }, (parameters) => {
      SetActivePopup("edit_profile_error", "edit_profile_error");
    });
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.REQUEST, trigger);
  }
}

public class DOWOffline : DOW.DOWPopup {
  public DOWOffline (Rect rect) : base(rect, "offline_title") {
    this.close_button = null;
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, this.content_y, this.use_w, this.content_h), DOW.DOWResources.messages["offline_content"], "description"));
    this.AddButtons("button_retry", "button_offline");
    this.AssignDrawables();
  }

  public static DOWOffline Get () {
    return new DOWOffline(GetMiniRect());
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    // Retry shows finding_networks, whose SetActive marks the connection online and opens hello;
    // the other button plays offline.
    if (trigger == "button_retry") {
      return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.POPUP, trigger, "finding_networks");
    }
    return DOWHello.PlayOffline(trigger);
  }
}

public class DOWGetPasswordSuccess : DOW.DOWMiniContentPopup {
  public DOWGetPasswordSuccess (Rect rect) : base(rect, "get_password_success") {}

  public static DOWGetPasswordSuccess Get () {
    return new DOWGetPasswordSuccess(GetMiniRect());
  }
}

public class DOWGetPasswordError : DOW.DOWMiniContentPopup {
  public DOWGetPasswordError (Rect rect) : base(rect, "get_password_error") {}

  public static DOWGetPasswordError Get () {
    return new DOWGetPasswordError(GetMiniRect());
  }
}

public class DOWEditProfileError : DOW.DOWMiniContentPopup {
  public DOWEditProfileError (Rect rect) : base(rect, "edit_profile_error") {}

  public static DOWEditProfileError Get () {
    return new DOWEditProfileError(GetMiniRect());
  }
}

//Two saves of one player: the account's (left, or a new account's defaults) and this device's (right)
public class DOWConflict : DOW.DOWPopup {
  /// <summary>
  /// Set before this popup is shown: login is applied on either choice, data_left is the account's
  /// save and text_left labels the left button when a mode is given.
  /// </summary>
  public static LoginData login;
  public static Hashtable data_left;
  public static string text_left;

  /// <summary>
  /// Empty mode uses conflict_title and conflict_content; any other mode m uses conflict_m_title
  /// and conflict_m_content.
  /// </summary>
  string mode;
  Rect left_rect;
  Rect right_rect;
  DOW.DOWSaveData left;
  DOW.DOWSaveData right;

  public DOWConflict (Rect rect, string mode) : base(rect, (mode == string.Empty ? "conflict" : "conflict_"+mode)+"_title") {
    this.mode = mode;
    this.close_button = null;
    string content = DOW.DOWResources.messages[(mode == string.Empty ? "conflict" : "conflict_"+mode)+"_content"];
    float h = DOW.DOWText.GetSize("description", content, true);
    this.text.Add("content", new DOW.DOWText(new Rect(this.use_x, this.content_y, this.use_w, h), content, "description"));

    float y = this.content_y + h + this.pad_items;
    // Two equal columns split by pad_x: with use_w 400 and pad_x 20 each is 190 wide and the right
    // one starts 210 past use_x.
    float w = (this.use_w - this.pad_x)*0.5f;
    // Both columns run from below the content text to the bottom of the usable area.
    this.left_rect = new Rect(this.use_x, y, w, this.use_y + this.use_h - y);
    this.right_rect = new Rect(this.use_x + w + this.pad_x, y, w, this.left_rect.height);
    this.AssignDrawables();
  }

  public static DOWConflict Get (string mode) {
    return new DOWConflict(GetFatRect(), mode);
  }

  public override void SetActive () {
    // The saves are built here, not in the constructor, so each showing reads the current statics
    // and Account values.
    this.ResetDrawables();
    // Keys missing from data_left fall back to Account defaults through TryToGetInt; a missing
    // TIMESTAMP becomes an empty string, as does a null Account.lastsynced on the right.
    this.left = new DOW.DOWSaveData(this.left_rect, 1, data_left.TryToGetInt("gems"), data_left.TryToGetInt("buddies"), data_left.TryToGetInt("chills"), data_left.TryToGetInt("skips"), data_left.ContainsKey("TIMESTAMP") ? data_left["TIMESTAMP"] as string : string.Empty);
    this.right = new DOW.DOWSaveData(this.right_rect, 2, Account.gems, Account.buddies, Account.chills, Account.skips, Account.lastsynced ?? string.Empty);
    if (this.mode != string.Empty) {
      // In a mode the left button shows text_left in both its normal and pressed state.
      this.left.button.text.val = this.left.button.text_down_state.val = text_left;
    }
    foreach (DOW.DOWSaveData save in new DOW.DOWSaveData[] { this.left, this.right }) {
      // Each save takes its button's trigger name, so the event it raises carries that trigger.
      save.trigger_name = save.button.trigger_name;
      this.drawables.Add(save);
      this.clickables.Add(save);
    }
  }

  public override DOW.DOWPopupEvent OnClick (DOW.DOWClickable clickable, string trigger) {
    // The login is applied first, whichever save is kept.
    Account.SetLogin(login);
    // Keeping the account's save: it replaces Account's data, the gem counter and boost quantities
    // are refreshed from it, and Boot.Reload rebuilds challenges, shop and colour.
    if (clickable == this.left) {
      Account.LoadFromHashtable(data_left);
      Account.offline = false;
      GemCounter.gemcount = Account.gems;
      Boost.budd.quantity = Account.buddies;
      Boost.skip.quantity = Account.skips;
      Boost.chil.quantity = Account.chills;
      Boot.Reload();
    } else {
      // Keeping this device's save: the account is marked registered and Account.hashtable is
      // rebuilt from the current Account values.
      Account.registered();
      Account.hashtable = Account.asHashtable();
    }
    return new DOW.DOWPopupEvent(DOW.DOWPopupEvent.TYPE.LOAD, trigger, "Home");
  }
}
