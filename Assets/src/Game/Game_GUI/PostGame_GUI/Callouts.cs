/*
 * Promotional callout panels, each a background image plus a purchase button in its lower-right
 * area. The abstract Callout holds the area and the sel/dow press flags, which Check passes by
 * reference to Extensions.CheckButton along with button.area. Each subclass must assign button in
 * its constructor before Check or Draw is used, and it passes dow to the button's Draw. Most
 * prices come from the shop when GetItemPrice returns above zero, and otherwise from a fixed
 * fallback string. TextArea is a separate gray rounded box drawn directly with
 * Graphics.DrawTexture.
 */
using UnityEngine;
public abstract class Callout{
	public Button button;
	public Rect area;
	public bool sel;
	public bool dow;
	public Vector2 midp;
	public abstract void Draw();
	public Callout(Rect rect){
		area = rect;
		midp = rect.center;
	}
	public bool Check(){
		return Extensions.CheckButton(ref button.area,ref sel,ref dow);
	}
}
public class NoBoostsSaleCallout : Callout {
	private static Texture2D tex;
	private static Texture2D boosttex;
	public Boost b;
	public ImageAlpha8 background;
	public ImageAlpha8 boost;
	public BoostButton icon;
	public NoBoostsSaleCallout(Rect rect, Boost b): base(rect){
		this.b = b;
		if(tex == null){
			tex = Resources.Load("Shop/Callout/NoBoostsSale", typeof(Texture2D)) as Texture2D;
		}
		background = new ImageAlpha8(rect, tex, Const.GTdark);
		// Texture files are named after the boost title without spaces, so "Chill Out" loads
		// Shop/Callout/ChillOut.
		string s = b.title.Replace(" ", string.Empty);
		// The static texture is cached and reloaded only when the boost differs; Unity names a
		// loaded texture after its file, and the comparison depends on that.
		if(boosttex == null || !boosttex.name.Equals(s)){
			boosttex = Resources.Load("Shop/Callout/"+s, typeof(Texture2D)) as Texture2D;
		}
		
		// Creates a fresh material for each callout, tinted with the boost's colour.
		Material m = new Material(Const.guitex);
		m.color = Const.colr[b.colidx];
		Rect temp  =rect;
		// The boost label starts 51.38% across and 10% down, is 18% of the callout tall, and keeps
		// the texture's aspect ratio.
		temp.x += temp.width * 0.51380044f; temp.y += temp.height * 0.1f;
		temp.height *= 0.18f;
		temp.width = temp.height * boosttex.width/boosttex.height;
		boost = new ImageAlpha8(temp, boosttex, m);
		icon = new BoostButton(new Rect(rect.x + rect.width *0.1656051f, rect.y+rect.height*0.5560345f, rect.width *0.19320594f, rect.width*0.20438315f), b);
		icon.count.multi*= 0.5f;
		// Maps the boost to its sale shop item index; any title other than the three listed falls
		// back to 11.
		int idx = 11;
		switch(b.title){
		case "Bonus Buddy":
			idx = 11;
			break;
		case "Chill Out":
			idx = 12;
			break;
		case "Skip Board":
			idx = 10;
			break;
		}
		string id = Shop.Items.names[idx];
		// Uses the store price when the shop reports one above zero, otherwise the fixed fallback.
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$1.99";
		float padding = rect.width * 0.03f;
		// The button fills the right 45% and bottom 40%, less a padding of 3% of the width; the
		// text scale is smaller on iPad.
		button = new Button(new Rect(rect.x + rect.width*0.55f, rect.y+ rect.height* 0.6f, rect.width*0.45f - padding, rect.height*0.4f - padding), p, Device.iPad ? 0.5f : 0.7f, true);
		button.SetToRoboto();
	}
	override public void Draw(){
		background.Draw();
		boost.Draw();
		icon.Draw(false,false,true);
		button.Draw(dow);
	}
}
public class NoBoostsCallout : Callout {
	private static Texture2D tex;
	private static Texture2D boosttex;
	public Boost b;
	public ImageAlpha8 background;
	public ImageAlpha8 boost;
	public BoostButton icon;
	/// <summary>
	/// Same layout as NoBoostsSaleCallout; only the background texture and the item indices (27,
	/// 28, 29, default 27) differ.
	/// </summary>
	public NoBoostsCallout(Rect rect, Boost b): base(rect){
		this.b = b;
		if(tex == null){
			tex = Resources.Load("Shop/Callout/NoBoosts", typeof(Texture2D)) as Texture2D;
		}
		background = new ImageAlpha8(rect, tex, Const.GTdark);
		string s = b.title.Replace(" ", string.Empty);
		if(boosttex == null || !boosttex.name.Equals(s)){
			boosttex = Resources.Load("Shop/Callout/"+s, typeof(Texture2D)) as Texture2D;
		}
		
		Material m = new Material(Const.guitex);
		m.color = Const.colr[b.colidx];
		Rect temp  =rect;
		temp.x += temp.width * 0.51380044f; temp.y += temp.height * 0.1f;
		temp.height *= 0.18f;
		temp.width = temp.height * boosttex.width/boosttex.height;
		boost = new ImageAlpha8(temp, boosttex, m);
		icon = new BoostButton(new Rect(rect.x + rect.width *0.1656051f, rect.y+rect.height*0.5560345f, rect.width *0.19320594f, rect.width*0.20438315f), b);
		icon.count.multi*= 0.5f;
		int idx = 27;
		switch(b.title){
		case "Bonus Buddy":
			idx = 27;
			break;
		case "Chill Out":
			idx = 28;
			break;
		case "Skip Board":
			idx = 29;
			break;
		}
		string id = Shop.Items.names[idx];
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$1.99";
		float padding = rect.width * 0.03f;
		button = new Button(new Rect(rect.x + rect.width*0.55f, rect.y+ rect.height* 0.6f, rect.width*0.45f - padding, rect.height*0.4f - padding), p, Device.iPad ? 0.5f : 0.7f, true);
		button.SetToRoboto();
	}
	override public void Draw(){
		background.Draw();
		boost.Draw();
		icon.Draw(false,false,true);
		button.Draw(dow);
	}
}
public class SaleCallout : Callout {
	private static Texture2D tex;
	public ImageAlpha8 background;
	public Image icon;
	public int dealidx;
	public RobText bonus;
	public SaleCallout(Rect rect, int dealidx) : base(rect){
		this.dealidx = dealidx;
		if(tex == null){
			tex = Resources.Load("Shop/Callout/Sale", typeof(Texture2D)) as Texture2D;
		}
		background = new ImageAlpha8(rect, tex, Const.GTdark);
		// GemDeal arrays are indexed from shop item 6, so dealidx 8 reads entry 2.
		int idx= dealidx - 6;
		int cost = GemDeal.costs[idx];
		int bon = GemDeal.bonuses[idx];
		Texture2D image = GemDeal.icons[idx];
		string id = Shop.Items.names[dealidx];
		// The fallback builds a price from the deal's cost, e.g. cost 4 gives "$4.99".
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$"+cost+".99";
		float padding = rect.width * 0.03f;
		button = new Button(new Rect(rect.x + rect.width*0.55f, rect.y+ rect.height* 0.6f, rect.width*0.45f - padding, rect.height*0.4f - padding), p, Device.iPad ? 0.5f : 0.7f, true);
		button.SetToRoboto();
		float h = rect.height*0.4f;
		float w = h * image.width/image.height;
		// The gem icon is 40% of the height, keeps its aspect, and is centred in the space left of
		// the button: with rect.x 0, button at 220 and w 100, x = 60.
		icon = new Image(new Rect(rect.x+(button.area.x-rect.x-w)*0.5f,rect.y+rect.height*0.54741377f,w,h),image);
		bonus = new RobText(new Rect(rect.x, rect.y + rect.height * 0.36f, rect.width, rect.height * 0.14f), bon+" bonus gems!", 0.4f, 0);
	}
	override public void Draw(){
		background.Draw();
		icon.Draw();
		bonus.Draw();
		button.Draw(dow);
	}
}
public class ColorCallout : Callout {
	private static Texture2D tex;
	public Image background;
	public ColorCallout(Rect rect): base(rect){
		if(tex == null){
			tex = Resources.Load("Shop/Callout/Color", typeof(Texture2D)) as Texture2D;
		}
		background = new Image(rect, tex);
		float padding = rect.width * 0.03f;
		// Shows a fixed cost of 15 instead of a shop price; the title is tinted with the
		// highlighted colour.
		button = new CostButton(new Rect(rect.x + rect.width*0.55f, rect.y+ rect.height* 0.6f, rect.width*0.45f - padding, rect.height*0.4f - padding), "15", "15", true);
		(button as CostButton).title.col = 0;
		(button as CostButton).title.tint = Const.highlighted;
	}
	override public void Draw(){
		background.Draw();button.Draw(dow);
	}
}
public class GoGoldCallout : Callout {
	private static Texture2D tex;
	public Image background;
	public GoGoldCallout(Rect rect): base(rect){
		if(tex == null){
			tex = Resources.Load("Shop/Callout/GoGold", typeof(Texture2D)) as Texture2D;
		}
		background = new Image(rect, tex);
		float padding = rect.width * 0.03f;
		// Item 30 with a $2.99 fallback; the button is narrower (right 32%) and has smaller text
		// than the other callouts.
		string id = Shop.Items.names[30];
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$2.99";
		button = new Button(new Rect(rect.x + rect.width*0.68f, rect.y+ rect.height* 0.6f, rect.width*0.32f - padding, rect.height*0.4f - padding), p, Device.iPad ? 0.35f : 0.45f, true);
		button.SetToRoboto();
	}
	override public void Draw(){
		background.Draw();button.Draw(dow);
	}
}
public class DoublerCallout : Callout {
	public Image gem;
	public Image[] parts;
	public PoeText count;
	public ImageAlpha8 deal;
	public TintedImage dealbackground;
	public bool discounted;
	public DoublerCallout(Rect rect, int count): base(rect){
		// Shows double the given amount: count 50 displays "100".
		count*=2;
		string c = count.ToString();
		float border = Const.bordersize;
		float h = rect.width*0.18410042f;
		// Measures the number's width at the font scale; the gem icon is placed right after it so
		// the two stay adjacent at any digit count.
		float sign = Fonts.poe.CalcSize(new GUIContent(c)).x * (Device.iPad ? 0.35f : 0.525f) * Fonts.ratio.x;
		Rect textrect = new Rect(rect.x+rect.width*0.05f, rect.y + rect.height * 0.1f, rect.width * 0.8f, rect.width * 0.2f);
		Rect signrect = new Rect(rect.x+rect.width * 0.67f, rect.y + rect.height * 0.025f, sign, rect.width * 0.14f);
		Rect r = new Rect(rect.x+rect.width * 0.67f + sign, rect.y + rect.height * 0.06f, rect.width * 0.13f, rect.width * 0.13f * 0.8757062f);
		gem = new Image(r,Challenge.filled);
		this.count = new PoeText(signrect,c, Device.iPad ? 0.35f : 0.525f, 6);
		// A gem strip along the bottom, the text image, and eight border pieces mirrored as in
		// BorderBox but with no white fill.
		parts = new Image[]{
			new Image(new Rect(rect.x, rect.y + rect.height - h, rect.width , h), Images.Pre.calloutgems),
			new ImageAlpha8(textrect, Images.Pre.callouttext, Const.GTdark),
			new ImageAlpha8(new Rect(rect.x, rect.y, border, border), BoostBox.ul, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x + border, rect.y, rect.width-border*2, border), BoostBox.um, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x, rect.y + border,  border, rect.height-border*2), BoostBox.ml, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x, rect.y + rect.height,  border, -border), BoostBox.ul, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x + border, rect.y + rect.height, rect.width-border*2, -border), BoostBox.um, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + rect.height,  -border, -border), BoostBox.ul, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x + rect.width, rect.y + border, -border,  rect.height-border*2), BoostBox.ml, Const.GTbutton),
			new ImageAlpha8(new Rect(rect.x + rect.width, rect.y, -border,  border), BoostBox.ul, Const.GTbutton),
		};
		float padding = rect.width * 0.03f;
		// The full-price offer is item 0 with a $4.99 fallback; SetDiscounted switches to item 5.
		string id = Shop.Items.names[0];
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$4.99";
		button = new Button(new Rect(rect.x + rect.width*0.55f, rect.y+ rect.height* 0.6f, rect.width*0.45f - padding, rect.height*0.4f - padding), p, Device.iPad ? 0.5f : 0.7f, true);
		button.SetToRoboto();
	}
	/// <summary>
	/// Rebuilds the count text and moves the gem by the new width; both price setters use it.
	/// </summary>
	void SetNewVal(int newval){
		newval *=2;
		string s = newval.ToString();
		float sign = Fonts.poe.CalcSize(new GUIContent(s)).x * (Device.iPad ? 0.35f : 0.525f) * Fonts.ratio.x;
		count = new PoeText(new Rect(area.x+area.width * 0.67f, area.y + area.height * 0.025f, sign, area.width * 0.14f), s, Device.iPad ? 0.35f : 0.525f, 6);
		gem.rect.x = area.x+area.width * 0.67f + sign;
	}
	public void SetDiscounted(int newval){
		SetNewVal(newval);
		// The deal images are created once, on the first discount, and kept for later switches.
		if(deal == null){
			deal = new ImageAlpha8(area, Resources.Load("Shop/Callout/Deal", typeof(Texture2D)) as Texture2D, Const.GTdark);
			// The background band starts 57.5% down and is 0.375 of the callout tall.
			Rect r = area; r.y+= r.height * 0.575f; r.height *= (0.15f) * 2.5f;
			dealbackground = new TintedImage(r, Const.pixl, Const.colr[7], false);
		}
		string id = Shop.Items.names[5];
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$2.99";
		button.title.val = p;
		discounted = true;
	}
	public void SetFullPrice(int newval){
		SetNewVal(newval);
		string id = Shop.Items.names[0];
		string p = Shop.GetItemPrice(id) > 0 ? Shop.Items.prices_by_name[id] : "$4.99";
		button.title.val = p;
		discounted = false;
	}
	override public void Draw(){
		// deal and dealbackground exist whenever discounted is true, since only SetDiscounted sets
		// it, after creating them.
		if(discounted){
			dealbackground.Draw();
			deal.Draw();
		}else{
			foreach(Image q in parts){
				q.Draw();
			}
		}
		gem.Draw();
		count.Draw();
		button.Draw(dow);
		// While the button is pressed, the GUI matrix is reset to identity after it draws, so
		// later GUI drawing starts untransformed.
		if(dow){
			GUI.matrix = Matrix4x4.identity;
		}
	}
	
}

/// <summary>
/// A gray pill-shaped box made of four corner pieces, each half the height in size, plus middle
/// fill rectangles.
/// </summary>
class TextArea{
	public Rect[] rect;
	public Vector2 midp;
	public TextArea(Rect r){
		midp = r.center;
		float xx, y, w, h, c;
		xx = Mathf.Round(r.x);
		y = Mathf.Round(r.y);
		w = Mathf.Round(r.width);
		h = Mathf.Round(r.height);
		// Corner size c is half the height, so h = 40 gives 20-pixel corners meeting at
		// mid-height.
		c = h * 0.5f;
		rect = new Rect[]{
			new Rect(xx,y,c,c),
			new Rect(xx+w,y,-c,c),
			new Rect(xx+w,y+h,-c,-c),
			new Rect(xx,y+h,c,-c),
			new Rect(xx,y+c,w,h-c*2),
			new Rect(xx+c,y,w-c*2,h),

		};
	}
	public void Draw(){
		// q carries over between the loops: entries 0 to 3 are corners drawn with the corner
		// texture, and 4 and 5 are the pixel fill.
		int q = 0;
		for(; q < 4; q++){
			Graphics.DrawTexture(rect[q],Button.corner,Const.GTgray);
		}
		for(; q < 6; q++){
			Graphics.DrawTexture(rect[q],Const.pixl,Const.GTgray);
		}
	}
}
