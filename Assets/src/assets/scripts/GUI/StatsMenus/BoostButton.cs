/*
 * Draws a boost icon with its quantity, or with an infinity sign when infinite is set, in
 * disabled, highlighted or normal style.
 */
using UnityEngine;

public class BoostButton
{
	public Image image;
	public Image infinity;
	public PoeText count;
	public Vector2 midp;
	public bool infinite = false;
	public BoostButton(Rect rect, Boost b)
	{
		midp = rect.center;
		image = new Image(rect, b.icon);
		// The text shrinks as the digit count grows: 7 uses 0.4, 42 uses 0.35, 250 uses 0.3, and
		// 1500 or more uses 0.275.
		var fh = b.quantity < 10 ? 0.4f : b.quantity < 100 ? 0.35f : b.quantity < 1000 ? 0.3f : 0.275f;
		var rt = new Rect(rect.x, rect.y + rect.height * 0.665f, rect.width, rect.height * 0.275f);
		count = new PoeText(rt, b.quantity.ToString(), fh, b.colidx);
		var ri = rt;
		ri.y += ri.height * 0.1f;
		ri.height *= 0.8f;
		// The infinity sign keeps a width about 1.94 times its height and is centred in the count
		// strip.
		ri.width = ri.height * 1.939394f;
		ri.x += (rt.width - ri.width) * 0.5f;
		var mat = new Material(Const.guitex);
		mat.color = Const.colr[b.colidx];
		infinity = new ImageAlpha8(ri, Images.Pre.infinity, mat);
	}
	public void Draw(bool disabled, bool highlighted, bool drawcount = true)
	{
		// The disabled style always shows the faded numeric count, even when infinite is set, and
		// resets GUI.color afterwards.
		if (disabled)
		{
			GUI.color = Const.colr[12];
			image.Draw();
			if (drawcount)
				count.DrawAlpha(0.2f);
			GUI.color = Const.colr[0];
			return;
		}
		if (highlighted)
		{
			GUIUtility.ScaleAroundPivot(Const.pinch, midp);
			image.Draw(true);
			if (drawcount)
			{
				if (infinite)
					infinity.Draw();
				else
					count.Draw();
			}
			GUI.matrix = Matrix4x4.identity;
			return;
		}
		image.Draw();
		if (drawcount)
		{
			if (infinite)
				infinity.Draw();
			else
				count.Draw();
		}
	}
	public void DrawOffset(float offset)
	{
		// Only the image and the count are drawn here, and the caller's matrix is put back
		// afterwards.
		var mat = GUI.matrix;
		image.DrawOffset(offset, false);
		count.DrawOffset(offset, false);
		GUI.matrix = mat;
	}
}
