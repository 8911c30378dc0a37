/*
 * Builds and draws a framed card for one boost: a tinted border, a corner ribbon, the boost's icon
 * with its quantity, the title, the description and two stacked buy buttons. The constructor lays
 * everything out once from the given rect, and Draw renders it on each GUI pass. The icon's count
 * text is set only at construction and in ChangeLeft, so ChangeLeft must be called after the
 * boost's quantity changes.
 */
using UnityEngine;

public class BoostBox
{
	/// <summary>
	/// These textures must be set before any box is constructed; ContinueArea also draws with ul,
	/// um and ml.
	/// </summary>
	public static Texture2D ul, um, ml, ro;
	public ImageAlpha8[] parts;
	public PoeText title;
	public RobText description;
	public BuyBoostButton buy1, buy10;
	public Rect area;
	public Vector2 midp;
	public BoostButton icon;
	Boost boost;
	public BoostBox(Rect rect, Boost b)
	{
		this.boost = b;
		// Rounding to whole pixels makes the border pieces computed below meet on pixel
		// boundaries.
		rect = new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
		this.midp = rect.center;
		this.area = rect;
		var mat = new Material(Const.guitex);
		mat.color = Const.colr[b.colidx];
		// The box titled "Bonus Buddy" gets 8 parts, so it has no corner ribbon.
		int siz = b.title.Equals("Bonus Buddy") ? 8 : 9;
		float bs = Const.bordersize;
		parts = new ImageAlpha8[siz];
		parts[0] = new ImageAlpha8(new Rect(rect.x, rect.y, bs, bs), ul, mat);
		parts[1] = new ImageAlpha8(new Rect(rect.x + bs, rect.y, rect.width - bs * 2f, bs), um, mat);
		parts[2] = new ImageAlpha8(new Rect(rect.x, rect.y + bs, bs, rect.height - bs * 2f), ml, mat);
		// Pieces 3 to 7 reuse the top-left corner and edge textures, anchored at the far edge with
		// a negative width or height.
		parts[3] = new ImageAlpha8(new Rect(rect.x, rect.y + rect.height, bs, -bs), ul, mat);
		parts[4] = new ImageAlpha8(new Rect(rect.x + bs, rect.y + rect.height, rect.width - bs * 2f, -bs), um, mat);
		parts[5] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + rect.height, -bs, -bs), ul, mat);
		parts[6] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + bs, -bs, rect.height - bs * 2f), ml, mat);
		parts[7] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y, -bs, bs), ul, mat);
		if (siz == 9)
			parts[8] = new ImageAlpha8(new Rect(rect.x, rect.y, rect.width * 0.25f, rect.width * 0.25f * 0.6825397f), ro, mat);
		float x = rect.width * 0.035f;
		float w = rect.width * 0.93f;
		float buyh = rect.height * 0.125f;
		// Example for a 200x400 rect: x is 7 and buyh is 50, so "Buy 1" starts 286 below the top
		// and "Buy 10" starts at 343. That leaves a 7 px gap between the buttons and below them.
		buy1 = new BuyBoostButton(new Rect(rect.x + x, rect.y + rect.height - (buyh + x) * 2, w, buyh), "Buy 1", 3, b.colidx);
		buy10 = new BuyBoostButton(new Rect(rect.x + x, rect.y + rect.height - buyh - x, w, buyh), "Buy 10", 20, b.colidx);
		float iconh = rect.height * 0.35f;
		w = iconh * 0.94140625f;
		icon = new BoostButton(new Rect(rect.x + (rect.width - w) * 0.5f, rect.y + rect.height * 0.065f, w, iconh), b);
		title = new PoeText(new Rect(rect.x, rect.y + rect.height * 0.41f, rect.width, Fonts.poeheight * 0.4f), b.title, 0.4f, 6);
		description = new RobText(new Rect(rect.x + rect.width * 0.05f, rect.y + rect.height * 0.41f + Fonts.poeheight * 0.4f, rect.width * 0.9f, Fonts.poeheight * Fonts.MULTI.BOODESC * 2f), b.description, Fonts.MULTI.BOODESC, 6);
	}
	public void Draw(bool buy1dow, bool buy10dow)
	{
		foreach (Image i in parts)
			i.Draw(false);
		// Each buy button's Draw may change GUI.matrix, so the matrix saved here is put back after
		// each one. The method ends at identity.
		var mat = GUI.matrix;
        buy1.Draw(buy1dow);
		GUI.matrix = mat;
        buy10.Draw(buy10dow);
		GUI.matrix = mat;
		description.Draw();
		icon.Draw(false, false, true);
		title.Draw();
		GUI.matrix = Matrix4x4.identity;
	}
	public void ChangeLeft()
	{
		icon.count.val = boost.quantity.ToString();
	}
}
