/*
 * Uses the same badge animation as the new-record badge, but places an X2 image over the shared
 * record background texture. That texture lives in NewRecord's static field and is loaded here if
 * it is still null.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
public class X2 {
	public ImageAlpha8 back;
	public ImageAlpha8 x2;
	public Vector2 midp;
	public static Texture2D x2tex;
	public float rotation = -20;
	public float scale = 1;
	public X2(Rect rect){
		if(x2tex == null){
			x2tex = Resources.Load("X2", typeof(Texture2D)) as Texture2D;
			if(NewRecord.newrecordback == null){
				NewRecord.newrecordback = Resources.Load("Game/Record-Back", typeof(Texture2D)) as Texture2D;
			}
		}
		back = new ImageAlpha8(rect, NewRecord.newrecordback, Const.GTbutton);
		x2 = new ImageAlpha8(rect, x2tex, Const.GTwhite);
		midp = rect.center;
		HOTween.To(this, 3, new TweenParms().Prop("rotation", 20).Loops(-1, LoopType.Yoyo));
		HOTween.To(this, 2, new TweenParms().Prop("scale", 1.1f).Loops(-1, LoopType.Yoyo));
	}
	public void Draw(){
		// Saves the current GUI matrix and restores it after the background, so the X2 image keeps
		// any outer transform.
		Matrix4x4 ma = GUI.matrix;
		GUIUtility.ScaleAroundPivot(new Vector2(scale,scale),midp);
		back.DrawRotated(rotation,midp);
		GUI.matrix = ma;
		x2.Draw();
	}
}
