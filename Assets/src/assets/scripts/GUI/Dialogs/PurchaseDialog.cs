/*
 * Builds a bar that offers to keep playing. It holds a framed box with a prompt and a word, a cost
 * button to continue and a "Give up" button beside the box. Draw(p) slides the whole bar up from
 * below as p goes from 0 to 1, and Check reports which of the two buttons was clicked.
 */
using UnityEngine;

public class ContinueArea
{
	public Image[] parts;
	public PoeText title;
	public RobText word;
	public CostButton button;
	public bool dow;
	public Button over;
	public Rect area;
	public int sel = -1;
	public ContinueArea(Rect rect, string word, int cost)
	{
		parts = new Image[4];
		rect = new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
		area = rect;
		var r = rect;
		r.width = r.width * 0.7f;
		float x = Const.bordersize;
		// The white fill is inset by about a third of the border size, so it stays within the
		// frame drawn over it.
		float xr = x * 0.3529412f;
		parts = new ImageAlpha8[9];
		parts[0] = new ImageAlpha8(new Rect(r.x + xr, r.y + xr, r.width - xr * 2, r.height - xr * 2), Const.pixl, Const.GTwhite);
		parts[1] = new ImageAlpha8(new Rect(r.x, r.y, x, x), BoostBox.ul, Const.GTbutton);
		parts[2] = new ImageAlpha8(new Rect(r.x + x, r.y, r.width - x * 2, x), BoostBox.um, Const.GTbutton);
		parts[3] = new ImageAlpha8(new Rect(r.x, r.y + x, x, r.height - x * 2), BoostBox.ml, Const.GTbutton);
		parts[4] = new ImageAlpha8(new Rect(r.x, r.y + r.height, x, -x), BoostBox.ul, Const.GTbutton);
		parts[5] = new ImageAlpha8(new Rect(r.x + x, r.y + r.height, r.width - x * 2, -x), BoostBox.um, Const.GTbutton);
		parts[6] = new ImageAlpha8(new Rect(r.x + r.width, r.y + r.height, -x, -x), BoostBox.ul, Const.GTbutton);
		parts[7] = new ImageAlpha8(new Rect(r.x + r.width, r.y + x, -x, r.height - x * 2), BoostBox.ml, Const.GTbutton);
		parts[8] = new ImageAlpha8(new Rect(r.x + r.width, r.y, -x, x), BoostBox.ul, Const.GTbutton);

		var r2 = r;
		r2.width *= 0.75f;
		r2.y += r2.height * 0.1f;
		r2.height *= 0.4f;
		title = new PoeText(r2, "To keep playing spell:", 0.4f, 6);
		r2.y += r2.height;
		this.word = new RobText(r2, word, 0.56f, 6);
		r2.y = r.y + r.height * 0.2f;
		r2.height = r.height * 0.6f;
		r2.width = r.width * 0.225f;
		// The cost button takes 22.5% of the box width and ends one fifth of the box height inside
		// the box's right edge.
		r2.x = r.x + r.width * 0.775f - r.height * 0.2f;
        button = new CostButton(r2, cost.ToString(), "99", true);
		button.title.col = 0;
		button.title.tint = Const.highlighted;
		// "Give up" fills the right 27% of the full rect, beside the box, which ends at 70%.
		over = new Button(new Rect(rect.x + rect.width * 0.73f, rect.y + rect.height * 0.1f, rect.width * 0.27f, rect.height * 0.8f), "Give up", 0.4f, true);
	}
	public int Check()
	{
		// Returns 0 for the cost button and 1 for "Give up", the same indices Draw compares sel
		// against.
		return Extensions.CheckButtons(ref sel, ref dow, new[] {button.area, over.area});
	}
	public void Draw(float p)
	{
		// The group shifts everything down by area.height*(1-p). With a height of 120, p of 0.5
		// shifts it 60 px and p of 1 leaves it in place.
		GUI.BeginGroup(new Rect(0, area.height * (1 - p), Screen.width, Screen.height));
		foreach (var i in parts)
			i.Draw();
		GUI.EndGroup();
		title.DrawVerticalOffset(p, area.height);
		word.DrawVerticalOffset(p, area.height);
		// While sliding, the buttons draw through their offset path with no pressed state. Only at
		// rest do they show presses and reset the matrix.
		if (p < 1)
		{
            button.DrawVerticalOffset(p, area.height);
		}
		else
		{
            button.Draw(dow && sel == 0);
			GUI.matrix = Matrix4x4.identity;
		}
		if (p < 1)
		{
			over.DrawVerticalOffset(p, area.height);
		}
		else
		{
			over.Draw(dow && sel == 1);
			GUI.matrix = Matrix4x4.identity;
		}
	}
}
