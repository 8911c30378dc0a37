/*
 * Holds a label and its colour index, and draws it through the Fonts Poe helpers centred, left- or
 * right-aligned, faded or sliding. The constructor computes the scaled rect and midpoint once, and
 * every draw passes them by ref.
 */
using UnityEngine;

public class PoeText : UI{
	
	public Rect scaled;
	public Vector2 midp;
	public string val;
	public float multi;
	public int col;
	public int tint;
	
	public PoeText(Rect unscaled, string val, float multi, int col = Const.teal){
		scaled = Fonts.Adjust(ref unscaled, multi);
		midp = unscaled.center;
		this.multi = multi;
		this.val = val;
		this.col = col;
		// Only orange and teal get a highlight tint. Any other col leaves tint at 0, so Draw(true)
		// then uses colour index 0.
		switch (col){
			case Const.orange:
				tint = Const.highlighted;
				break;
			case Const.teal:
				tint = Const.blue;
				break;
		}
	}
	
	public override void Draw(){
		Fonts.PoeB(ref scaled, ref midp, val, multi, col);
	}
	
	/// <summary>
	/// GUI.color is set to col at alpha f and stays set after drawing.
	/// </summary>
	public void DrawAlpha(float f = 0.2f){
		Color c = Const.colr[col];
		c.a = f;
		GUI.color = c;
		Fonts.PoeW(ref scaled, ref midp, val, multi);
	}
	
	public void DrawLeft(){
		Fonts.PoeLB(ref scaled, ref midp, val, multi, col);
	}

    public void DrawLeftAlpha()
    {
        Fonts.PoeLW(ref scaled, ref midp, val, multi);
    }
	public void Draw(string str){
		Fonts.PoeB(ref scaled,ref midp, str, multi, col);
	}
	
	public void Draw(int color){
		Fonts.PoeB(ref scaled, ref midp, val, multi, color);
		
	}
	
	public void DrawRight(){
		Fonts.PoeRB(ref scaled, ref midp, val, multi, col);
	}
	
	public override void Draw(bool highlighted){
		Fonts.PoeB(ref scaled, ref midp, val, multi, highlighted ? tint : col);
	}
	
	public override void DrawOffset(float p){
		Fonts.PoeO(ref scaled,val,multi,p,col,true);
	}

	/// <summary>
	/// When percent_values is true, p goes through DrawOffset(p). When it is false, PoeO is called
	/// with its last flag cleared.
	/// </summary>
	public void DrawOffset(float p, bool percent_values){
		if (percent_values){
			DrawOffset(p);
		}
		else{
			Fonts.PoeO(ref scaled, val, multi, p, col, false);
		}
	}

	public void DrawVerticalOffset(float p, float amount){
		Fonts.PoeV(ref scaled, val, multi, p, col, amount);
	}
}
