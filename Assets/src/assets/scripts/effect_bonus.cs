/*
 * Holds a floating bonus number made of a Digits row 20% of the screen width wide, centred on x.
 * HOTween fades the field p from 1 to 0 over 1.5 seconds.
 */
using UnityEngine;

public class Bonus {
	
	public Digits digits;
	public float x, y, p, u, r;
	
	public Bonus(int q, float x, float y, float h){
		this.x = x;
		this.y = y;
		this.p = 1.0f;
		// The first constructor sets u to 15% of the height h. The second takes u directly.
		this.u = h * 0.15f;
		Holoville.HOTween.HOTween.To(this,1.5f,"p",0.0f);
		this.digits = new Digits(q, x-(Screen.width*(0.2f*0.5f)), y, Screen.width*0.2f, h, 2);
	}

	public Bonus(int q, float x, float y, float h, float u){
		this.x = x;
		this.y = y;
		this.p = 1.0f;
		this.u = u;
		Holoville.HOTween.HOTween.To(this,1.5f,"p",0.0f);
		this.digits = new Digits(q, x-(Screen.width*(0.2f*0.5f)), y, Screen.width*0.2f, h, 2);
	}

	public void DrawOffset(float offset){
		// Rect is a struct, so adding offset moves only the drawn copy and the stored digit
		// positions stay unchanged.
		foreach (PartialImage pi in this.digits.digits){
			Rect rect = pi.rect;
			rect.x += offset;
			GUI.DrawTextureWithTexCoords(rect, pi.tex, pi.part);
		}
	}

}
