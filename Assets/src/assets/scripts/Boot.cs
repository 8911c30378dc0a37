/*
 * Load settles the account one of three ways, saved unencrypted data, a quick log-in with a stored
 * user id, or the hello popup, then waits until account stats exist before building anything that
 * reads them. Meanwhile Update and OnGUI run the active popup, so the log-in popups work while
 * Load waits.
 */
using UnityEngine;
using System.Collections;

// First scene: static loads, account, DOW popups until the player logs in or plays offline, singletons, then "Home"
public class Boot : MonoBehaviour
{
	void Start()
	{
		StartCoroutine("Load");
	}

	IEnumerator Load()
	{
		Const.LoadColors();
		Fonts.Load();
		Const.LoadEssentials();
		DOW.DOWResources.Init();
		A3.Init();
		Device.iPad = false;
		Ads.Load();
		// One frame passes before the account is read.
		yield return null;

		Account.Initialize();
		if (!Account.offline)
		{
			if (PlayerPrefs.HasKey("GEMS"))
				Account.LoadUnencryptedData();
			else if (Account.user_id != Account.GetDefaultInt("user_id"))
				Account.quick_log_in(Account.QuickLoginSuccess, Account.LoginError);
			else
				DOW.DOWPopup.SetActivePopup("hello", "app_boot");
		}
		// Held here until Account.stats is set by a log-in, saved data or offline play.
		while (Account.stats == null)
			yield return null;

		Images.Pre.Load();
		Const.Load();
		Boost.Init();
		Stat.Load();
		float cw = Screen.width * 0.2f;
		float ch = cw * 0.35853657f;
		// On a screen 1000 wide the counter is 200 by about 71.7, its right edge 12.5 in from the
		// screen edge.
		Const.counter = new GemCounter(new Rect(Screen.width - cw - Screen.width * 0.0125f, (Mathf.Round(Const.height * 0.13376623f) - ch) * 0.5f, cw, ch));
		GemCounter.gemcount = Account.gems;

		Create<Challenges>();
		Create<Intermediate>();
		Create<Shop>();
		Create<Prize>();
		Create<Finished>();
		Create<Ready>();
		Create<Information>();
		Create<A3>();
	}

	static void Create<T>() where T : MonoBehaviour
	{
		GameObject g = new GameObject(typeof(T).Name);
		g.AddComponent<T>();
		// Kept across scene loads, so the objects made here live on in Home.
		DontDestroyOnLoad(g);
	}

	// The account's save chosen at log-in over this device's: its challenges, colours and theme built anew
	public static void Reload()
	{
		Destroy(Challenges.instance.gameObject);
		Destroy(Shop.instance.gameObject);
		Create<Challenges>();
		Create<Shop>();
		Const.SetColor(Extensions.ToColor(Const.colr[Shop.Colors.options[Account.color]]));
	}

	void Update()
	{
		if (DOW.DOWPopup.is_open)
			DOW.DOWPopup.GetActivePopup().Check();
	}

	void OnGUI()
	{
		if (!Event.current.type.Equals(EventType.Repaint))
			return;
		if (DOW.DOWPopup.is_open)
			DOW.DOWPopup.GetActivePopup().Draw();
	}
}
