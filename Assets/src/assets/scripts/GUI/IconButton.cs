/*
 * A dynamic Button with an icon on the left that is 80% of the height, has a fixed aspect ratio
 * and is inset by 10%. The title's scaled rect is shifted right and narrowed by the icon width.
 */
using UnityEngine;

public class IconButton : Button{
	
	public Image icon;
	
	public IconButton(Rect rect, string title, float multi, Texture2D icon): base(rect,title,multi){
		this.icon = new Image(new Rect(rect.x + rect.height*0.1f,rect.y + rect.height*0.1f,rect.height*0.8f * 1.1419355f, rect.height*0.8f),icon);
		this.title.scaled.x += this.icon.rect.width;
		this.title.scaled.width -= this.icon.rect.width;
	}
	
	public override void Draw(bool highlighted){
		if (highlighted){
			GUIUtility.ScaleAroundPivot(Const.pinch,midp);
		}
		foreach(Image a in parts){
			a.Draw(highlighted);
		}
		icon.Draw(highlighted);
		title.Draw(highlighted);
	}
}
