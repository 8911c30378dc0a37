/*
 * Offers item 30 in a popup and, once Account.noads turns true, finishes what the player asked
 * for. Open rebuilds the layout and fades p in on a single persistent component, Update polls
 * input while open, and Draw, called from GUI code, scales everything by p, so the popup keeps
 * drawing through its fade-out after Close.
 */
using UnityEngine;
using Holoville.HOTween;

// "Go Gold" offer popup: buying Gold (item 30, Account.noads) unlocks what the player asked for
public class GoGold : Overlay
{
	public static class FROM
	{
		public const int GAMEOVER = 0; // full word list of a finished game; 1: challenge refresh
	}

	public static bool open;

	static GoGold instance;
	static int from;
	static string trigger;
	static Popup popup;
	static PoeText title;
	static RobText description;
	static Button no, buy;
	/// <summary>
	/// Pressed-button state passed by ref to Extensions.CheckButtons; Open resets it so a press
	/// from an earlier showing does not carry over.
	/// </summary>
	static int sel = -1;
	static bool dow;

	public static void Open(int _from, string _trigger)
	{
		if (instance == null)
		{
			GameObject go = new GameObject();
			DontDestroyOnLoad(go);
			instance = go.AddComponent<GoGold>();
		}
		from = _from;
		trigger = _trigger;

		float width = Screen.width, height = Const.height;
		float minmargin = height * 0.025f;
		popup = new Popup(new Rect(width * 0.1f, height * 0.3f, width * 0.8f, height * 0.4f));
		title = new PoeText(new Rect(width * 0.1f, height * 0.35f, width * 0.8f, height * 0.125f), "Go Gold!", 0.7f);
		description = new RobText(new Rect(width * 0.1f, height * 0.475f, width * 0.8f, height * 0.075f),
			from == FROM.GAMEOVER ? "See the full word list of every board!" : "Refresh challenges as often as you like!", 0.55f);
		no = new Button(new Rect(width * 0.1f + minmargin, height * 0.575f, width * 0.25f, height * 0.125f - minmargin), "No, Thanks", 0.5f);
		string id = Shop.Items.names[30];
		// Shows the shop's price when it reports one above zero, otherwise the fixed label.
		buy = new Button(new Rect(width * 0.65f - minmargin, height * 0.575f, width * 0.25f, height * 0.125f - minmargin),
			Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$2.99", 0.5f);
		buy.SetToRoboto();
		sel = -1;
		dow = false;

		// Stops a fade-out still running from Close so it does not fight the fade-in.
		HOTween.Kill(instance);
		instance.Tween(1);
		open = true;
	}

	public static void Close()
	{
		open = false;
		HOTween.Kill(instance);
		instance.Tween(0);
	}

	void Update()
	{
		if (!open) return;
		// Checked every frame because a purchase started by Buy may finish later; Buy itself
		// leaves the popup open.
		if (Account.noads)
		{
			Unlock();
			Close();
			return;
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close();
			return;
		}
		switch (Extensions.CheckButtons(ref sel, ref dow, no.area, buy.area))
		{
		case 0: Close(); break;
		case 1: A3.TryPurchase(30, trigger); break;
		}
	}

	// Gold bought: finish what the player was doing
	static void Unlock()
	{
		if (from == FROM.GAMEOVER)
		{
			Finished.full = true;
			Finished.toggle.Switch();
			Finished.SwitchToFullWordList();
		}
		else if (Prize.open)
			Prize.Refresh();
		else
			Intermediate.Refresh();
	}

	public static void Draw()
	{
		if (instance == null || instance.p == 0f)
			return;
		GUI.matrix = Matrix4x4.identity;
		Extensions.DrawOverlay(instance.p);
		GUIUtility.ScaleAroundPivot(new Vector2(instance.p, instance.p), popup.midp);
		popup.Draw();
		// Keeps the p-scaled matrix, because PinchAndDraw resets GUI.matrix to identity and each
		// later element must be drawn scaled again.
		Matrix4x4 before = GUI.matrix;
		title.Draw();
		GUI.matrix = before;
		description.Draw();
		GUI.matrix = before;
		PinchAndDraw(1f, no.midp, no.Draw, open && dow && sel == 0);
		GUI.matrix = before;
		PinchAndDraw(1f, buy.midp, buy.Draw, open && dow && sel == 1);
	}
}
