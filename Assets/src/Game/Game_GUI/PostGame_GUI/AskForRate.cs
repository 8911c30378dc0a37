/*
 * A rate-the-app prompt built on Confirmation: the constructor moves the description and enlarges
 * the confirm button to make room for a star image, then opens the dialog. The star texture is
 * unloaded when SetPTo0 runs.
 */
using UnityEngine;

public class AskForRate : Confirmation {
	public Image stars;
	private static Texture2D starstex;
	public AskForRate(): base(new Rect(Screen.width*0.05f, Const.height*0.05f, Screen.width*0.9f, Const.height*0.9f), "Having Fun?", "Help make Lexigo RUSH better by rating our app 5 stars!", "Maybe Later", "Rate 5 Stars"){
		
		float width = Screen.width;
		float height = Const.height;
		Rect drect = new Rect(width*0.075f, height*0.625f, width*0.85f, height*0.1f);
		description.scaled = Fonts.Adjust(ref drect, description.multi);
		description.midp = drect.center;
		
		float border = Fonts.poeheight*0.7f*0.25f;
		Rect rect = new Rect(width*0.5f, height*0.775f, width*(0.9f/2)-border, height*0.175f-border);
		yes.Resize(rect);
		yes.title.multi*= 1.6f;
		if(starstex == null){
			starstex = Resources.Load("RateStars", typeof(Texture2D)) as Texture2D;
		}
		float h = height*0.3f;
		// Keeps the star image's aspect ratio: at Const.height 1000, h = 300 and w ≈ 995, centred
		// horizontally.
		float w = h*3.3181818f;
		stars = new Image(new Rect((width-w)*0.5f, height*0.3f, w, h), starstex);
		Open();
	}
	override protected void SetPTo0(){
		base.SetPTo0();
		Resources.UnloadAsset(starstex);
	}
	public void Draw(){
		DrawExtra(stars);
	}
}
