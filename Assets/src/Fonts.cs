/*
 * Creates the shared text styles from two Resources fonts, with variants for alignment and
 * padding. It also computes the screen-relative scale ratio and several measured sizes that layout
 * code reads. Load must run before any drawing or measuring. Every draw helper scales the GUI
 * matrix around a pivot by ratio times a multiplier and then draws a label. Draw resets the matrix
 * to Const.identity, while DrawB restores the previous matrix so it can nest inside an outer
 * scale. Variants that take colidx tint with Const.colr[colidx] and then reset to Const.colr[0].
 * The O, V and O2 variants draw from a shifted copy of the rect, so the text slides in as percent
 * approaches 1.
 */
using UnityEngine;

public static class Fonts
{
	const float FONT_DEFAULT_HEIGHT = 80f;
	
	public static GUIStyle rob, robl, robll, roblc, robr, robul, robulp, robum, poe, poel, poer;

	public static Vector2 ratio;

	public static float poeheight, robheight, tbonuswidth;
	public static float histheight, histheight2, histheight3;

	public static float space;
	
	public static void Load ()
	{
		rob = new GUIStyle();
		rob.font = Resources.Load("Fonts/Roboto", typeof(Font)) as Font;
		rob.alignment = TextAnchor.MiddleCenter;
		rob.normal.textColor = Const.colr[0];
		rob.wordWrap = true;
		
		robr = new GUIStyle(rob);
		robr.alignment = TextAnchor.MiddleRight;
		
		robl = new GUIStyle(rob);
		robl.alignment = TextAnchor.MiddleLeft;
		
		robul = new GUIStyle(rob);
		robul.alignment = TextAnchor.UpperLeft;
		
		robum = new GUIStyle(rob);
		robum.alignment = TextAnchor.UpperCenter;
		
		robll = new GUIStyle(rob);
		robll.alignment = TextAnchor.LowerLeft;
		robll.padding = new RectOffset(30, 10, 10, 20);
		
		roblc = new GUIStyle(rob);
		roblc.alignment = TextAnchor.LowerCenter;
		roblc.padding = new RectOffset(0, 0, 0, 40);
		
		robulp = new GUIStyle(rob);
		robulp.alignment = TextAnchor.UpperLeft;
		robulp.padding = new RectOffset(30, 10, 5, 10);
		
		poe = new GUIStyle();
		poe.font = Resources.Load("Fonts/Poetse", typeof(Font)) as Font;
		poe.alignment = TextAnchor.MiddleCenter;
		poe.normal.textColor = Const.colr[0];
		poe.wordWrap = true;
		
		poel = new GUIStyle(poe);
		poel.alignment = TextAnchor.MiddleLeft;
		
		poer = new GUIStyle(poe);
		poer.alignment = TextAnchor.MiddleRight;
		
		// At a screen height of 1000, r = 82.5 / 80 = 1.03125. A multiplier of .5 then draws text
		// at 0.515625 scale.
		float r = Screen.height * .0825f / FONT_DEFAULT_HEIGHT;
		ratio = new Vector2(r,r);
		
		poeheight = poe.CalcSize(new GUIContent("A")).y * ratio.y;
		robheight = rob.CalcSize(new GUIContent("A")).y * ratio.y;
		
		// These are the heights of 5, 10 and 15 lines of robulp text, measured as if drawn at
		// multiplier .36.
		histheight = robulp.CalcSize(new GUIContent("A\nA\nA\nA\nA")).y * ratio.y * .36f;
		histheight2 = robulp.CalcSize(new GUIContent("A\nA\nA\nA\nA\nA\nA\nA\nA\nA")).y * ratio.y * .36f;
		histheight3 = robulp.CalcSize(new GUIContent("A\nA\nA\nA\nA\nA\nA\nA\nA\nA\nA\nA\nA\nA\nA")).y * ratio.y * .36f;
		
		// On iPad this overwrites the MULTI statics. Anything read before Load, or on other
		// devices, keeps the field initializers.
		if (Device.iPad)
		{
			MULTI.BOODESC = 0.35f;
			MULTI.SUMMARY = 0.3f;
			MULTI.CHDESC = 0.4f;
			MULTI.CHPOE = 0.275f;
			MULTI.LIST = 0.6f;

			tbonuswidth = poe.CalcSize(new GUIContent("Bonus:")).x * ratio.x * .35f;
		}
		else
			tbonuswidth = poe.CalcSize(new GUIContent("Bonus:")).x * ratio.x * .4f;

		// The width of one space is found by measuring "a a" minus "aa", scaled for a multiplier
		// of .5.
		space = (rob.CalcSize(new GUIContent("a a")).x - rob.CalcSize(new GUIContent("aa")).x) * ratio.x * .5f;
	}
	
	/// <summary>
	/// r is in unscaled coordinates and grows or shrinks about mid. Resetting to Const.identity
	/// discards any outer scale, such as a panel's pinch.
	/// </summary>
	static void Draw (ref Rect r, ref Vector2 mid, ref string message, ref float multiplier, ref int colidx, GUIStyle sty)
	{
		GUI.color = Const.colr[colidx];
		GUIUtility.ScaleAroundPivot(ratio * multiplier, mid);
		GUI.Label(r, message, sty);
		GUI.matrix = Const.identity;
		GUI.color = Const.colr[0];
	}
	
	static void Draw (ref Rect r, ref Vector2 mid, ref string message, ref float multiplier, GUIStyle sty)
	{
		GUIUtility.ScaleAroundPivot(ratio * multiplier, mid);
		GUI.Label(r, message, sty);
		GUI.matrix = Const.identity;
	}
	
	static void DrawB (ref Rect r, ref Vector2 mid, ref string message, ref float multiplier, GUIStyle sty)
	{
		// The caller's matrix is saved and restored, so text stays inside an enclosing scale such
		// as a pressed deal's pinch.
		Matrix4x4 m = GUI.matrix;
		GUIUtility.ScaleAroundPivot(ratio * multiplier, mid);
		GUI.Label(r, message, sty);
		GUI.matrix = m;
	}
	
	static void DrawB (ref Rect r, ref Vector2 mid, ref string message, ref float multiplier, ref int colidx, GUIStyle sty)
	{
		GUI.color = Const.colr[colidx];
		Matrix4x4 m = GUI.matrix;
		GUIUtility.ScaleAroundPivot(ratio * multiplier, mid);
		GUI.Label(r, message, sty);
		GUI.matrix = m;
		GUI.color = Const.colr[0];
	}
	
	public static void Rob (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, ref colidx, rob);
	}

	public static void RobB (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, ref colidx, rob);
	}

	public static void RobRB (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, ref colidx, robr);
	}

	public static void RobRBW (ref Rect r, ref Vector2 mid, string message, float multiplier)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, robr);
	}
	
	public static void RobLL (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, ref colidx, robll);
	}

	public static void RobUL (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, ref colidx, robul);
	}

	public static void RobULP (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, ref colidx, robulp);
	}

	public static void RobUM (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, ref colidx, robum);
	}
	
	public static void RobW (ref Rect r, ref Vector2 mid, string message, float multiplier)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, rob);
	}
	
	/// <summary>
	/// With percent below 1, the copy moves left by (1 - percent) of the screen width. For example,
	/// percent .75 on a 1000-wide screen moves it 250 px; percent 0 moves it a full screen. The
	/// pivot is taken from the moved rect, so scaling follows the text.
	/// </summary>
	public static void RobO (ref Rect r, string message, float multiplier, float percent)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.x -= Screen.width * (1f - percent);
		
		Vector2 m = rr.center;

		Draw(ref rr, ref m, ref message, ref multiplier, rob);
	}
	
	public static void RobO (ref Rect r, string message, float multiplier, float percent, int colidx)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.x -= Screen.width * (1f - percent);

		Vector2 m = rr.center;

		Draw(ref rr, ref m, ref message, ref multiplier, ref colidx, rob);
	}
	
	public static void RobRBO (ref Rect r, string message, float multiplier, float offset, int colidx = 6)
	{
		Rect rr = r;
		
		// Uses a fixed pixel offset instead of a percent and keeps the caller's matrix.
		rr.x -= offset;
		
		Vector2 m = rr.center;

		DrawB(ref rr, ref m, ref message, ref multiplier, ref colidx, robr);
	}
	
	public static void RobV (ref Rect r, string message, float multiplier, float percent, int colidx, float amount)
	{
		Rect rr = r;
		
		// The text moves down by amount times (1 - percent). For example, amount 200 at percent .5
		// moves it 100 px.
		if (percent < 1f)
			rr.y += amount * (1f - percent);
		
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multiplier, ref colidx, rob);
	}
	
	public static void RobVR (ref Rect r, string message, float multiplier, float percent, int colidx, float amount)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.y += amount * (1f - percent);
		
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multiplier, ref colidx, robr);
	}
	
	public static void RobLO (ref Rect r, string message, float multiplier, float percent)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.x -= Screen.width * (1f - percent);
		
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multiplier, robl);
	}
	
	public static void RobLCO (ref Rect r, string message, float multiplier, float percent)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.x -= Screen.width * (1f - percent);
		
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multiplier, roblc);
	}
	
	public static void Poe (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, ref colidx, poe);
	}

	public static void PoeB (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, ref colidx, poe);
	}

	public static void PoeLB (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, ref colidx, poel);
	}
	
	public static void PoeRB (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, ref colidx, poer);
	}
	
	public static void RobLB (ref Rect r, ref Vector2 mid, string message, float multiplier, int colidx = 6)
	{
		DrawB(ref r, ref mid, ref message, ref multiplier, ref colidx, robl);
	}
	
	public static void PoeW (ref Rect r, ref Vector2 mid, string message, float multiplier)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, poe);
	}
	
	public static void PoeLW (ref Rect r, ref Vector2 mid, string message, float multiplier)
	{
		Draw(ref r, ref mid, ref message, ref multiplier, poel);
	}
	
	public static void PoeO (ref Rect r, string message, float multi, float percent)
	{
		Rect rr = r;
		if (percent < 1f)
			rr.x -= Screen.width * (1f - percent);
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multi, poe);
	}
	
	public static void PoeO (ref Rect r, string message, float multi, float percent, int colidx, bool percent_values = true)
	{
		Rect rr = r;
		// With percent_values true there is no percent < 1 check, so a percent above 1 shifts the
		// text right. With it false, percent is a plain pixel offset to the left.
		rr.x -= percent_values ? Screen.width * (1f - percent) : percent;
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multi, ref colidx, poe);
	}
	
	public static void PoeO2 (ref Rect r, string message, float multi, float percent, int colidx)
	{
		Rect rr = r;
		// Moves the text right by percent of the screen width, so it is at rest when percent is 0.
		rr.x += Screen.width * percent;
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multi, ref colidx, poe);
	}

	public static void PoeV (ref Rect r, string message, float multi, float percent, int colidx, float amount)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.y += amount * (1f - percent);
		
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multi, ref colidx, poe);
	}
	
	public static void PoeLO (ref Rect r, string message, float multi, float percent)
	{
		Rect rr = r;
		
		if (percent < 1f)
			rr.x -= Screen.width * (1f - percent);
		
		Vector2 m = rr.center;
		
		Draw(ref rr, ref m, ref message, ref multi, poel);
	}
	
	/// <summary>
	/// Returns a rect that, once scaled by multi times ratio around its own centre, covers r. For
	/// example, with r 100 wide, multi .5 and ratio 1, rr is 200 wide and starts 50 px further
	/// left.
	/// </summary>
	public static Rect Adjust (ref Rect r, float multi)
	{
		Rect rr = r;
		rr.width /= multi * ratio.x;
		rr.height /= multi * ratio.y;
		rr.x -= (rr.width - r.width) * .5f;
		rr.y -= (rr.height - r.height) * .5f;
		return rr;
	}

	public static class MC { public const int GAME_SCORE = 6, LIST_LIGHTENED = 3; }
	/// <summary>
	/// The constants are fixed. The statics below them change in Load on iPad, so reading them
	/// before Load gives the non-iPad values.
	/// </summary>
	public static class MULTI
	{
		public const float POPTIT = 0.7f;
		public const float POPSUB = 0.5f;
		public const float POPBUT = 0.4f;

		public static float BOODESC = 0.425f;
		public static float SUMMARY = 0.35f;
		public static float CHDESC = 0.55f;
		public static float CHPOE = 0.35f;
		public static float LIST = 0.8f;
	}
}
