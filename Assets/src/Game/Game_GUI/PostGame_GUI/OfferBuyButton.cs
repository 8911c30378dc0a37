/*
 * A buy button with a "Buy" or "Get" label refitted into its left 40% and the price measured and
 * right-aligned with a small gap. Both draw methods add the price after drawing the base button.
 */
using UnityEngine;

public class OfferBuyButton : Button {
	public RobText price;
	public OfferBuyButton(Rect r, string price, bool alternate=false): base(r,alternate ? "Get" : "Buy", 0.4f, true) {
		float w = Fonts.rob.CalcSize(new GUIContent(price)).x *Fonts.ratio.x * 0.6f;
		this.price = new RobText(new Rect(r.x + r.width - w -Fonts.robheight*0.4f, r.y, w, r.height), price, 0.6f, 0);
		r.width *= 0.4f;
		title.scaled = Fonts.Adjust(ref r, title.multi);
		title.midp = r.center;
	}
	public override void Draw(bool highlighted){
		base.Draw(highlighted);
		price.Draw(highlighted);
	}
	public override void DrawNoPinch(bool highlighted){
		base.DrawNoPinch(highlighted);
		price.Draw(highlighted);
	}
}
