/*
 * A colour swatch made from a non-dynamic Button filled with colour col. A darkened padlock is
 * centred on top when the swatch is locked, or a white checkmark when it is selected. locked takes
 * priority over selected. locktex and checkmarktex are read during construction.
 */
using UnityEngine;

public class ColorPicker{
	
	public static Texture2D locktex;
	public static Texture2D checkmarktex;
	public bool selected;
    public bool locked;
    public Button back;
	public ImageAlpha8 padlock;
	public Image checkmark;
	public int col;
	public Vector2 midp;
	
	public ColorPicker(Rect rect, int col, bool selected, bool locked){
		this.midp = rect.center;
		back = new Button(rect, string.Empty,1.0f, false);
		Material mat = new Material(Const.guitex);
		mat.color = Const.colr[col];
		back.SetMaterial(mat);
		mat = new Material(Const.guitex);
		// The padlock uses the swatch colour darkened by 0.2 per channel and clamped at 0. For
		// example, (0.1, 0.5, 0.9) becomes (0, 0.3, 0.7).
		Color c = Const.colr[col];
		c.r = Mathf.Max(c.r-0.2f, 0);
		c.g = Mathf.Max(c.g-0.2f, 0);
		c.b = Mathf.Max(c.b-0.2f, 0);
		mat.color = c;
		
        // The padlock is 60% of the button width, centred by the 20% inset, with its height taken
        // from a fixed ratio and centred vertically.
        Rect lockrect = back.area;
        lockrect.width *= 0.6f;
        lockrect.height = lockrect.width * 1.1333333f;
        lockrect.x += back.area.width * 0.2f;
        lockrect.y += (rect.height - lockrect.height) * 0.5f;
		padlock = new ImageAlpha8(lockrect,locktex,mat);
		
		rect = back.area;
		rect.width *= 0.65f;
		rect.height = rect.width*0.8848485f;
		rect.x += (back.area.width-rect.width)*0.5f;
		rect.y += (back.area.height-rect.height)*0.5f;
		
		checkmark = new ImageAlpha8(rect,checkmarktex, Const.GTwhite);
		
		this.col = col;
		this.selected = selected;
        this.locked = locked;
		
	}
	public void Draw(bool highlighted){
		if (highlighted){
			GUIUtility.ScaleAroundPivot(Const.pinch,midp);
		}
		// Passing false stops the back Button from adding its own pinch on top of this one.
		back.Draw(false);
		if (locked){
			padlock.Draw();
		}
		else if (selected){
			checkmark.Draw();
		}
		GUI.matrix = Matrix4x4.identity;
	}
}
