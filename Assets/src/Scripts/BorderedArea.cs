/*
 * Builds a nine-piece bordered panel: a tinted fill inset from the edges, then eight edge and
 * corner pieces around it. Draw renders the pieces in array order, so the fill is drawn first and
 * the border on top.
 */
using UnityEngine;

public class BorderedArea
{
	public Image[] parts;
	public Rect rect;
	public Vector2 midp;

	public BorderedArea(Rect rect)
	{
		this.rect = rect;
		this.midp = rect.center;

		// Corner pieces are s units square, and the fill is inset by o so it sits under the
		// border; with a bordersize of 10, s is 15 and o is about 5.3.
		float s = Const.bordersize*1.5f;
		float o = s*0.3529412f;
		Texture2D ul = BoostBox.ul, um = BoostBox.um, ml = BoostBox.ml;

		parts = new ImageAlpha8[9];
		parts[0] = new ImageAlpha8(new Rect(rect.x + o, rect.y + o, rect.width - o*2f, rect.height - o*2f), Const.pixl, Const.GTwhite);
		parts[1] = new ImageAlpha8(new Rect(rect.x, rect.y, s, s), ul, Const.GTdark);
		parts[2] = new ImageAlpha8(new Rect(rect.x+s, rect.y, rect.width - s*2f, s), um, Const.GTdark);
		parts[3] = new ImageAlpha8(new Rect(rect.x, rect.y+s, s, rect.height - s*2f), ml, Const.GTdark);
		// Pieces on the bottom and right start at the far edge with negative sizes, so the same
		// ul, um and ml textures serve all corners and opposite edges.
		parts[4] = new ImageAlpha8(new Rect(rect.x, rect.y+rect.height, s, -s), ul, Const.GTdark);
		parts[5] = new ImageAlpha8(new Rect(rect.x+s, rect.y+rect.height, rect.width - s*2f, -s), um, Const.GTdark);
		parts[6] = new ImageAlpha8(new Rect(rect.x+rect.width, rect.y+rect.height, -s, -s), ul, Const.GTdark);
		parts[7] = new ImageAlpha8(new Rect(rect.x+rect.width, rect.y+s, -s, rect.height - s*2f), ml, Const.GTdark);
		parts[8] = new ImageAlpha8(new Rect(rect.x+rect.width, rect.y, -s, s), ul, Const.GTdark);
	}

	public void Draw()
	{
		foreach (Image img in parts)
		{
			img.Draw();
		}
	}
}
