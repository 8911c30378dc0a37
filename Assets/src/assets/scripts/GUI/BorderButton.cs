/*
 * Builds a card-style row from one rounded rect: a title, a description under it, an icon on the
 * left and a price Button on the right, all framed by eight border pieces tinted by coloridx. The
 * constructor does all of the layout once, and Draw and DrawFaded only paint the stored parts.
 * Disable greys the border, clears enabled and creates the checkmark. DrawFaded draws that
 * checkmark, so Disable must run before DrawFaded.
 */
using UnityEngine;

public class BorderButton{
	
	public Rect area;
	public PoeText title;
	public RobText description;
	public ImageAlpha8[] parts;
	public Button price;
	public Image icon;
	public ImageAlpha8 checkmark;
	public Vector2 midp;
	public bool enabled = true;
	
	public BorderButton(Rect rect, string title, string description, string price, int coloridx, string icondir, float iconw, float iconh){
		// Every later rect is derived from this rounded rect, so all the pieces start on
		// whole-pixel coordinates.
		rect = new Rect(Mathf.Round(rect.x), Mathf.Round(rect.y), Mathf.Round(rect.width), Mathf.Round(rect.height));
		area = rect;
		this.midp = area.center;
		Rect temp = rect;
		// The title band starts 5% down and is 55% of the height, and the description band starts
		// under it at 65% of that height. For example, a height of 100 puts the title at y+5..y+60
		// and the description at y+60..y+95.75.
		temp.y += temp.height * 0.05f;
		temp.height *= 0.55f;
		this.title = new PoeText(temp, title, 0.525f);
		temp.y += temp.height;
		temp.height *= 0.65f;
		this.description = new RobText(temp, description, 0.425f);
		
		// The icon height scales iconh against 220 relative to the row height and keeps the icon's
		// aspect ratio. It is centred vertically, and horizontally inside a slot 15% of the width
		// that begins 2.5% in.
		float h = iconh/220f*rect.height;
		float ypos = (rect.height - h)*0.5f;
		float w = h * iconw / iconh;
		float xpos = rect.width*0.025f + (rect.width*0.15f-w)*0.5f;
		icon = new Image(new Rect(rect.x + xpos,rect.y + ypos, h*iconw/iconh, h), Resources.Load(icondir, typeof(Texture2D)) as Texture2D);
		
		// Three textures cover the eight pieces. Corners reuse ul, mirrored through negative
		// widths and heights. All pieces share this one material, which the price button also
		// takes.
		Material mat = new Material(Const.guitex);
		mat.color = Const.colr[coloridx];
		float size = Const.bordersize;
		parts = new ImageAlpha8[8];
		parts[0] = new ImageAlpha8(new Rect(rect.x,rect.y,size,size), BoostBox.ul, mat);
        parts[1] = new ImageAlpha8(new Rect(rect.x+size, rect.y, rect.width-size*2, size), BoostBox.um, mat);
		parts[2] = new ImageAlpha8(new Rect(rect.x, rect.y + size, size, rect.height - size*2), BoostBox.ml, mat);
		parts[3] = new ImageAlpha8(new Rect(rect.x, rect.y + rect.height, size, -size), BoostBox.ul, mat);
        parts[4] = new ImageAlpha8(new Rect(rect.x + size, rect.y + rect.height, rect.width - size * 2, -size), BoostBox.um, mat);
		parts[5] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + rect.height, -size, -size), BoostBox.ul, mat);
		parts[6] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + size, -size, rect.height-size*2), BoostBox.ml, mat);
		parts[7] = new ImageAlpha8(new Rect(rect.x + rect.width, rect.y, -size, size), BoostBox.ul, mat);
		
		
		this.price = new Button(new Rect(rect.x+rect.width*0.8f,rect.y+rect.height*0.1f, rect.width*0.2f-rect.height*0.1f,rect.height*0.8f), price, 0.6f, false);
		this.price.SetMaterial(mat);
		this.price.SetToRoboto();
	}
	
	public void Draw(bool highlighted){
		
		if (highlighted){
			// The pinch stays in GUI.matrix for every child draw, and the identity reset at the
			// end stops it from scaling later GUI drawing.
			GUIUtility.ScaleAroundPivot(Const.pinch,midp);
		}
		foreach(ImageAlpha8 a in parts){
			a.Draw(highlighted);
		}
		title.Draw(highlighted);
		description.Draw(highlighted);
		icon.Draw();
		// DrawNoPinch is used because the pinch is already applied here. Button.Draw would call
		// ScaleAroundPivot a second time.
		price.DrawNoPinch(highlighted);
		GUI.matrix = Matrix4x4.identity;
	}
	
	public void DrawFaded(){
		foreach(ImageAlpha8 a in parts){
			a.Draw();
		}
		// GUI.matrix is saved so it can be restored after each text draw.
		Matrix4x4 mat = GUI.matrix;
		
		title.DrawAlpha(0.2f);
		
		GUI.matrix = mat;
		
		description.DrawAlpha();
		GUI.matrix = mat;
		GUI.color = Const.colr[12];
		icon.Draw();	
		checkmark.Draw();
		GUI.matrix = Matrix4x4.identity;
	}
	
	public void Disable(){
		foreach(ImageAlpha8 i in parts){
			i.mat = Const.GTgrayfade;
		}
		enabled = false;
		float h = area.height;
		// The checkmark is as tall as the row, with a fixed aspect ratio. It overlaps the right
		// edge and rises 10% above the top.
		float w = h * 1.130137f;
		checkmark = new ImageAlpha8(new Rect(area.x + area.width - w*0.9f, area.y-area.height*0.1f, w,h),ColorPicker.checkmarktex,Challenge.greenmat);
	}
	
}
