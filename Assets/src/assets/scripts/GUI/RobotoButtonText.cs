/*
 * A ButtonText variant that draws through the Fonts Rob helpers, in orange or, when highlighted,
 * Const.highlighted. DrawLeft, DrawAlpha and DrawOffset2 are not overridden and still use the Poe
 * helpers.
 */
using UnityEngine;

public class RobotoButtonText : ButtonText{
	
	public RobotoButtonText(Rect unscaled, string val, float multi)
		: base(unscaled, val, multi){}

	public override void Draw(){
		Fonts.RobB(ref scaled, ref midp, val, multi, Const.orange);
	}
	
	public override void Draw(bool highlighted){
		Fonts.RobB(ref scaled, ref midp, val, multi, highlighted ? Const.highlighted : Const.orange);
	}
	
	public override void DrawOffset(float p){
		Fonts.RobO(ref scaled,val,multi,p,Const.orange);
	}
	
	public override void DrawVerticalOffset(float p, float amount){
		Fonts.RobV(ref scaled, val, multi, p, Const.orange, amount);
	}
}
