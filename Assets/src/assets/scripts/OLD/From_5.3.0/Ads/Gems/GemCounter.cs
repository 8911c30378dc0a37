/*
 * Keeps the gem total in static state and draws the on-screen counter. The counter is a bar with a
 * gem icon on the left, a plus image or a three-piece end cap on the right, and the number
 * right-aligned. Setting gemcount updates the cached string. Setting that string replaces
 * Const.counter with a new, resized instance whenever either the new or the old text is longer
 * than four characters. Fade and Appear tween alpha, and Draw uses a simpler translucent path
 * while alpha is between 0 and 1.
 */
using UnityEngine;
using Holoville.HOTween;

public class GemCounter
{
	static int _gemcount;
	public static int gemcount
	{
		get
		{
			return _gemcount;
		}
		set
		{
			// The string, and with it any resize, is only updated when the value actually changes.
			if (_gemcount != value) {
				gemcountstring = value.ToString();
			}
			_gemcount = value;
		}
	}
	static string _gemcountstring = "0";
	public static string gemcountstring
	{
		get
		{
			return _gemcountstring;
		}
		set
		{
			// Growing past four characters widens the counter to the left by one digit width per
			// extra character and keeps its right edge fixed. For example, "9999" to "10000" moves
			// x left by one width of "8".
			if (_gemcountstring.Length <= value.Length && value.Length > 4) {
				var c = Const.counter;
				float digitwidth = Fonts.rob.CalcSize(new GUIContent("8")).x * Fonts.ratio.x * c.count.multi;
				float widthdif = digitwidth * (value.Length - Mathf.Max(_gemcountstring.Length, 4));
				var area = c.area;
				area.x -= widthdif;
				area.width += widthdif;
				// A new GemCounter replaces the old one, so alpha, visibility and press state
				// start again from their defaults.
				Const.counter = new GemCounter(area);
			}
			else if (_gemcountstring.Length > value.Length && _gemcountstring.Length > 4) {
				float lendif = _gemcountstring.Length - value.Length;
				while (_gemcountstring.Length - lendif < 4)
					lendif--;
				var c = Const.counter;
				float digitwidth = Fonts.rob.CalcSize(new GUIContent("8")).x * Fonts.ratio.x * c.count.multi;
				float widthdif = digitwidth * lendif;
				var area = c.area;
				area.x += widthdif;
				area.width -= widthdif;
				Const.counter = new GemCounter(area);
			}
			_gemcountstring = value;
		}
	}
	public static Texture2D countertex;
	public Rect area;
	TintedImage bar, pp_top, pp_bottom, pp_mid;
	Image plus, gem;
	public RobText count;
	public Vector2 midp;
	public bool sel;
	public bool dow;
	public float alpha = 1;
	public bool visible = true;
	public GemCounter(Rect rect)
	{
		area = rect;
		float bh = rect.height * 0.6122449f;
		float by = rect.y + rect.height * 0.19387755f;
		float bw = bh * 0.9444444f;
		// bx is measured from rect.x. The plus image or end cap fills the last bw of the width.
		float bx = rect.width - bw;
		if (Challenge.filled == null)
			Challenge.filled = Resources.Load("Challenge/Filled", typeof(Texture2D)) as Texture2D;
		plus = new Image(new Rect(rect.x + bx, by, bw, bh), countertex);
		var pph = bh * 0.25f;
		pp_top = new TintedImage(new Rect(rect.x + bx, by, pph, pph), DOW.DOWResources.textures["popup_corner-upper-right"], Const.colr[6], true);
		pp_mid = new TintedImage(new Rect(rect.x + bx, by + pph, pph, bh - pph * 2), Const.pixl, Const.colr[6], true);
		pp_bottom = new TintedImage(new Rect(rect.x + bx, by + bh - pph, pph, pph), DOW.DOWResources.textures["popup_corner-lower-right"], Const.colr[6], true);
		// The gem icon sits at the left edge and the bar starts at the icon's middle, so the icon
		// overlaps the bar.
		gem = new Image(new Rect(rect.x, rect.y, rect.height * 0.9f * 1.1419355f, rect.height * 0.9f), Challenge.filled);
		bar = new TintedImage(
			new Rect(rect.x + gem.rect.width * 0.5f, by, rect.width - bw - gem.rect.width * 0.5f, bh),
			Const.pixl, Const.colr[6], true);
		midp = rect.center;
		var tr = bar.rect;
		tr.x += tr.width * 0.2f;
		tr.width *= 0.75f;
		tr.y -= tr.height * 0.025f;
		count = new RobText(tr, string.Empty, Device.iPad ? 0.6f : 0.75f, 0);
	}
	public void Fade()
	{
		visible = false;
		HOTween.Kill(this);
		alpha = 1;
		// The completion callback pins alpha at exactly 0, so Draw skips drawing entirely.
		HOTween.To(this, 1, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseOutExpo).OnComplete(() =>
		{
			alpha = 0;
		})
		);
	}
	public void Appear()
	{
		visible = true;
		HOTween.Kill(this);
		alpha = 0;
		HOTween.To(this, 1, new TweenParms().Prop("alpha", 1f).Ease(EaseType.EaseOutExpo).OnComplete(() =>
		{
			alpha = 1;
		})
		);
	}
	public void Draw(bool draw_plus = true, bool use_gemcountstring = true)
	{
		if (alpha == 0)
			return;
		// The translucent path always draws the plus image and the cached string, ignores both
		// arguments and skips the press scaling.
		if (alpha < 1) {
			DrawAlpha();
			return;
		}
		// While pressed, the counter is scaled by Const.pinch around its centre. The matrix is
		// reset to identity at the end.
		if (dow)
			GUIUtility.ScaleAroundPivot(Const.pinch, midp);
		bar.Draw();
		gem.Draw();
		if (draw_plus)
			plus.Draw();
		else
		{
			pp_top.Draw();
			pp_mid.Draw();
			pp_bottom.Draw();
		}
		if (use_gemcountstring)
			count.DrawRight(gemcountstring);
		else
			count.DrawRight();
		GUI.matrix = Matrix4x4.identity;
	}
	/// <summary>
	/// The offset path draws the end cap but never the plus image, and it ends at identity.
	/// </summary>
	public void DrawOffset(float offset)
	{
		bar.DrawOffset(offset, false);
		gem.DrawOffset(offset, false);
		pp_top.DrawOffset(offset, false);
		pp_mid.DrawOffset(offset, false);
		pp_bottom.DrawOffset(offset, false);
		count.DrawRightOffset(offset);
		GUI.matrix = Matrix4x4.identity;
	}
	void DrawAlpha()
	{
		// The bar's tint is reused with its alpha replaced. GUI.color then carries the alpha for
		// the other pieces and is reset at the end.
		var c = (Color)bar.tint;
		c.a = alpha;
		GUI.color = c;
		GUI.DrawTexture(bar.rect, bar.tex);
		GUI.color = new Color(1, 1, 1, alpha);
		gem.Draw();
		plus.Draw();
		count.DrawAlphaRight(gemcountstring);
		GUI.color = Const.colr[0];
	}
	public bool Check()
	{
		return Extensions.CheckButton(ref area, ref sel, ref dow);
	}
}
