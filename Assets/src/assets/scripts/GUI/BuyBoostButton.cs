/*
 * A non-dynamic Button that shows a left-aligned title, a right-aligned orange price and a gem at
 * the far right, tinted by colidx.
 */
using UnityEngine;

public class BuyBoostButton : Button{
	
	public Image gem;
	public RobText price;
	
	public BuyBoostButton(Rect rect, string title, int price, int colidx):base(rect,title,0.4f,false){
		Rect r = new Rect(rect.x + rect.width*0.04f, rect.y,rect.width*0.5f,rect.height);
		// The title's scaled rect is replaced by the left half of the button, starting 4% in, and
		// its midpoint is moved to match.
		this.title.scaled = Fonts.Adjust(ref r, 0.4f);
		this.title.midp = this.title.scaled.center;
		Material mat = new Material(Const.guitex);
		mat.color = Const.colr[colidx];
		SetMaterial(mat);
		this.price = new RobText(new Rect(rect.x,rect.y,rect.width*0.8f,rect.height),price.ToString(),0.75f,Const.orange);
		float w = rect.width*0.15f;
		float h = w * 0.8757062f;
		gem = new Image(new Rect(rect.x + rect.width*0.825f, rect.y + (rect.height-h)*0.5f, w,h),Challenge.filled);
	}
	
	public override void Draw(bool highlighted){
		if (highlighted){
			GUIUtility.ScaleAroundPivot(Const.pinch,midp);
		}
		foreach(Image a in parts){
			a.Draw(highlighted);
		}
		gem.Draw(highlighted);
		title.DrawLeft(highlighted);
		price.DrawRight(highlighted);
	}
}
