/*
 * A slide-up tutorial panel: a white box with a nine-slice border, a tinted hand with a separate
 * fingertip image, an arrow, and one of two advice texts. The constructor lays everything out from
 * a pixel-rounded rect. Draw moves the images inside a GUI group by progress p, and moves the
 * chosen text by the same offset through DrawVerticalOffset.
 */
using UnityEngine;

public class Helper {
	public Image[] parts;
	public RobText advice;
	public RobText advice2;
	public Rect area;
	
	public ImageAlpha8 hand;
	public ImageAlpha8 arrow;
	public Image tip;
	public Helper(Rect r){
		this.parts = new Image[4];
		r = new Rect(Mathf.Round(r.x), Mathf.Round(r.y), Mathf.Round(r.width), Mathf.Round(r.height));
		area = r;
		Rect rect = r;
		float bordersize = Const.bordersize;
		// Same border layout as BorderBox: the fill is inset by 12/34 of the border size, and
		// mirrored ul, um and ml textures form all eight edges.
		float borderp = bordersize*(12/34f);
		parts = new ImageAlpha8[9];
		parts[0] = new ImageAlpha8(new Rect(rect.x+borderp, rect.y+borderp, rect.width-borderp*2, rect.height-borderp*2), Const.pixl, Const.GTwhite);
		parts[1] = new ImageAlpha8(new Rect(rect.x, rect.y, bordersize, bordersize), BoostBox.ul, Const.GTbutton);
		parts[2] = new ImageAlpha8(new Rect(rect.x + bordersize, rect.y, rect.width-bordersize*2, bordersize), BoostBox.um, Const.GTbutton);
		parts[3] = new ImageAlpha8(new Rect(rect.x, rect.y + bordersize,  bordersize, rect.height-bordersize*2), BoostBox.ml, Const.GTbutton);
		parts[4] = new ImageAlpha8(new Rect(rect.x, rect.y + rect.height,  bordersize, -bordersize), BoostBox.ul, Const.GTbutton);
		parts[5] = new ImageAlpha8(new Rect(rect.x + bordersize, rect.y + rect.height, rect.width-bordersize*2, -bordersize), BoostBox.um, Const.GTbutton);
		parts[6] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + rect.height,  -bordersize, -bordersize), BoostBox.ul, Const.GTbutton);
		parts[7] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + bordersize, -bordersize,  rect.height-bordersize*2), BoostBox.ml, Const.GTbutton);
		parts[8] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y, -bordersize,  bordersize), BoostBox.ul, Const.GTbutton);
		
		Rect advicearea = r;
		// The text uses the right 80% of the panel, leaving the left side for the hand and arrow.
		advicearea.x += advicearea.width*0.2f;
		advicearea.width*= 0.8f;
		advice = new RobText(advicearea, "Spell words by swiping across tiles.\nYou can reuse letters you've already selected.", Device.iPad ? 0.45f : 0.56f, 6);
		advice2 = new RobText(advicearea, "Words must be at least 3 letters or longer.", Device.iPad ? 0.45f : 0.56f, 6);
		
		float handheight = r.height * 0.8f;
		// The hand is 80% of the panel height with a fixed aspect ratio, starting half a height in
		// from the left.
		float handwidth = handheight * 0.6229839f;
		Rect handrect = new Rect(r.x+r.height*0.5f,r.y+r.height*0.1f,handwidth,handheight);
		// The fingertip is the top-left part of the hand rect; the hand body starts below it, so
		// the dark-blue body and the separately drawn tip do not overlap.
		Rect tiprect = handrect;
		tiprect.width *= 0.21035598f;
		tiprect.height *= 0.10483871f;
		Rect hr = handrect;
		hr.height -= tiprect.height;
		hr.y += tiprect.height;
		Material hand1 = new Material(Const.guitex);
		hand1.color = new Color(14/255f, 67/255f, 95/255f, 1);
		hand = new ImageAlpha8(hr, Images.Post.handnotip,hand1);
		tip = new Image(tiprect, Images.Post.handtip);
		float arrowheight = r.height*0.1f;
		// The arrow is a tenth of the panel height and keeps its image's wide aspect ratio.
		float arrowwidth = arrowheight * 5.5833335f;
		Rect arrowrect = new Rect(r.x+r.height*0.3f,r.y+r.height*0.1f,arrowwidth,arrowheight);
		arrow = new ImageAlpha8(arrowrect, Images.Post.handarrow, Const.GTdark);
		
	}
	public void Draw(float p, bool alt=false){
		// p = 1 draws in place and p = 0 puts the panel its full height lower; height 200 at p =
		// 0.5 shifts it down 100.
		GUI.BeginGroup(new Rect(0,area.height*(1-p),Screen.width,Screen.height));
		foreach (Image img in parts){
			img.Draw();
		}
		arrow.Draw();
		hand.Draw();
		tip.Draw();
		GUI.EndGroup();
		if(alt){
			advice2.DrawVerticalOffset(p,area.height);
		}else{
			advice.DrawVerticalOffset(p,area.height);
		}
	}
}
