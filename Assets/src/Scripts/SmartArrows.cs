/*
 * Left and right arrow buttons at the two ends of an area, each with a hit rectangle drawn as a
 * tinted pixel and an arrow image. One constructor takes explicit colors, and the other builds
 * gray colors from alpha values; both call Setup. Check and CheckContinuous pass both hit
 * rectangles to Extensions.CheckButtons, which updates sel and dow by reference. Draw reads those
 * fields, so sel 0 is the left button and 1 is the right.
 */
using UnityEngine;

public class SmartArrows
{
	public Rect rleft, rright;
	public ImageAlpha8 left, right;
	public Image bleft, bright;
	
	public Color upcolor, overcolor, downcolor;
	public bool dow;
	public int sel = -1;

	static Texture2D tex;

	public SmartArrows(Rect area, float wfromhratio, Color upcolor, Color overcolor, Color downcolor)
	{
		Setup(area, wfromhratio);
		this.upcolor = upcolor;
		this.overcolor = overcolor;
		this.downcolor = downcolor;
	}

	public SmartArrows(Rect area, float wfromhratio, float upalpha, float overalpha, float downalpha)
	{
		Setup(area, wfromhratio);
		upcolor = new Color(0.4f, 0.4f, 0.4f, upalpha);
		overcolor = new Color(0.4f, 0.4f, 0.4f, overalpha);
		downcolor = new Color(0.4f, 0.4f, 0.4f, downalpha);
	}

	void Setup(Rect area, float wfromhratio)
	{
		// The arrow texture is static, so it is loaded once and shared by every instance.
		if (tex == null) tex = Resources.Load("Stats/Arrow", typeof(Texture2D)) as Texture2D;

		// Hit width is height times the ratio: at height 100 and ratio 0.8, each hit rect is 80
		// wide and the arrow is 44 by about 78, centered inside.
		float ww = area.height*wfromhratio;
		rleft = new Rect(area.x, area.y, ww, area.height);
		rright = new Rect(area.x+area.width-ww, area.y, ww, area.height);
		bleft = new Image(rleft, Const.pixl);
		bright = new Image(rright, Const.pixl);

		float w = ww*0.55f;
		float h = w*1.7710843f;
		left = new ImageAlpha8(new Rect(area.x + (ww-w)*0.5f, area.y + (area.height-h)*0.5f, w, h), tex, Const.GTdark);
		// The right arrow copies the left arrow's offset from the right edge, and its negative
		// width reuses the same texture.
		right = new ImageAlpha8(new Rect(area.x + area.width - (left.rect.x - area.x), left.rect.y, -w, h), tex, Const.GTdark);
	}

	public void Draw()
	{
		// Draw hit color
		if (sel == 0 && dow)
		{
			GUI.color = downcolor;
			bleft.Draw();
		} 
		else if (upcolor.a > 0)
		{
			GUI.color = upcolor;
			bleft.Draw();
		}
		
		if (sel == 1 && dow)
		{
			GUI.color = downcolor;
			bright.Draw();
		} 
		else if (upcolor.a > 0)
		{
			GUI.color = upcolor;
			bright.Draw();
		}

		// Draw arrows
		GUI.color = Const.colr[0];
		left.Draw();
		right.Draw();
	}

	public int Check()
	{
		return Extensions.CheckButtons(ref sel, ref dow, new Rect[]{rleft, rright});
	}

	public int CheckContinuous()
	{
		Extensions.CheckButtons(ref sel, ref dow, new Rect[]{rleft, rright});
		// Unlike Check, this reports the pressed button on every call while it is held, and -1
		// otherwise.
		if (dow) return sel; else return -1;
	}
}
