/*
 * Keeps the same state and colour rules as PoeText but draws through the Fonts Rob helpers. It
 * adds upper-left, lower-left and right alignments, draws of an override string, and right-aligned
 * fades and offsets. The scaled rect and midpoint are computed once in the constructor and passed
 * by ref to each draw.
 */
using UnityEngine;

public class RobText : UI{
	
	public Rect scaled;
	public Vector2 midp;
	public string val;
	public float multi;
	public int col;
	public int tint;
	
	public RobText(Rect unscaled, string val, float multi, int col = Const.teal){
		scaled = Fonts.Adjust(ref unscaled, multi);
		midp = unscaled.center;
		this.multi = multi;
		this.val = val;
		this.col = col;
		// Only orange and teal get a highlight tint. Any other col leaves tint at 0, so
		// highlighted draws use colour index 0.
		switch (col){
			case Const.orange:
				tint = Const.highlighted;
				break;
			case Const.teal:
				tint = Const.blue;
				break;
		}
	}
	
	public void DrawUpperLeft(){
		Fonts.RobUL(ref scaled, ref midp, val, multi, col);
	}
	
	public void DrawUpperLeft(string str){
		// The string overloads draw str in place of val and leave val unchanged.
		Fonts.RobULP(ref scaled, ref midp, str, multi, col);
	}
	
	public void DrawLeft(){
		Fonts.RobLB(ref scaled, ref midp, val, multi, col);
	}

	public void DrawLowerLeft(string str){
		Fonts.RobLL(ref scaled, ref midp, str, multi, col);
	}
	
	public void DrawRight(bool highlighted){
		Fonts.RobRB(ref scaled, ref midp, val, multi, highlighted ? tint : col);
	}
	
	public void DrawRight(string str){
		Fonts.RobRB(ref scaled, ref midp, str, multi, col);
	}

	public void DrawRightOffset(float offset){
		Fonts.RobRBO(ref scaled,val,multi,offset,col);
	}
	
	public void DrawRight(){
		Fonts.RobRB(ref scaled, ref midp, val, multi, col);
	}
	
	public override void Draw(){
		Fonts.RobB(ref scaled, ref midp, val, multi, col);
	}
	
	public void Draw(string str){
		Fonts.RobB(ref scaled, ref midp, str, multi, col);
	}
	
	public void DrawAlpha(){
		Fonts.RobW(ref scaled, ref midp, val, multi);
	}
    public void DrawAlpha(string str)
    {
        Fonts.RobW(ref scaled, ref midp, str, multi);
    }
	
	public void DrawAlphaRight(string str){
		Fonts.RobRBW(ref scaled, ref midp, str, multi);
	}
	
	public override void Draw(bool highlighted){
		Fonts.RobB(ref scaled, ref midp, val, multi, highlighted ? tint : col);
	}
	public void Draw(bool hightlighted, string str)
    {
        // Unlike the other string overloads, this one stores str in val, so later draws keep the
        // new text.
        val = str;
        Draw(hightlighted);
    }
	
	public override void DrawOffset(float p){
		Fonts.RobO(ref scaled,val,multi,p,col);
	}

	public void DrawOffset(float p, bool percent_values){
		if (percent_values){
			DrawOffset(p);
		}
		else{
			// The non-percent case calls RobRBO with p as the offset, which is the same call
			// DrawRightOffset(p) makes.
			Fonts.RobRBO(ref scaled, val, multi, p, col);
		}
	}

	public void DrawVerticalOffset(float p, float amount){
		Fonts.RobV(ref scaled, val, multi, p, col, amount);
	}

	public void DrawVerticalOffsetRight(float p, float amount){
		Fonts.RobVR(ref scaled, val, multi, p, col, amount);
	}
}
