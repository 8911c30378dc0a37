/*
 * A Button that shows an amount followed by a gem, centred together as one group. The label width
 * is measured from the fit string, not from title, so buttons that share a fit string get the same
 * layout whatever amount they show. The two constructors differ only in the dynamic flag passed to
 * Button.
 */
using UnityEngine;

public class CostButton : Button{
	
	public Image gem;
	/// <summary>
	/// This field hides Button.title. The base label is built empty, and this RobText is the one
	/// Draw shows.
	/// </summary>
	public RobText title;
	
	public CostButton(Rect rect, string title, string fit):base(rect,string.Empty,0.4f,false){
		SetToRoboto();
		SetMaterial(Const.GTbutton);
		float titlew = Fonts.rob.CalcSize(new GUIContent(fit)).x * Fonts.ratio.x * 0.7f * 1.8f;
		float gemh = rect.height*0.5f;
		float gemw = gemh * 1.1419355f;
		float total_w = gemw + titlew;
		// The label-and-gem group is centred and then shifted left by a fifth of the label width.
		// For example, width 200, titlew 80 and gemh 20 give gemw ≈ 22.8 and title_x ≈ x + 32.6.
		// The gem starts where the label rect ends.
		float title_x = rect.x + (rect.width - total_w)*0.5f - titlew*0.2f;
		this.title = new RobText(new Rect(title_x, rect.y, titlew, rect.height), title, 0.7f, Const.teal);
		gem = new Image(new Rect(title_x + titlew, rect.y + (rect.height-gemh)*0.5f, gemw, gemh),Challenge.filled);
	}

    public CostButton(Rect rect, string title, string fit, bool dynamic)
        : base(rect, string.Empty, 0.4f, dynamic)
    {
        SetToRoboto();
        SetMaterial(Const.GTbutton);
        float titlew = Fonts.rob.CalcSize(new GUIContent(fit)).x * Fonts.ratio.x * 0.7f * 1.8f;
        float gemh = rect.height * 0.5f;
        float gemw = gemh * 1.1419355f;
        float total_w = gemw + titlew;
        float title_x = rect.x + (rect.width - total_w) * 0.5f - titlew * 0.2f;
        this.title = new RobText(new Rect(title_x, rect.y, titlew, rect.height), title, 0.7f, Const.teal);
        gem = new Image(new Rect(title_x + titlew, rect.y + (rect.height - gemh) * 0.5f, gemw, gemh), Challenge.filled);
    }

	public override void Draw(bool highlighted){
		if (highlighted){
			GUIUtility.ScaleAroundPivot(Const.pinch,midp);
		}
		foreach(Image a in parts){
			a.Draw(highlighted);
		}
		gem.Draw(highlighted);
		// Right alignment puts the text right next to the gem.
		title.DrawRight(highlighted);
	}

	public override void DrawVerticalOffset(float p, float amount){
		GUI.BeginGroup(new Rect(0,amount*(1-p),Screen.width,Screen.height));
		foreach(Image a in parts){
			a.Draw();
		}
		gem.Draw();
		GUI.EndGroup();
		// The title slides with its own vertical offset, outside the group.
		title.DrawVerticalOffsetRight(p, amount);
	}
}
