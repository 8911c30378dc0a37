/*
 * A white panel with a nine-slice border and a fixed instruction text, which can slide in
 * horizontally. The constructor builds all pieces once from a pixel-rounded rect. Draw shows them
 * in place, while DrawOffset shifts the pieces inside a GUI group and refits the text every frame.
 */
using UnityEngine;
public class BorderBox {
	public Image[] parts;	
	public Rect area;
	public Rect textrect;
	public Vector2 midp;
	public RobText text;
	public BorderBox(Rect rect){
		this.parts = new Image[4];
		// The text keeps the unrounded rect, inset 10% on each side.
		Rect r = rect;
		r.x += r.width*0.1f;
		r.width *= 0.8f;
		textrect = r;
		text = new RobText(r, "Spell words by swiping across tiles. You can reuse tiles by moving your finger over letters you've already selected.", 0.4f, 6);

		rect = new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
		area = rect;
		float bordersize = Const.bordersize;
		// Insets the white fill by 12/34 of the border size so it sits under the border's edge
		// pieces.
		float borderp = bordersize*(12/34f);
		parts = new ImageAlpha8[9];
		parts[0] = new ImageAlpha8(new Rect(rect.x+borderp, rect.y+borderp, rect.width-borderp*2, rect.height-borderp*2), Const.pixl, Const.GTwhite);
		parts[1] = new ImageAlpha8(new Rect(rect.x, rect.y, bordersize, bordersize), BoostBox.ul, Const.GTbutton);
		parts[2] = new ImageAlpha8(new Rect(rect.x + bordersize, rect.y, rect.width-bordersize*2, bordersize), BoostBox.um, Const.GTbutton);
		parts[3] = new ImageAlpha8(new Rect(rect.x, rect.y + bordersize,  bordersize, rect.height-bordersize*2), BoostBox.ml, Const.GTbutton);
		// Negative widths or heights anchor a piece on the far edge and extend it back, so the ul,
		// um and ml textures serve all four sides.
		parts[4] = new ImageAlpha8(new Rect(rect.x, rect.y + rect.height,  bordersize, -bordersize), BoostBox.ul, Const.GTbutton);
		parts[5] = new ImageAlpha8(new Rect(rect.x + bordersize, rect.y + rect.height, rect.width-bordersize*2, -bordersize), BoostBox.um, Const.GTbutton);
		parts[6] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + rect.height,  -bordersize, -bordersize), BoostBox.ul, Const.GTbutton);
		parts[7] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + bordersize, -bordersize,  rect.height-bordersize*2), BoostBox.ml, Const.GTbutton);
		parts[8] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y, -bordersize,  bordersize), BoostBox.ul, Const.GTbutton);
	}
	public void DrawOffset(float p){
		// p = 1 draws in place and p = 0 shifts the box left by its whole width; width 400 at p =
		// 0.75 gives offs 100.
		float offs = area.width*(1-p);
		GUI.BeginGroup(new Rect(-offs,0,Screen.width,Screen.height));
		foreach (Image img in parts){
			img.Draw();
		}
		GUI.EndGroup();
		Rect tr = textrect;
		tr.x = Mathf.Round(tr.x-offs);
		text.scaled = Fonts.Adjust(ref tr, 0.4f);
		text.midp = tr.center; 
		text.Draw();
	}
	public void Draw(){
		foreach (Image img in parts){
			img.Draw();
		}
		text.Draw();
	}
}
