// Stand-in of the ZenmeRix sign-in service: accounts and their saved game data in a JSON file on this machine, answering at once; mail is appended to mail.log beside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

// The store: $ZENMERIX_STORE (the file, or a folder holding zenmerix.json), else <persistentDataPath>/zenmerix.json.
// { "next_id": n, "users": { "<id>": { user_id, username, email, password, newsletter, features: {}, rush: { the game's saved values, TIMESTAMP } } } }
// Error types: "empty" (a field is empty), "email" (no such e-mail or username, or the e-mail is taken), "username" (the name is taken),
// "password" (wrong password), "no_user" (no account with that id).
public class ZenmeRix
{
	public static ZenmeRix instance = new ZenmeRix();
	public static string password_token;

	// The user's saved data of every game; the game's own ("rush") becomes the account's.
	public class GameData
	{
		public Hashtable rush;

		public GameData(Hashtable games)
		{
			rush = games == null ? null : games["rush"] as Hashtable;
			Account.LoadFromHashtable(rush);
		}
	}

	public void LogIn(string email_or_username, string password, DOW.func success, DOW.func error)
	{
		if (string.IsNullOrEmpty(email_or_username) || string.IsNullOrEmpty(password))
		{
			Answer(error, Error("empty"));
			return;
		}
		Hashtable user = FindByName(Load(), email_or_username);
		if (user == null)
		{
			Answer(error, Error("email"));
			return;
		}
		if (!password.Equals(user["password"] as string))
		{
			Answer(error, Error("password"));
			return;
		}
		password_token = Guid.NewGuid().ToString("N");
		Answer(success, Signed(user));
	}

	public void GetPasswordToken(int user_id, string login_name, string password, DOW.func success, DOW.func error)
	{
		Hashtable user = FindById(Load(), user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		if (password == null || !password.Equals(user["password"] as string))
		{
			Answer(error, Error("password"));
			return;
		}
		password_token = Guid.NewGuid().ToString("N");
		Dictionary<string, object> answer = Signed(user);
		answer.Add("token", password_token);
		Answer(success, answer);
	}

	// The user being logged in (Account.temp_data), else the account's; with_data: the answer carries the saved data ("hashtable").
	public void GetUser(bool with_data, DOW.func success, DOW.func error)
	{
		LoginData login = Account.temp_data != null ? Account.temp_data : new LoginData(Account.user_id, Account.login_name, Account.password);
		Hashtable user = FindById(Load(), login.user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		if (login.password == null || !login.password.Equals(user["password"] as string))
		{
			Answer(error, Error("password"));
			return;
		}
		Dictionary<string, object> answer = Signed(user);
		if (with_data)
		{
			Hashtable games = new Hashtable();
			games.Add("rush", user["rush"]);
			answer.Add("hashtable", games);
		}
		Answer(success, answer);
	}

	public void LookUpUser(string email_or_username, DOW.func success, DOW.func error)
	{
		if (string.IsNullOrEmpty(email_or_username))
		{
			Answer(error, Error("empty"));
			return;
		}
		Hashtable user = FindByName(Load(), email_or_username);
		if (user == null)
		{
			Answer(error, Error("email"));
			return;
		}
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer.Add("user_id", user["user_id"]);
		answer.Add("username", user["username"]);
		answer.Add("email", user["email"]);
		Answer(success, answer);
	}

	public void RegisterUser(CreateAccountData data, DOW.func success, DOW.func error)
	{
		if (string.IsNullOrEmpty(data.email) || string.IsNullOrEmpty(data.login_name) || string.IsNullOrEmpty(data.password))
		{
			Answer(error, Error("empty"));
			return;
		}
		Hashtable store = Load();
		if (FindByName(store, data.email) != null)
		{
			Answer(error, Error("email"));
			return;
		}
		if (FindByName(store, data.login_name) != null)
		{
			Answer(error, Error("username"));
			return;
		}
		int user_id = Convert.ToInt32(store["next_id"]);
		store["next_id"] = user_id + 1;

		// a new account starts with the game's defaults (3 of each boost) and no save (no TIMESTAMP)
		Hashtable rush = new Hashtable();
		foreach (string key in new string[] { "gems", "buddies", "skips", "chills" })
		{
			rush.Add(key, Account.GetDefaultInt(key));
		}
		Hashtable user = new Hashtable();
		user.Add("user_id", user_id);
		user.Add("username", data.login_name);
		user.Add("email", data.email);
		user.Add("password", data.password);
		user.Add("newsletter", Account.newsletter);
		user.Add("features", new Hashtable());
		user.Add("rush", rush);
		(store["users"] as Hashtable).Add(user_id.ToString(), user);
		Save(store);

		Mail(data.email, "Welcome to ZenmeRix", "Hello " + data.login_name + ",\nyour account is ready. Please confirm your e-mail address " + data.email + ".");
		password_token = Guid.NewGuid().ToString("N");
		Answer(success, Signed(user));
	}

	public void ForgotPassword(int user_id, DOW.func success, DOW.func error)
	{
		Hashtable user = FindById(Load(), user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		Mail(user["email"] as string, "Your ZenmeRix password", "Hello " + user["username"] + ",\nyour password is: " + user["password"]);
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer.Add("user_id", user_id);
		Answer(success, answer);
	}

	// The logged-in account's e-mail (Account.user_id).
	public void ChangeEmail(string email, DOW.func success, DOW.func error)
	{
		if (string.IsNullOrEmpty(email))
		{
			Answer(error, Error("empty"));
			return;
		}
		Hashtable store = Load();
		Hashtable user = FindById(store, Account.user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		Hashtable other = FindByName(store, email);
		if (other != null && other != user)
		{
			Answer(error, Error("email"));
			return;
		}
		user["email"] = email;
		Save(store);

		Mail(email, "Your ZenmeRix e-mail", "Hello " + user["username"] + ",\nthis is now the e-mail address of your account.");
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer.Add("email", email);
		Answer(success, answer);
	}

	// Saves the values into the logged-in account's data (Account.user_id) and stamps it with the time.
	public void SetDataMultiple(Hashtable data, DOW.func success, DOW.func error)
	{
		Hashtable store = Load();
		Hashtable user = FindById(store, Account.user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		Hashtable rush = user["rush"] as Hashtable;
		foreach (DictionaryEntry pair in data)
		{
			rush[pair.Key] = pair.Value;
		}
		rush["TIMESTAMP"] = DateTime.Now.ToString();
		Save(store);
		Answer(success, new Dictionary<string, object>());
	}

	public void RemoveData(string[] keys, DOW.func success, DOW.func error)
	{
		Hashtable store = Load();
		Hashtable user = FindById(store, Account.user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		Hashtable rush = user["rush"] as Hashtable;
		foreach (string key in keys)
		{
			rush.Remove(key);
		}
		Save(store);
		Answer(success, new Dictionary<string, object>());
	}

	public void GrantFeature(string name, DOW.func success, DOW.func error)
	{
		Hashtable store = Load();
		Hashtable user = FindById(store, Account.user_id);
		if (user == null)
		{
			Answer(error, Error("no_user"));
			return;
		}
		(user["features"] as Hashtable)["rush-" + name] = 1;
		Save(store);
		Answer(success, new Dictionary<string, object>());
	}

	static Dictionary<string, object> Signed(Hashtable user)
	{
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer.Add("user_id", user["user_id"]);
		answer.Add("username", user["username"]);
		answer.Add("password", user["password"]);
		answer.Add("email", user["email"]);
		return answer;
	}

	static Dictionary<string, object> Error(string type)
	{
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer.Add("type", type);
		return answer;
	}

	// Every answer comes from the store, so the service is reachable (the game's connectivity indicator shows it).
	static void Answer(DOW.func callback, Dictionary<string, object> parameters)
	{
		Connectivity.status = Connectivity.STATUS.ONLINE;
		if (callback != null)
		{
			callback(parameters);
		}
	}

	static Hashtable FindById(Hashtable store, int user_id)
	{
		return (store["users"] as Hashtable)[user_id.ToString()] as Hashtable;
	}

	static Hashtable FindByName(Hashtable store, string email_or_username)
	{
		foreach (Hashtable user in (store["users"] as Hashtable).Values)
		{
			if (email_or_username.Equals(user["email"] as string, StringComparison.OrdinalIgnoreCase) || email_or_username.Equals(user["username"] as string, StringComparison.OrdinalIgnoreCase))
			{
				return user;
			}
		}
		return null;
	}

	static string StorePath()
	{
		string path = Environment.GetEnvironmentVariable("ZENMERIX_STORE");
		if (string.IsNullOrEmpty(path))
		{
			return Path.Combine(Application.persistentDataPath, "zenmerix.json");
		}
		return Directory.Exists(path) ? Path.Combine(path, "zenmerix.json") : path;
	}

	static Hashtable Load()
	{
		string path = StorePath();
		if (!File.Exists(path))
		{
			Hashtable store = new Hashtable();
			store.Add("next_id", 1);
			store.Add("users", new Hashtable());
			return store;
		}
		using (JsonDocument json = JsonDocument.Parse(File.ReadAllText(path)))
		{
			return FromJson(json.RootElement) as Hashtable;
		}
	}

	static object FromJson(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					h[p.Name] = FromJson(p.Value);
				}
				return h;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i;
				return e.TryGetInt32(out i) ? (object)i : e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	static void Save(Hashtable store)
	{
		string path = Path.GetFullPath(StorePath());
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
	}

	static void Mail(string to, string subject, string body)
	{
		string path = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(StorePath())), "mail.log");
		File.AppendAllText(path, "To: " + to + "\nSubject: " + subject + "\n\n" + body + "\n\n");
	}
}
