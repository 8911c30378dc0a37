/*
 * Small immediate-mode drawing kit: UI fixes three entry points (plain, highlighted, offset by
 * progress p), Image draws a stretched texture with GUI.DrawTexture, and subclasses change how it
 * is drawn: through a material, as one of two textures, as a texture sub-rectangle, or tinted.
 * Offset drawing slides the image left by Screen.width*(1-p), so p=1 is in place and p=0.5 is half
 * a screen left. Tints are set back after drawing, GUI.color to Const.colr[0] and materials to
 * their saved colour.
 */
using UnityEngine;

public abstract class UI {
	public abstract void Draw();
	public abstract void Draw(bool highlighted);
	public abstract void DrawOffset(float p);
}

public class Image : UI {
	public Rect rect;
	public Texture2D tex;
	
	public Image(Rect rect, Texture2D tex) {
		this.rect = rect;
		this.tex = tex;
	}
	
	public override void Draw() {
		GUI.DrawTexture(rect, tex, ScaleMode.StretchToFill);
	}
	
	public override void Draw(bool highlighted) {
		if(highlighted) {
			GUI.color = Const.colr[Const.highlighted];
			Draw();
			GUI.color = Const.colr[0];
		}
		else
			Draw();
	}
	
	public override void DrawOffset(float p) {
		Rect r = rect;
		r.x -= Screen.width*(1-p);
		GUI.DrawTexture(r, tex, ScaleMode.StretchToFill);
	}
	
	/// <summary>
	/// With percent_values false, p is a pixel distance instead: p=20 draws the image 20 pixels
	/// left.
	/// </summary>
	public virtual void DrawOffset(float p, bool percent_values) {
		if(percent_values)
			DrawOffset(p);
		else {
			Rect r = rect;
			r.x -= p;
			GUI.DrawTexture(r, tex, ScaleMode.StretchToFill);
		}
	}
}

public class ImageAlpha8 : Image {
	public Material mat;
	
	public ImageAlpha8(Rect rect, Texture2D tex, Material mat) : base(rect, tex) {
		this.mat = mat;
	}
	
	/// <summary>
	/// Overrides only the material's alpha for this draw, then restores the full colour.
	/// </summary>
	public void DrawAlpha(float f) {
		Color original = mat.color;
		mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, f);
		Draw();
		mat.color = original;
	}
	
	public override void Draw() {
		Graphics.DrawTexture(rect, tex, mat);
	}
	
	/// <summary>
	/// Rotates the GUI matrix about midp; afterwards the matrix is reset to identity, not to its
	/// earlier value.
	/// </summary>
	public void DrawRotated(float rotation, Vector2 midp) {
		GUIUtility.RotateAroundPivot(rotation, midp);
		Draw();
		GUI.matrix = Matrix4x4.identity;
	}
	
	public override void DrawOffset(float p) {
		Rect r = rect;
		r.x -= Screen.width*(1-p);
		Graphics.DrawTexture(r, tex, mat);
	}
	
	/// <summary>
	/// The angle grows with progress: at p=0.5 and rotation 90 the image is half a screen left and
	/// turned 45 degrees.
	/// </summary>
	public void DrawOffsetAndRotated(float p, float rotation) {
		Rect r = rect;
		if(p < 1)
			r.x -= Screen.width*(1-p);
		GUIUtility.RotateAroundPivot(rotation*p, r.center);
		Graphics.DrawTexture(r, tex, mat);
		GUI.matrix = Const.identity;
	}
	
	/// <summary>
	/// Darkens each channel by 0.15, clamped at 0, keeping alpha.
	/// </summary>
	public override void Draw(bool highlighted) {
		if(highlighted) {
			Color original = mat.color;
			mat.color = new Color(Mathf.Max(mat.color.r - 0.15f, 0), Mathf.Max(mat.color.g - 0.15f, 0), Mathf.Max(mat.color.b - 0.15f, 0), mat.color.a);
			Graphics.DrawTexture(rect, tex, mat);
			mat.color = original;
		}
		else
			Graphics.DrawTexture(rect, tex, mat);
	}
}

public class DoubleImage : Image {
	public Texture2D tex2;
	public Vector2 midp;
	
	public DoubleImage(Rect rect, Texture2D tex, Texture2D tex2) : base(rect, tex) {
		this.tex2 = tex2;
		midp = rect.center;
	}
	
	public override void Draw(bool alt) {
		GUI.DrawTexture(rect, alt ? tex2 : tex, ScaleMode.StretchToFill);
	}
}

public class PartialImage : Image {
	/// <summary>
	/// Source rectangle in texture coordinates from 0 to 1, passed to DrawTextureWithTexCoords.
	/// </summary>
	public Rect part;
	
	public PartialImage(Rect rect, Texture2D tex, Rect part) : base(rect, tex) {
		this.part = part;
	}
	
	public override void Draw() {
		GUI.DrawTextureWithTexCoords(rect, tex, part);
	}
}

public class TintedImage : Image {
	private Color32 _tint;
	private Color tintedtint;
	
	/// <summary>
	/// Highlightable tints go through the tint setter, which precomputes tintedtint (0.15 darker
	/// per channel, opaque); otherwise only _tint is stored and tintedtint keeps its default.
	/// </summary>
	public TintedImage(Rect rect, Texture2D tex, Color32 tint, bool ishighlightable = true) : base(rect, tex) {
		if(ishighlightable)
			this.tint = tint;
		else
			_tint = tint;
	}
	
	public TintedImage(Rect rect, Texture2D tex, int colidx, bool ishighlightable = true) : base(rect, tex) {
		Color32 c = Const.colr[colidx];
		if(ishighlightable)
			tint = c;
		else
			_tint = c;
	}
	
	public Color32 tint {
		get { return _tint; }
		set {
			_tint = value;
			Color c = value.ToColor();
			tintedtint = new Color(Mathf.Max(c.r - 0.15f, 0), Mathf.Max(c.g - 0.15f, 0), Mathf.Max(c.b - 0.15f, 0), 1);
		}
	}
	
	public void DrawAlpha(float p) {
		Color c = tint;
		GUI.color = new Color(c.r, c.g, c.b, p);
		base.Draw();
		GUI.color = Const.colr[0];
	}
	
	public override void Draw() {
		GUI.color = tint;
		base.Draw();
		GUI.color = Const.colr[0];
	}
	
	/// <summary>
	/// Crops width and texture coordinates together so the image is cut, not squashed: p=0.25 draws
	/// the left quarter of the texture in a quarter of the width.
	/// </summary>
	public void DrawPercent(float p) {
		Rect r = rect;
		r.width *= p;
		GUI.color = tint;
		GUI.DrawTextureWithTexCoords(r, tex, new Rect(0, 0, p, 1));
		GUI.color = Const.colr[0];
	}
	
	public override void DrawOffset(float p) {
		Rect r = rect;
		r.x -= Screen.width*(1-p);
		GUI.color = tint;
		GUI.DrawTexture(r, tex, ScaleMode.StretchToFill);
		GUI.color = Const.colr[0];
	}
	
	public override void DrawOffset(float p, bool percent_values) {
		if(percent_values)
			DrawOffset(p);
		else {
			Rect r = rect;
			r.x -= p;
			GUI.color = tint;
			GUI.DrawTexture(r, tex, ScaleMode.StretchToFill);
			GUI.color = Const.colr[0];
		}
	}
	
	public override void Draw(bool highlighted) {
		if(highlighted) {
			GUI.color = tintedtint;
			base.Draw();
			GUI.color = Const.colr[0];
		}
		else
			Draw();
	}
}
