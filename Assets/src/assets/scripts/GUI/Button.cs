/*
 * Draws a rounded button from six pieces and a ButtonText label. Four corner sprites share one
 * texture, mirrored through negative rect sizes, and two overlapping fill rects form a cross. The
 * dynamic flag picks fills that read the shared button material's colour at draw time, or fills
 * with a fixed tint. Resize rebuilds every piece and keeps that choice by checking the type of
 * parts[4]. Subclasses override Draw to add their own content. Callers choose among the draw
 * variants for the highlight pinch, fading or sliding animations.
 */
using UnityEngine;

public class Button{
	
	/// <summary>
	/// This texture is read by every constructor and Resize call.
	/// </summary>
	public static Texture2D corner;
	public Rect area;
	public Vector2 midp;
	protected Image[] parts;
	public ButtonText title;
	
	public Button(Rect rect,string title, float multi, bool dynamic = true){
		rect = new Rect(Mathf.Round(rect.x),Mathf.Round(rect.y),Mathf.Round(rect.width),Mathf.Round(rect.height));
		area = rect;
		this.title = new ButtonText(rect, title, multi);
		midp = rect.center;
		// The corner size is a fixed fraction of the screen width. For example, a 1024 px wide
		// screen gives 12 px corners.
		int pw = Mathf.RoundToInt( 0.01171875f * Screen.width);
		parts = new Image[6];
		
		parts[0] = new ImageAlpha8(new Rect(rect.x,rect.y+rect.height,pw,-pw),corner, Const.GTbutton);
		parts[1] = new ImageAlpha8(new Rect(rect.x,rect.y,pw,pw), corner, Const.GTbutton);
		parts[2] = new ImageAlpha8(new Rect(rect.x+rect.width, rect.y+rect.height, -pw, -pw), corner, Const.GTbutton);
		parts[3] = new ImageAlpha8(new Rect(rect.x + rect.width,rect.y,-pw,pw), corner, Const.GTbutton);
        if (dynamic)
        {
            // Each fill starts at pw - 1 and is 2 px longer than the gap between the corners, so
            // it overlaps each corner by one pixel.
            parts[4] = new DynamicTintedImage(new Rect(rect.x + pw - 1, rect.y, rect.width - pw * 2 + 2, rect.height), Const.pixl);
            parts[5] = new DynamicTintedImage(new Rect(rect.x, rect.y + pw - 1, rect.width, rect.height - pw * 2 + 2), Const.pixl);
        }
        else
        {
            parts[4] = new TintedImage(new Rect(rect.x + pw - 1, rect.y, rect.width - pw * 2 + 2, rect.height), Const.pixl, Const.colr[18], true);
            parts[5] = new TintedImage(new Rect(rect.x, rect.y + pw - 1, rect.width, rect.height - pw * 2 + 2), Const.pixl, Const.colr[18], true);
        }
	}
	
	public virtual void Draw(bool highlighted){
		if (highlighted){
			// Draw leaves the scale in GUI.matrix, so whoever calls it must reset the matrix
			// afterwards.
			GUIUtility.ScaleAroundPivot(Const.pinch,midp);
		}
		foreach(Image a in parts){
			a.Draw(highlighted);
		}
		title.Draw(highlighted);
	}
    public void DrawAlpha(float f)
    {
        foreach (Image i in parts)
        {
            // Each part type has its own DrawAlpha, so the cast picks the right one. A part of any
            // other Image type is not drawn.
            if (i is ImageAlpha8)
            {
                (i as ImageAlpha8).DrawAlpha(f);
            }
            else if (i is DynamicTintedImage)
            {
                (i as DynamicTintedImage).DrawAlpha(f);
            }
            else if (i is TintedImage)
            {
                (i as TintedImage).DrawAlpha(f);
            }

            // GUI.color stays white at alpha f after the loop, so the title's DrawAlpha also draws
            // at alpha f. After that the colour goes back to Const.colr[0].
            GUI.color = new Color(1.0f, 1.0f, 1.0f, f);
        }
        title.DrawAlpha();
        GUI.color = Const.colr[0];
    }
	/// <summary>
	/// This matches Draw without the pinch, for callers that have already scaled GUI.matrix.
	/// </summary>
	public virtual void DrawNoPinch(bool highlighted){
		foreach(Image a in parts){
			a.Draw(highlighted);
		}
		title.Draw(highlighted);
	}
	
	public virtual void DrawLeft(){
		foreach(Image a in parts){
			a.Draw();
		}
		title.DrawLeft();
	}
	
	public void DrawOffset(float p){
		// At p = 0 the group is shifted one full screen width to the left, and at p = 1 it is in
		// place. The title applies its own offset outside the group.
		GUI.BeginGroup(new Rect(-Screen.width * (1 - p),0,Screen.width,Screen.height));
		foreach(Image a in parts){
			a.Draw();
		}
		GUI.EndGroup();
		title.DrawOffset(p);
	}
	public void DrawOffset2(float p){
		// The slide runs the other way: at p = 0 the group is in place, and at p = 1 it is a full
		// screen width to the right.
		GUI.BeginGroup(new Rect(Screen.width * p,0,Screen.width,Screen.height));
		foreach(Image a in parts){
			a.Draw();
		}
		GUI.EndGroup();
		title.DrawOffset2(p);
	}
	public virtual void DrawVerticalOffset(float p, float amount){
		// The group moves down by amount*(1-p): amount pixels below at p = 0 and in place at p =
		// 1.
		GUI.BeginGroup(new Rect(0,amount*(1-p),Screen.width,Screen.height));
		foreach(Image a in parts){
			a.Draw();
		}
		GUI.EndGroup();
		title.DrawVerticalOffset(p, amount);
	}
	
	public void SetMaterial(Material mat){
		for(int i = 0; i < parts.Length;i++){
			// Corner sprites take the material itself, while tinted fills copy only its colour.
			// DynamicTintedImage parts match neither branch and keep Const.GTbutton's colour.
			if (parts[i] is ImageAlpha8){
				(parts[i] as ImageAlpha8).mat = mat;
			}
			else if (parts[i] is TintedImage){
				(parts[i] as TintedImage).tint = mat.color;
			}
		}
	}
	
	public void SetToRoboto(){
		// The label is rebuilt from the stored unscaled rect, text and multi, so the new label
		// gets the same layout inputs.
		title = new RobotoButtonText(title.unscaled, title.val, title.multi);
	}
	
	
	
	public void Resize(Rect rect){
		area = rect;
		// The layout is the same as the constructor's. The title is recreated as a plain
		// ButtonText, so a label switched by SetToRoboto goes back to ButtonText.
		rect = new Rect(Mathf.Round(rect.x),Mathf.Round(rect.y),Mathf.Round(rect.width),Mathf.Round(rect.height));
		area = rect;
		title = new ButtonText(rect,title.val,title.multi);
		midp = rect.center;
		int pw = Mathf.RoundToInt( 0.01171875f * Screen.width);
        // This is read before parts is replaced, to keep the fill kind chosen at construction.
        bool dynamic = parts[4] is DynamicTintedImage;
		parts = new Image[6];
		
		parts[0] = new ImageAlpha8(new Rect(rect.x,rect.y+rect.height,pw,-pw),corner, Const.GTbutton);
		parts[1] = new ImageAlpha8(new Rect(rect.x,rect.y,pw,pw), corner, Const.GTbutton);
		parts[2] = new ImageAlpha8(new Rect(rect.x+rect.width, rect.y+rect.height, -pw, -pw), corner, Const.GTbutton);
		parts[3] = new ImageAlpha8(new Rect(rect.x + rect.width,rect.y,-pw,pw), corner, Const.GTbutton);
        if (dynamic)
        {
            parts[4] = new DynamicTintedImage(new Rect(rect.x + pw - 1, rect.y, rect.width - pw * 2 + 2, rect.height), Const.pixl);
            parts[5] = new DynamicTintedImage(new Rect(rect.x, rect.y + pw - 1, rect.width, rect.height - pw * 2 + 2), Const.pixl);
        }
        else
        {
            parts[4] = new TintedImage(new Rect(rect.x + pw - 1, rect.y, rect.width - pw * 2 + 2, rect.height), Const.pixl, Const.colr[18], true);
            parts[5] = new TintedImage(new Rect(rect.x, rect.y + pw - 1, rect.width, rect.height - pw * 2 + 2), Const.pixl, Const.colr[18], true);
        }
	}
	
}
