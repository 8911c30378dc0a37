/*
 * Lays out five shop panels on screen and draws one deal inside a chosen panel. Init computes the
 * shared panel rects, button rects, centres and heights from the screen size; it must run before
 * any Deal is built, because the constructor indexes rect. Each instance keeps an optional
 * eight-piece border and a list of UI items, drawn in list order. Check reports presses through
 * the sel and dow flags, and a pressed deal is drawn scaled around its panel centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class Deal
{
	public static Rect[] rect, buttonrect;
	public static Vector2[] midp;
	public static float buttonheight, heightoverbuttonsmall, heightoverbuttonbig;
	public static Texture2D colortex, checktex;
	
	public ImageAlpha8[] border;
	
	public bool dow, sel;
	public bool borderless;
	public int recidx;
	public int dealidx;
	
	public Rect buttonarea, area;
	
	public List<UI> items;
	
	public Deal (int ridx, int dealidx, bool borderless = false)
	{
		this.recidx = ridx;
		this.dealidx = dealidx;
		this.borderless = borderless;
		
		Rect r = area = rect[ridx];

		if (!borderless)
		{
			float bs = Const.bordersize;

			// There are four corners and four edges. The right and bottom pieces start at the far
			// edge and use negative sizes, so the same ul, um and ml textures serve all four
			// sides.
			border = new ImageAlpha8[]
			{
				new ImageAlpha8(new Rect(r.x, r.y, bs, bs), BoostBox.ul, Const.GTdark),
				new ImageAlpha8(new Rect(r.x + bs, r.y, r.width - bs * 2f, bs), BoostBox.um, Const.GTdark),
				new ImageAlpha8(new Rect(r.x, r.y + bs, bs, r.height - bs * 2f), BoostBox.ml, Const.GTdark),
				new ImageAlpha8(new Rect(r.x, r.y + r.height, bs, -bs), BoostBox.ul, Const.GTdark),
				new ImageAlpha8(new Rect(r.x + bs, r.y + r.height, r.width - bs * 2f, -bs), BoostBox.um, Const.GTdark),
				new ImageAlpha8(new Rect(r.x + r.width, r.y + r.height, -bs, -bs), BoostBox.ul, Const.GTdark),
				new ImageAlpha8(new Rect(r.x + r.width, r.y + bs, -bs, r.height - bs * 2f), BoostBox.ml, Const.GTdark),
				new ImageAlpha8(new Rect(r.x + r.width, r.y, -bs, bs), BoostBox.ul, Const.GTdark)
			};
		}
		
		dow = sel = false;
		items = new List<UI>();
	}
	
	/// <summary>
	/// Worked example with h = 1000 on a non-iPad: wl = 210, wu = 475, wm = 420, wr = 410, m = 38,
	/// hh = 752, hb = 357 and buttonheight = 78. Panels 0 and 1 stack in the left column, 2 fills
	/// the middle, and 3 and 4 split the right column. x centres the three columns plus their two
	/// margins horizontally.
	/// </summary>
	public static void Init ()
	{
		float w = Screen.width;
		float h = Const.height;

		float wl = Mathf.Round(h * .21f);
		
		float wu = Device.iPad ? Mathf.Round(h * .425f) : Mathf.Round(h * .475f);
		float wm = Device.iPad ? Mathf.Round(h * .375f) : Mathf.Round(h * .420f);
		float wr = Mathf.Round(h * .41f);
		
		float m = Mathf.Round(wu * .08f);
		
		float x = (w - (m * 2f + wu + wm + wr)) * .5f;
		float x2 = wu + m;
		
		float hh = Mathf.Round(h - wl - m);
		float hb = Mathf.Round((hh - m) * .5f);
		
		float dr_bvoffset = wr * .8818381f;
		
		rect = new Rect[]
		{
			new Rect(x, wl, wu, hb),
			new Rect(x, wl + hb + m, wu, hb),
			new Rect(x + x2, wl, wm, hh),
			new Rect(x + x2 + wm + m, wl, wr, hh - m - dr_bvoffset),
			new Rect(w - x - wr, wl + hb + m + hb - dr_bvoffset, wr, dr_bvoffset)
		};
		
		buttonheight = Mathf.Round(wu * .165f);
		
		heightoverbuttonsmall = hb - wu * .05f - buttonheight;
		heightoverbuttonbig = hh - wu * .05f - buttonheight;
		
		buttonrect = new Rect[5];
		
		midp = new Vector2[5];
		
		for (int i = 0; i < 5; i++)
		{
			buttonrect[i] = GetButtonRect(i, rect[i]);
			midp[i] = rect[i].center;
		}
	}
	
	/// <summary>
	/// The button is inset 3.5% of the panel width on each side and sits one margin above the panel
	/// bottom. Panel 3 gets a height proportional to its width; every other panel gets the shared
	/// buttonheight.
	/// </summary>
	static Rect GetButtonRect (int idx, Rect r)
	{
		float margin = r.width * .035f;
		r.x += margin;
		r.width *= .93f;
		
		if (idx == 3)
		{
			r.y += r.height - margin;
			r.height = r.width * .14473684f;
			r.y -= r.height;
			
			return r;
		}
		
		r.y += r.height - buttonheight - margin;
		r.height = buttonheight;
		
		return r;
	}
	
	/// <summary>
	/// When pressed, this leaves GUI.matrix scaled. The subclasses in this document reset it after
	/// they draw.
	/// </summary>
	public virtual void Draw ()
	{
		if (dow)
			GUIUtility.ScaleAroundPivot(Const.pinch, midp[recidx]);
		
		if (!borderless)
			foreach (ImageAlpha8 im in border)
				im.Draw();

		foreach (UI ui in items)
			ui.Draw();
	}
	
	public bool Check ()
	{
		// Uses the shared static rect for the panel, not area, and updates sel and dow through the
		// refs.
		return Extensions.CheckButton(ref rect[recidx], ref sel, ref dow);
	}

	protected static void RequireColorTex ()
	{
		// Both textures load together, but only colortex is tested, so they load once unless
		// colortex is null again.
		if (colortex == null)
		{
			colortex = Resources.Load("Shop/Deals/Color", typeof(Texture2D)) as Texture2D;
			checktex = Resources.Load("Shop/Deals/Checkmark", typeof(Texture2D)) as Texture2D;
		}
	}
}
