/*
 * The label used by Button. It keeps the unscaled rect so the label can be rebuilt, and computes
 * the scaled rect and midpoint once through Fonts.Adjust. It draws in orange, switching to
 * Const.highlighted when highlighted. Only DrawLeft() uses teal.
 */
using UnityEngine;

public class ButtonText{
	
	
	public Rect scaled;
	public Rect unscaled;
	public Vector2 midp;
	public string val;
	public float multi;

	public ButtonText(Rect unscaled, string val, float multi){
		// The parameter is copied before Fonts.Adjust receives it by ref, so any change Adjust
		// makes does not reach this field. SetToRoboto rebuilds from this copy.
		this.unscaled = unscaled;
		scaled = Fonts.Adjust(ref unscaled, multi);
		midp = unscaled.center;
		this.multi = multi;
        this.val = val;
	}
	
	public void DrawLeft(){
		Fonts.PoeLB(ref scaled, ref midp, val, multi, Const.teal);
	}
	
	public void DrawLeft(bool highlighted){
		Fonts.PoeLB(ref scaled, ref midp, val, multi, highlighted ? Const.highlighted : Const.orange);
	}
	
	public virtual void Draw(){
		Fonts.PoeB(ref scaled, ref midp, val, multi, Const.orange);
	}
	
	public virtual void Draw(bool highlighted){
		Fonts.PoeB(ref scaled, ref midp, val, multi, highlighted ? Const.highlighted : Const.orange);
	}
	
	public void DrawAlpha(){
		Fonts.PoeW(ref scaled, ref midp, val, multi);
	}
	
	public virtual void DrawOffset(float p){
		Fonts.PoeO(ref scaled,val,multi,p,Const.orange,true);
	}

	public virtual void DrawOffset2(float p){
		Fonts.PoeO2(ref scaled, val, multi, p, Const.orange);
	}
	
	public virtual void DrawVerticalOffset(float p, float amount){
		Fonts.PoeV(ref scaled, val, multi, p, Const.orange, amount);
	}

}
