/*
 * Builds the concrete shop offers. Each one picks a panel through the Deal constructor and fills
 * the item list with icons and text positioned inside area, above the button. SmallDeal and
 * BigDeal add a priced buy button, and TitledBigDeal adds a title drawn over everything else.
 * Construction reads Deal.Init layout values, Fonts.Load measurements, Boost.Init records and shop
 * textures, so those must be ready first.
 */
using UnityEngine;

public class SmallDeal : Deal
{
	public OfferBuyButton button;

	public SmallDeal (int r, int deal, bool borderless = false) : base(r, deal, borderless)
	{
		this.buttonarea = Deal.buttonrect[r];
		// Deal -2 or any deal at or below -8 shows "$2.99". Other negative deals show "FREE".
		// Otherwise the label is the whole price plus ".99"; for example, prices[deal] = 4 gives
		// "$4.99".
		this.button = new OfferBuyButton(buttonarea, deal == -2 || deal <= -8 ? "$2.99" : (deal < 0 ? "FREE" : "$" + Shop.Items.prices[deal].ToString() + ".99"), false);
	}

	public override void Draw ()
	{
		base.Draw();
		// The button draws while base.Draw's pinch scale is still applied. The identity reset
		// afterwards keeps later GUI calls unscaled.
		button.DrawNoPinch(dow);
		GUI.matrix = Matrix4x4.identity;
	}
}

public class BoostTypeDeal : SmallDeal
{
	public int boosttypeidx;

	public BoostTypeDeal (int dealidx) : base(1, dealidx)
	{
		// The offset from SKIPDEAL picks the boost through AtIndex, so 0 is skip, 1 is buddy and
		// anything else is chill.
		this.boosttypeidx = dealidx - Shop.Items.SKIPDEAL;

		Boost b = Boost.AtIndex(boosttypeidx);
		
		float iw = area.width * .325f;
		float ih = iw * 1.0622407f;

		float ts = Device.iPad ? .65f : .7f;
		float ts2 = Device.iPad ? .3f : .325f;

		items.Add(new Image(new Rect(area.x + area.width * .635f, area.y + (Deal.heightoverbuttonsmall - ih) * .5f, iw, ih), b.icon));
		float w1 = Fonts.poe.CalcSize(new GUIContent("20")).x * Fonts.ratio.x * ts;
		// "Bonus Buddy" becomes "Bonus\nBuddies". Other titles split at the space and gain "s", so
		// "Skip Board" becomes "Skip\nBoards".
		string s = b.title.Equals("Bonus Buddy") ? "Bonus\nBuddies" : b.title.Replace(' ', '\n') + "s";
		float w2 = Fonts.poe.CalcSize(new GUIContent(s)).x * Fonts.ratio.x * ts2;
		
		float ww = area.width * .635f;
		float wt = w1 + w2 + Fonts.poeheight * .05f;
		
		// The count and label are treated as one block of width wt and centred in the left 63.5%
		// of the panel. The label is placed flush to the block's right end.
		float lp = (ww - wt) * .5f;
		
		items.Add(new PoeText(new Rect(area.x + lp, area.y + 0f, w1, Deal.heightoverbuttonsmall), "20", ts, b.colidx));
		items.Add(new PoeText(new Rect(area.x + lp + wt - w2, area.y + 0f, w2, Deal.heightoverbuttonsmall), s, ts2, b.colidx));
	}
}

public class BoostPackDeal : SmallDeal
{
	public BoostPackDeal (int dealidx) : base(1, dealidx)
	{
		// PACKDEAL1 gives 5. Any other index gives 20.
		int q = dealidx == Shop.Items.PACKDEAL1 ? 5 : 20;
		string s = "of each\nboost";
		
		float iw = area.width * .26f;
		float ih = iw * 1.0622407f;

		float y = area.y + (Deal.heightoverbuttonsmall - ih) * .5f;

		float w1 = Fonts.poe.CalcSize(new GUIContent(q.ToString())).x * Fonts.ratio.x * .7f;
		float w2 = Fonts.rob.CalcSize(new GUIContent(s)).x * Fonts.ratio.x * .45f;
		
		float ww = area.width * .585f;
		float wt = w1 + w2 + Fonts.poeheight * .05f;
		
		float lp = (ww - wt) * .5f;
		
		// Items draw in list order, so of the three overlapping icons the leftmost (buddy) is
		// drawn last and sits on top.
		items.Add(new Image(new Rect(area.x + area.width * .725f, y, iw, ih), Boost.chil.icon));
		items.Add(new Image(new Rect(area.x + area.width * .665f, y, iw, ih), Boost.skip.icon));
		items.Add(new Image(new Rect(area.x + area.width * .585f, y, iw, ih), Boost.budd.icon));
		items.Add(new PoeText(new Rect(area.x + lp, area.y + 0f, w1, Deal.heightoverbuttonsmall), q.ToString(), Device.iPad && q == 20 ? .6f : .7f, 6));
		items.Add(new RobText(new Rect(area.x + lp + wt - w2, area.y + 0f, w2, Deal.heightoverbuttonsmall), s, .45f, 6));
	}
}

public class GemDeal : SmallDeal
{
	public static Texture2D[] icons;
	static Vector2[] ratios;
	public static int[] qty = new int[]{20,75,250};
	public static int[] bonuses = new int[]{5,25,100};
	public static int[] costs = new int[]{0,2,7};

	public GemDeal (int dealidx) : base(0, dealidx)
	{
		// The icon and ratio tables are built once, on the first GemDeal. g must be 0 to 2 to
		// index them.
		if (icons == null)
		{
			icons = new Texture2D[]
			{
				Shop.Gems.small.icon.tex, Shop.Gems.medium.icon.tex, Shop.Gems.large.icon.tex
			};

			ratios = new Vector2[]
			{
				new Vector2(205,129), new Vector2(260,154), new Vector2(261,204)
			};
		}
		
		int g = dealidx - Shop.Items.GEMDEAL1;

		Texture2D icon = icons[g];
		Vector2 ratio = ratios[g];

		string q = qty[g].ToString() + " Gems";
		string b = bonuses[g].ToString() + " bonus gems!";
		
		items.Add(new PoeText (new Rect(area.x, area.y + Deal.heightoverbuttonsmall * .05f, area.width, Deal.heightoverbuttonsmall * .3f), q, .5f, 6));
		items.Add(new RobText (new Rect(area.x, area.y + Deal.heightoverbuttonsmall * .35f, area.width, Deal.heightoverbuttonsmall * .2f), b, .5f, 6));
		
		float ih = Deal.heightoverbuttonsmall * .375f;
		// Width keeps the ratio of the table entry. For example, g = 0 with ih = 100 gives iw =
		// 100 × 205 / 129 ≈ 158.9, which is then centred horizontally.
		float iw = ih * ratio.x / ratio.y;
		float ix = area.x + (area.width - iw) * .5f;
		items.Add(new Image(new Rect(ix, area.y + Deal.heightoverbuttonsmall * .6f, iw, ih), icon));
	}
}

public class DoublerDeal : SmallDeal
{
	/// <summary>
	/// Uses panel 0 and fixed deal index 5, so its price comes from prices[5].
	/// </summary>
	public DoublerDeal () : base(0, 5)
	{
		Texture2D icon = Shop.Gems.doubler.icon.tex;
		Vector2 ratio = new Vector2(251,154);

		items.Add(new PoeText (new Rect(area.x, area.y + Deal.heightoverbuttonsmall * .05f, area.width, Deal.heightoverbuttonsmall * .3f), "Double Gems!", .5f, 6));
		items.Add(new RobText (new Rect(area.x, area.y + Deal.heightoverbuttonsmall * .35f, area.width, Deal.heightoverbuttonsmall * .2f), "Earn twice the gems!", .5f, 6));
		
		float ih = Deal.heightoverbuttonsmall * .375f;
		float iw = ih * ratio.x / ratio.y;
		float ix = area.x + (area.width - iw) * .5f;
		items.Add(new Image(new Rect(ix, area.y + Deal.heightoverbuttonsmall * .6f, iw, ih), icon));
	}
}

public class BigDeal : Deal
{
	public OfferBuyButton button;

	public BigDeal (int dealidx) : base(2, dealidx, false)
	{
		this.buttonarea = Deal.buttonrect[2];
		this.button = new OfferBuyButton(buttonarea, "$" + Shop.Items.prices[dealidx].ToString() + ".99", false);
	}

	public override void Draw ()
	{
		base.Draw();
		button.DrawNoPinch(dow);
		GUI.matrix = Matrix4x4.identity;
	}
}

public class TitledBigDeal : BigDeal
{
	public PoeText title;

	public TitledBigDeal (string title, int colidx, int dealidx) : base(dealidx)
	{
		this.title = new PoeText(new Rect(area.x, area.y + Deal.heightoverbuttonbig * .035f, area.width, Deal.heightoverbuttonbig * .125f), title, Device.iPad ? .45f : .5f, colidx);
	}

	public TitledBigDeal (string title, int colidx, int dealidx, float height) : base(dealidx)
	{
		this.title = new PoeText(new Rect(area.x, area.y + Deal.heightoverbuttonbig * .035f, area.width, height), title, .5f, colidx);
	}

	/// <summary>
	/// BigDeal.Draw resets the matrix to identity. The caller's matrix is restored and the pinch
	/// reapplied so the title scales with the panel; the title draws last, over the items and
	/// button.
	/// </summary>
	public override void Draw ()
	{
		Matrix4x4 pm = GUI.matrix;
		base.Draw();
		GUI.matrix = pm;
		
		if (dow)
			GUIUtility.ScaleAroundPivot(Const.pinch, Deal.midp[recidx]);

		title.Draw();
		GUI.matrix = Matrix4x4.identity;
	}
}

public class StarterDeal : TitledBigDeal
{
	public StarterDeal () : base("Starter Pack", 18, 15)
	{
		// Each row is measured and centred as one block. y accumulates down the panel: the "50"
		// row, "+", the "5 of each boost" row, then the overlapping icons.
		float tw = Fonts.poe.CalcSize(new GUIContent("50")).x * Fonts.ratio.x;
		float bh = Fonts.poeheight * .7f;
		float bw = bh * 1.1419355f;
		float w = tw + bw + Fonts.poeheight * .1f;
		
		float x = area.x + (area.width - w) * .5f;
		float y = area.y + Deal.heightoverbuttonbig * .175f;
		
		items.Add(new PoeText (new Rect(x, y, tw, Fonts.poeheight * .9f), "50", .9f, 6));
		items.Add(new Image(new Rect(x + w - bw, y + Fonts.poeheight * .1f, bw, bh), Challenge.filled));

		y += Fonts.poeheight * .9f;

		items.Add(new PoeText (new Rect(area.x, y - Deal.heightoverbuttonbig * .025f, area.width, Deal.heightoverbuttonbig *.125f), "+", .9f, 6));
		
		tw = Fonts.poe.CalcSize(new GUIContent("5")).x * Fonts.ratio.x * .75f;
		float tw2 = Fonts.rob.CalcSize(new GUIContent("of each boost")).x * Fonts.ratio.x * .55f;
		w = tw + tw2 + Fonts.poeheight * .1f;
		
		x = area.x + (area.width - w) * .5f;
		y += Deal.heightoverbuttonbig * .065f;
		
		items.Add(new PoeText (new Rect(x, y, tw, Fonts.poeheight * .9f), "5", .75f, 6));
		items.Add(new RobText (new Rect(x + w - tw2, y, tw2, Fonts.poeheight), "of each boost", .55f, 6));
		
		float iw = area.width * .3f;
		float ih = iw * 1.0622407f;
		
		y += Fonts.poeheight * .85f;
		
		items.Add(new Image(new Rect(area.x + area.width * .55f, y, iw, ih), Boost.chil.icon));
		items.Add(new Image(new Rect(area.x + area.width * .35f, y, iw, ih), Boost.skip.icon));
		items.Add(new Image(new Rect(area.x + area.width * .15f, y, iw, ih), Boost.budd.icon));
	}
}
