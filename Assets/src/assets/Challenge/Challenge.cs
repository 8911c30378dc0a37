/*
 * Builds and draws a challenge card in a horizontal row, and the card's row in a vertical summary
 * column, from a saved challenge record. The constructor computes every rectangle once from the
 * static layout fields and shared textures. It fills ui in a fixed order: frame pieces at 0-2, the
 * title at 3, gem images at 4 through 4 + gems, then text from the spell switch or a subclass
 * constructor. The completed setter and Draw address the frame and the gems by these positions.
 * DrawSummary draws the summary row from its own fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class Challenge
{
	/// <summary>
	/// Row layout shared by all cards: card idx is placed at x + idx * (width + gap), y. It is read
	/// only in the constructor, so changing it later moves no card already built.
	/// </summary>
	public static float x;

	public static float y;

	public static float gap;

	public static float width;

	public static float height;

	/// <summary>
	/// The constructor and the completed setter read these shared textures and materials directly,
	/// so they must be assigned before the first card is built.
	/// </summary>
	public static Texture2D filled;

	public static Texture2D unfilled;

	public static Texture2D side;

	public static Texture2D mid;

	public static Texture2D rback;

	public static Texture2D rfront;

	public static Texture2D sbar;

	public static Material greenmat;

	public static Material gemmat;

	public Rect back;

	public DoubleImage summarydiamond;

	public DoubleImage summarydiamond2;

	public DoubleImage summarydiamond3;

	public GameSaveData.ChallengeData data;

	public PoeText taptocollect;

	public RobText summary;

	public int idx;

	/// <summary>
	/// Number of gem images minus one.
	/// </summary>
	public int gems;

	public Vector2 midp;

	public Vector2 refmid;

	public ImageAlpha8 refback;

	public ImageAlpha8 reffront;

	public ImageAlpha8 sback;

	public ImageAlpha8 stopback;

	public ImageAlpha8 sbottom;

	public X2 x2;

	public TintedImage stopfront;

	public float percent;

	/// <summary>
	/// Fill fraction of the summary progress bar; the bar is drawn only while this is above zero.
	/// </summary>
	public float animated;

	public List<UI> ui;

	private bool receiveddouble;

	private bool _completed;

	/// <summary>
	/// Caches measured widths keyed by text; entries are added on first request and never removed.
	/// </summary>
	private static Dictionary<string, float> widths = new Dictionary<string, float>();

	private static float _numberspacing;

	public bool completed
	{
		get
		{
			return _completed;
		}
		set
		{
			_completed = value;
			// Only the true case restyles: the frame turns green, and each gem slides left by 20%
			// of card width to make room for the tap-to-collect text at 55% across.
			if (value)
			{
				(ui[0] as ImageAlpha8).mat = (ui[1] as ImageAlpha8).mat = (ui[2] as ImageAlpha8).mat = greenmat;
				(ui[4] as DoubleImage).rect.x -= back.width * 0.2f;
				// These checks follow the gem layout: ui[5] exists only when gems > 0, and ui[6]
				// only when gems > 1.
				if (gems > 0)
				{
					(ui[5] as DoubleImage).rect.x -= back.width * 0.2f;
				}
				if (gems > 1)
				{
					(ui[6] as DoubleImage).rect.x -= back.width * 0.2f;
				}
				// Account.hasdoubler is read once here and copied both to the shared
				// Challenges.doubled and to this card.
				Challenges.doubled = (receiveddouble = Account.hasdoubler);
				if (Account.hasdoubler)
				{
					// The x2 badge is a square 14% of card width, with its corner at the centre
					// and 60% down the already shifted gem at ui[4].
					DoubleImage diamond = ui[4] as DoubleImage;
					float left = diamond.rect.x + diamond.rect.width * 0.5f;
					float top = diamond.rect.y + diamond.rect.height * 0.6f;
					float size = back.width * 0.14f;
					x2 = new X2(new Rect(left, top, size, size));
				}
			}
		}
	}

	public static float GetWordWidth(string s)
	{
		if (!widths.ContainsKey(s))
		{
			widths.Add(s, Fonts.poe.CalcSize(new GUIContent(s)).x * Fonts.ratio.x);
		}
		return widths[s];
	}

	public Challenge(GameSaveData.ChallengeData data, int idx, int gems = -1)
	{
		this.data = data;
		this.idx = idx;
		// Default -1 ties the gem count to the row position: card 0 shows one gem image and card 2
		// shows three.
		if (gems == -1)
		{
			gems = idx;
		}
		this.gems = gems;
		animated = (percent = 0f);
		back = new Rect(x + idx * (width + gap), y, width, height);
		ImageAlpha8 leftside = new ImageAlpha8(new Rect(back.x, y, height * 0.030721966f, height), side, Const.GTdark);
		ImageAlpha8 middle = new ImageAlpha8(new Rect(back.x + leftside.rect.width, y, width - leftside.rect.width * 2f, height), mid, Const.GTdark);
		// Negative width makes the right strip span leftwards from the card's right edge, reusing
		// the side texture.
		ImageAlpha8 rightside = new ImageAlpha8(new Rect(back.x + width, y, 0f - leftside.rect.width, height), side, Const.GTdark);
		midp = back.center;
		PoeText title = new PoeText(new Rect(back.x, back.y + back.height * 0.01f, back.width, back.height * 0.19f), data.title, Device.iPad ? 0.5f : 0.6f, 6);
		float gemh = back.height * 0.25f;
		float gemw = gemh * 1.1419355f;
		DoubleImage diamond = new DoubleImage(new Rect(back.x + (back.width - gemw) * 0.5f, back.y + back.height - gemh * 1.075f, gemw, gemh), unfilled, filled);
		taptocollect = new PoeText(new Rect(back.x + back.width * 0.55f, diamond.rect.y, back.width * 0.425f, diamond.rect.height), "TAP TO COLLECT", 0.325f, 0);
		ui = new List<UI>(new UI[5] { leftside, middle, rightside, title, diamond });
		// When gems == 1, both gems shift right by a quarter gem width, so the pair sits centred:
		// one at centre + 0.25 gemw and the other at centre - 0.25 gemw.
		if (gems > 0)
		{
			DoubleImage diamond2 = new DoubleImage(new Rect(back.x + (back.width - gemw) * 0.5f - gemw * 0.5f, back.y + back.height - gemh * 1.075f, gemw, gemh), unfilled, filled);
			if (gems == 1)
			{
				diamond.rect.x += gemw * 0.25f;
				diamond2.rect.x += gemw * 0.25f;
			}
			ui.Add(diamond2);
		}
		// Inserting at 4 pushes the centre gem to 5 and the left gem to 6, so all gems stay
		// contiguous from index 4.
		if (gems > 1)
		{
			ui.Insert(4, new DoubleImage(new Rect(back.x + (back.width - gemw) * 0.5f + gemw * 0.5f, back.y + back.height - gemh * 1.075f, gemw, gemh), unfilled, filled));
		}
		// Square of 20% card height in the top-right corner, overhanging the top by 5% of its
		// size; both button layers share it.
		float refsize = back.height * 0.2f;
		Rect rect = new Rect(back.x + back.width - refsize * 0.95f, back.y - refsize * 0.05f, refsize, refsize);
		refback = new ImageAlpha8(rect, rback, Const.GTwhite);
		reffront = new ImageAlpha8(rect, rfront, Const.GTbutton);
		refmid = refback.rect.center;
		// Each summary row is 32% of the column height, and the gap is 40% of what three rows
		// leave. For colh 1000: sumh 320, leftover 40, sumgap 16, so row 2 starts 672 below 15% of
		// screen height.
		float colw = Mathf.Round(Screen.width * 0.1875f);
		float colh = Const.height * 0.77f - Fonts.histheight;
		float sumw = colw * 0.87f;
		float sumh = colh * 0.32f;
		float sumgap = (colh - sumh * 3f) * 0.4f;
		Rect sumrect = new Rect(colw * 0.1f, Const.height * 0.15f + (sumh + sumgap) * idx, sumw, sumh);
		Rect pos = sumrect;
		pos.height = sumw * 0.06853583f;
		stopfront = new TintedImage(pos, sbar, gemmat.color, false);
		stopback = new ImageAlpha8(pos, sbar, Const.GTdark);
		pos.y += pos.height;
		pos.height = sumrect.height - pos.height * 2f;
		sback = new ImageAlpha8(pos, Const.pixl, Const.GTwhite);
		// Negative height draws the bottom bar upward from the row's bottom edge.
		pos.height = (0f - sumw) * 0.06853583f;
		pos.y = sumrect.y + sumrect.height;
		sbottom = new ImageAlpha8(pos, sbar, Const.GTwhite);
		pos = sback.rect;
		pos.x += pos.width * 0.15f;
		pos.width *= 0.8f;
		pos.height += stopback.rect.height;
		summary = new RobText(pos, data.title + " " + data.shortdescription, Fonts.MULTI.SUMMARY, 6);
		pos = sumrect;
		pos.width *= 0.2f;
		pos.height = pos.width * 0.8757062f;
		pos.y += (sumrect.height - pos.height) * 0.5f;
		pos.x -= pos.width * 0.5f;
		summarydiamond = new DoubleImage(pos, unfilled, filled);
		if (gems > 0)
		{
			pos.y += pos.height * 0.4f;
			summarydiamond2 = new DoubleImage(pos, unfilled, filled);
			if (gems > 1)
			{
				pos.y += pos.height * 0.4f;
				summarydiamond3 = new DoubleImage(pos, unfilled, filled);
			}
		}
		// Only spell-category records get extra content here; other categories get theirs from
		// subclass constructors.
		if (data.category != Type.Category.SPELL)
		{
			return;
		}
		switch (data.type)
		{
		case Type.Spell.LONG:
		case Type.Spell.BONUS:
		case Type.Spell.LOOP:
			AddRobDescription(new Rect(back.x + back.width * 0.1f, back.y, back.width * 0.8f, back.height * 0.8f), data.description);
			break;
		case Type.Spell.CLOSE:
			AddRobDescription(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.225f, back.width * 0.8f, back.height * 0.225f), data.description);
			ui.Add(new PoeText(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.45f, back.width * 0.8f, Fonts.poeheight * 0.6f), "Red", 0.6f, 17));
			break;
		case Type.Spell.PALINDROME:
			AddNumberWithDescriptor(back.y + back.height * 0.3f, 5, "letter\npalindrome", GetWordWidth("palindrome"));
			break;
		}
	}

	/// <summary>
	/// Gap between a number and its descriptor, 10% of the poe font height, computed on first read;
	/// a zero result is recomputed on the next read.
	/// </summary>
	public static float numberspacing
	{
		get
		{
			if (_numberspacing == 0f)
			{
				_numberspacing = Fonts.poeheight * 0.1f;
			}
			return _numberspacing;
		}
	}

	public void Draw()
	{
		if (completed)
		{
			int i = 0;
			while (i < 4)
			{
				ui[i].Draw();
				i++;
			}
			while (i < 5 + gems)
			{
				(ui[i] as DoubleImage).Draw(completed);
				i++;
			}
			for (; i < ui.Count; i++)
			{
				ui[i].Draw();
			}
			taptocollect.Draw();
			if (receiveddouble)
			{
				x2.Draw();
			}
		}
		else
		{
			foreach (UI item in ui)
			{
				item.Draw();
			}
		}
	}

	public virtual void DrawRefreshable(bool highlighted)
	{
		Draw();
		if (completed)
		{
			return;
		}
		if (highlighted)
		{
			GUIUtility.ScaleAroundPivot(Const.pinch, refmid);
			refback.Draw(highlighted);
			reffront.Draw(highlighted);
			// Resets to identity rather than restoring a prior matrix, so any enclosing GUI
			// transform is lost.
			GUI.matrix = Matrix4x4.identity;
		}
		else
		{
			refback.Draw(highlighted);
			reffront.Draw(highlighted);
		}
	}

	/// <summary>
	/// As p runs from 0 to 1, four quarter phases scale the card horizontally about its centre: the
	/// full card shrinks, the bare frame grows and then shrinks, and the full card grows back. At p
	/// = 0.3 the scale is (0.3 - 0.25) * 4 = 0.2.
	/// </summary>
	public virtual void DrawFlip(float p)
	{
		if (p < 0.25f)
		{
			GUIUtility.ScaleAroundPivot(new Vector2(1f - p * 4f, 1f), midp);
			Draw();
		}
		else if (p < 0.5f)
		{
			GUIUtility.ScaleAroundPivot(new Vector2((p - 0.25f) * 4f, 1f), midp);
			for (int i = 0; i < 3; i++)
			{
				ui[i].Draw();
			}
		}
		else if (p < 0.75f)
		{
			GUIUtility.ScaleAroundPivot(new Vector2(1f - (p - 0.5f) * 4f, 1f), midp);
			for (int j = 0; j < 3; j++)
			{
				ui[j].Draw();
			}
		}
		else
		{
			GUIUtility.ScaleAroundPivot(new Vector2((p - 0.75f) * 4f, 1f), midp);
			Draw();
		}
		GUI.matrix = Matrix4x4.identity;
	}

	public virtual void DrawOffset(float p)
	{
		foreach (UI item in ui)
		{
			item.DrawOffset(p);
		}
	}

	public virtual void DrawSummary()
	{
		stopback.Draw();
		if (animated > 0f)
		{
			stopfront.DrawPercent(animated);
		}
		sback.Draw();
		sbottom.Draw();
		summary.Draw();
		summarydiamond.Draw(completed);
		if (gems > 0)
		{
			summarydiamond2.Draw(completed);
		}
		if (gems > 1)
		{
			summarydiamond3.Draw(completed);
		}
	}

	public void AddRobDescription(Rect rect, string text, int colidx = 6)
	{
		ui.Add(new RobText(rect, text, Fonts.MULTI.CHDESC, colidx));
	}

	public void AddPoeDescription(Rect rect, string text, int colidx = 6)
	{
		ui.Add(new PoeText(rect, text, Fonts.MULTI.CHPOE, colidx));
	}

	public void AddNumberWithDescriptor(float y, int number, string descriptor, float wordwidth)
	{
		AddNumberWithDescriptor(y, number, descriptor, wordwidth, back.width, 6);
	}

	/// <summary>
	/// Centres the number and its descriptor as one unit within w, starting from the card's left
	/// edge. With numberw 40, wordw 100, spacing 5 and w 300: total 145, the number starts at
	/// back.x + 77.5, and the word starts at back.x + 122.5.
	/// </summary>
	public void AddNumberWithDescriptor(float y, int number, string descriptor, float wordwidth, float w, int colidx)
	{
		float numberw = Fonts.poe.CalcSize(new GUIContent(number.ToString())).x * Fonts.ratio.x;
		float wordw = wordwidth * Fonts.MULTI.CHPOE;
		float totalw = numberw + wordw + numberspacing;
		float x = back.x + (w - totalw) * 0.5f;
		ui.Add(new PoeText(new Rect(x, y, numberw, back.height * 0.25f), number.ToString(), 1f, colidx));
		ui.Add(new PoeText(new Rect(x + totalw - wordw, y, wordw, back.height * 0.25f), descriptor, Fonts.MULTI.CHPOE, colidx));
	}
}
