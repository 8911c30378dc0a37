/*
 * An Image whose tint is read from Const.GTbutton's colour at every draw, so changing that shared
 * material recolours all instances. Highlighted draws use Const.GTtint instead, and each draw
 * resets GUI.color to Const.colr[0].
 */
using UnityEngine;

public class DynamicTintedImage : Image{
	
	public DynamicTintedImage(Rect rect, Texture2D tex): base(rect,tex){}
	
	public override void Draw(){
		GUI.color = Const.GTbutton.color;
		base.Draw();
		GUI.color = Const.colr[0];
	}
	
	public override void Draw(bool highlighted){
		if (highlighted){
			GUI.color = Const.GTtint.color;
			base.Draw();
			GUI.color = Const.colr[0];
		}
		else{
			Draw();
		}
	}
	public override void DrawOffset(float p){
		Rect temp = rect;
		temp.x -= Screen.width * (1-p);
		GUI.color = Const.GTbutton.color;
		GUI.DrawTexture(temp,tex);
		GUI.color = Const.colr[0];
	}

    public void DrawAlpha(float f)
    {
        Color c = Const.GTbutton.color;
        c.a = f;
        GUI.color = c;
        base.Draw();
        GUI.color = Const.colr[0];
    }
}
