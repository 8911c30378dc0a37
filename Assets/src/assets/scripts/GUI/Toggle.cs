/*
 * Draws a two-segment switch. The left half starts selected and uses the button material, and the
 * right half is gray. Check reports a completed click on the unselected half but does not change
 * state. The caller then calls Switch, which swaps the materials and label colours.
 */
using UnityEngine;

public class Toggle
{
	public Rect area;
	public Rect leftarea, rightarea;
	public Vector2 midp;
	public ImageAlpha8[] left, right;
	public RobText tleft, tright;
	public bool leftselected = true;
	public Image padlock;
	bool dow, sel;
	public Toggle(Rect rect, string s1, string s2, bool rightsidelocked)
	{
		area = rect;
		midp = area.center;
		// The corner size follows the screen width, for example 12 px on a 1024-wide screen.
		int siz = Mathf.RoundToInt(Screen.width * 0.01171875f);
		float hw = rect.width * 0.5f;
		leftarea = new Rect(rect.x, rect.y, hw, rect.height);
		rightarea = new Rect(rect.x + hw, rect.y, hw, rect.height);
		left = new ImageAlpha8[4];
		left[0] = new ImageAlpha8(new Rect(rect.x, rect.y, siz, siz), Button.corner, Const.GTbutton);
		left[1] = new ImageAlpha8(new Rect(rect.x, rect.y + rect.height, siz, -siz), Button.corner, Const.GTbutton);
		// Each half is a fill beside its corners plus a strip between its two corners. The inner
		// edge has no corners, so the halves meet squarely.
		left[2] = new ImageAlpha8(new Rect(rect.x + siz, rect.y, hw - siz, rect.height), Const.pixl, Const.GTbutton);
		left[3] = new ImageAlpha8(new Rect(rect.x, rect.y + siz, siz, rect.height - siz * 2), Const.pixl, Const.GTbutton);
		right = new ImageAlpha8[4];
		right[0] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y, -siz, siz), Button.corner, Const.GTgray);
		right[1] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + rect.height, -siz, -siz), Button.corner, Const.GTgray);
		right[2] = new ImageAlpha8(new Rect(rect.x + hw, rect.y, hw - siz, rect.height), Const.pixl, Const.GTgray);
		right[3] = new ImageAlpha8(new Rect(rect.x + rect.width - siz, rect.y + siz, siz, rect.height - siz * 2), Const.pixl, Const.GTgray);
		tleft = new RobText(new Rect(rect.x, rect.y, hw, rect.height), s1, 0.6f, 0);
		tright = new RobText(new Rect(rect.x + hw, rect.y, hw, rect.height), s2, 0.6f, 6);
	}
	public void Draw()
	{
		foreach (Image l in left)
			l.Draw();
		foreach (Image l in right)
			l.Draw();
		tleft.Draw();
		tright.Draw();
	}
	public void Switch()
	{
		leftselected = !leftselected;
		if (!leftselected)
		{
			left[0].mat = left[1].mat = left[2].mat = left[3].mat = Const.GTgray;
			right[0].mat = right[1].mat = right[2].mat = right[3].mat = Const.GTbutton;
			// Colour index 0 marks the selected label and 6 marks the other, matching the starting
			// state set in the constructor.
			tleft.col = 6;
			tright.col = 0;
		}
		else
		{
			left[0].mat = left[1].mat = left[2].mat = left[3].mat = Const.GTbutton;
			right[0].mat = right[1].mat = right[2].mat = right[3].mat = Const.GTgray;
			tleft.col = 0;
			tright.col = 6;
		}
	}
	public bool Check()
	{
		// Only the half that is not selected responds; clicks on the selected half are ignored.
		var r = leftselected ? rightarea : leftarea;
		var pos = Input.mousePosition;
		// Input.mousePosition counts y from the bottom while GUI rects count from the top, so y is
		// flipped.
		pos.y = Screen.height - pos.y;
		// A press sets sel and dow when it lands inside. While the button is held, dow follows the
		// pointer. On release, Check returns whether the pointer was still inside, so dragging off
		// before release returns false.
		if (Input.GetMouseButtonDown(0))
			sel = dow = r.Contains(pos);
		else if (sel && Input.GetMouseButton(0))
			dow = r.Contains(pos);
		else if (Input.GetMouseButtonUp(0))
			return dow;
		return false;
	}
}
