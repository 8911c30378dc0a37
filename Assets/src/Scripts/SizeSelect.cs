/*
 * A selectable card for one board size, made of a three-piece background, a title, the number, a
 * "Spell N words" line and a high-score label. Check passes area and the sel and dow flags by
 * reference to Extensions.CheckButton and returns its result. While dow is set, Draw scales the
 * card around its center by Const.pinch and adds an overlay with a "Select" label.
 */
using UnityEngine;

public class SizeSelect
{
	public ImageAlpha8[] back;
	public PoeText title, number, highscore, select;
	public RobText description;
	public Digits score;
	public Rect area, digitsrect;
	public Vector2 midp;
	public bool dow, sel;
	public ImageAlpha8 overlay;

	public SizeSelect(Rect area, string title, int number)
	{
		this.area = area;
		this.midp = area.center;

		// Side strips are off units wide; a card 651 units high gets 20-unit sides, and the middle
		// piece fills the width between them.
		float off = area.height*0.030721966f;

		back = new ImageAlpha8[3];
		back[0] = new ImageAlpha8(new Rect(area.x+off, area.y, area.width-off*2f, area.height), Challenge.mid, Const.GTdark);
		back[1] = new ImageAlpha8(new Rect(area.x, area.y, off, area.height), Challenge.side, Const.GTdark);
		// The right side starts at the right edge with a negative width, so it reuses the side
		// texture.
		back[2] = new ImageAlpha8(new Rect(area.x+area.width, area.y, -off, area.height), Challenge.side, Const.GTdark);

		// Rows use fractions of the card height: title at 5%, number at 20%, description at 45%,
		// label at 72%, digits at 84%.
		this.title = new PoeText(new Rect(area.x, area.y+area.height*0.05f, area.width, area.height*0.1f), title, 0.5f, 6);
		this.number = new PoeText(new Rect(area.x, area.y + area.height*0.2f, area.width, area.height*0.225f), number.ToString(), 1f, 6);
		this.description = new RobText(new Rect(area.x, area.y + area.height*0.45f, area.width, area.height*0.25f), "Spell "+number.ToString()+" words to\nclear a board.", 0.5f, 6);
		this.highscore = new PoeText(new Rect(area.x, area.y + area.height*0.72f, area.width, area.height*0.1f), "High Score:", 0.42f, 0);
		this.digitsrect = new Rect(area.x, area.y + area.height*0.84f, area.width, area.height*0.14f);

		this.overlay = new ImageAlpha8(area, Const.pixl, Const.GToverlay);
		// The Select label's color comes from Shop.Colors.options, indexed by Account.color.
		this.select = new PoeText(area, "Select", 0.65f, Shop.Colors.options[Account.color]);
	}

	public void Draw()
	{
		if (dow) GUIUtility.ScaleAroundPivot(Const.pinch, midp);

		foreach (ImageAlpha8 img in back) img.Draw();
		title.Draw();
		number.Draw();
		description.Draw();
		highscore.Draw();
		score.Draw();

		if (dow)
		{
			overlay.Draw();
			select.Draw();
		}
	
		// The matrix is reset only when it was scaled above.
		if (dow) GUI.matrix = Matrix4x4.identity;
	}

	public bool Check()
	{
		return Extensions.CheckButton(ref area, ref sel, ref dow);
	}
}
