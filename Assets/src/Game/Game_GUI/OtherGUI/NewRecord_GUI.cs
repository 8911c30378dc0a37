/*
 * Shows an animated new-record badge: a background that rocks between -20 and 20 degrees and
 * pulses between scale 1 and 1.1, with a still text image on top. Tweens started in the
 * constructor drive the public fields that Draw reads every frame.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
public class NewRecord {
	public ImageAlpha8 back;
	public ImageAlpha8 text;
	public Vector2 midp;
	public static Texture2D newrecordback;
	public static Texture2D newrecordtext;
	public float rotation = -20;
	public float scale = 1;
	public NewRecord(Rect rect){
		if(newrecordtext == null){
			newrecordtext = Resources.Load("Game/Record-Text", typeof(Texture2D)) as Texture2D;
			if(newrecordback == null){
				newrecordback = Resources.Load("Game/Record-Back", typeof(Texture2D)) as Texture2D;
			}
		}
		back = new ImageAlpha8(rect, newrecordback, Const.GTbutton);
		text = new ImageAlpha8(rect, newrecordtext, Const.GTwhite);
		midp = rect.center;
		HOTween.To(this, 3, new TweenParms().Prop("rotation", 20).Loops(-1, LoopType.Yoyo));
		HOTween.To(this, 2, new TweenParms().Prop("scale", 1.1f).Loops(-1, LoopType.Yoyo));
	}
	public void Draw(){
		GUIUtility.ScaleAroundPivot(new Vector2(scale,scale),midp);
		back.DrawRotated(rotation,midp);
		// Resets to identity so the text image draws unscaled and unrotated.
		GUI.matrix = Matrix4x4.identity;
		text.Draw();
	}
}
