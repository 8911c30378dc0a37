/// <summary>
/// Lays out the game screen once from the screen width and the fixed height in Const.height, and
/// keeps every rectangle, image, text, button and material in static fields grouped by kind so
/// other code can draw and update them. Load must run before DrawTimer or any code that reads these
/// fields, because they stay unset until then. Sizes are chained: the left panel width places the
/// top bar, whose height then sizes the timer, boost panels, casual bar and corners. DrawTimer
/// draws the timer each frame with a fill length and tint derived from the remaining time.
/// </summary>
public static class GameUI
{
	public static class Area
	{
		public static UnityEngine.Rect timer;
		public static UnityEngine.Rect history;
		public static UnityEngine.Rect history2;
		public static UnityEngine.Rect history3;
		public static Image left;
		public static Image top;
		public static Image[] boosts;
		public static Image[] boosts2;
	}

	public static class Border
	{
		public static Image left;
		public static Image top;
		public static Image words;
		public static Image words2;
		public static Image words3;
	}

	public static class Conf
	{
		public static Confirmation buygems;
	}

	public static class Item
	{
		public static Image timericon;
		public static Image rushback;
		public static Image rushfront;
		public static Image bonuscheck;
		public static Image casualbar;
		public static Image[] casualcircles;
		public static BoostButton bonusbuddy;
		public static BoostButton chillout;
		public static BoostButton boardskip;
		public static BoostButton bonusbuddy2;
		public static ImageAlpha8[] corners;
		public static Helper helper;
	}

	public static class Mat
	{
		public static UnityEngine.Material corner;
	}

	public static class Text
	{
		public static RobText answer;
		public static RobText bonus;
		public static RobText history;
		public static RobText history2;
		public static RobText history3;
		public static PoeText time;
		public static PoeText bonustitle;
		public static PoeText boosts;
		public static PoeText wordcount;
		public static PoeText wordcount2;
		public static PoeText wordcount3;
		public static PoeText bonuslabel;
		public static PoeText wordslefttitle;
		public static PoeText wordsleft;
	}

	/// <summary>
	/// Set by Load, with smaller values on iPad where the timer is shrunk; they are not read
	/// anywhere else in this class.
	/// </summary>
	public static float scorey;
	public static float scoreheight;

	public static void Load()
	{
		float width = UnityEngine.Screen.width;
		float height = Const.height;

		// The left panel takes 18.75% of the width, rounded to a whole pixel; a width of 1024
		// gives 192.
		float nw = UnityEngine.Mathf.Round(width*0.1875f);

		GameUI.Area.left = new TintedImage(new UnityEngine.Rect(0.0f, 0.0f,
				nw, height), Const.pixl, (int)GTID.GUI, false);
		GameUI.Border.left = new TintedImage(new UnityEngine.Rect(nw, 0.0f,
				1.0f, height), Const.pixl, (int)GTID.BorderL, false);

		// The top bar height is rounded too; a height of 770 gives 103.
		float ht = UnityEngine.Mathf.Round(height*0.13376623f);

		GameUI.Area.top = new TintedImage(new UnityEngine.Rect(nw+1.0f, 0.0f,
				width-nw, ht), Const.pixl, (int)GTID.GUI, false);
		GameUI.Border.top = new TintedImage(new UnityEngine.Rect(0.0f, ht+1,
				width, 1.0f), Const.pixl, (int)GTID.BorderL, false);

		UnityEngine.Rect r = new UnityEngine.Rect(nw, height*0.15f,
				GameUI.Area.top.rect.width, height*0.1f);
		GameUI.Text.answer = new RobText( r, string.Empty, 0.8f, (int)GTID.Text );

		// The timer width keeps a fixed ratio to the top bar height, so a 103-pixel bar gives a
		// timer about 547 pixels wide.
		nw = GameUI.Area.top.rect.height * 5.3076925f;

		GameUI.Area.timer = new UnityEngine.Rect( GameUI.Area.top.rect.x + width * 0.05f,
				0.0f, nw, GameUI.Area.top.rect.height );
		if( Device.iPad )
		{
			// On iPad the timer moves down by 10% of its height and shrinks to 80%. Its width is
			// then recomputed with the same ratio, and scorey and scoreheight follow the same
			// offset and shrink.
			GameUI.Area.timer.y += GameUI.Area.timer.height*0.1f;
			
			scorey = height * 0.015f + GameUI.Area.timer.height*0.1f;
			GameUI.Area.timer.height *= 0.8f;
			GameUI.Area.timer.width = GameUI.Area.timer.height * 5.3076925f;

			scoreheight = GameUI.Area.top.rect.height*0.8f - height*0.03f;
		}
		else
		{
			scorey = height * 0.015f;
			scoreheight = GameUI.Area.top.rect.height - height*0.03f;
		}

		r = GameUI.Area.timer;
		// The icon takes 70% of the timer height, offset 15% from the top, which leaves an equal
		// 15% margin below it.
		r.y += r.height*0.15f;
		r.height = r.height*0.7f;
		r.width = r.height * 0.8440367f;
		GameUI.Item.timericon = new Image(r, Images.Pre.timericon);
		r = GameUI.Area.timer;
		r.x += r.width * 0.03442029f;
		r.width *= 0.123188406f;
		GameUI.Text.time = new PoeText( r, string.Empty, 0.4f, (int)GTID.Time );

		// The rush images are centred across the top bar's width and centred in the space below
		// it, then raised by 5% of the height. rushfront reuses rushback's rect so the two draw
		// exactly on top of each other.
		r = GameUI.Area.top.rect;
		float h = height * 0.2f;
		nw = h * 3.5323741f;
		GameUI.Item.rushback = new DynamicTintedImage(
				new UnityEngine.Rect(r.x+(r.width-nw)*0.5f, r.height +
						(height-r.height-h)*0.5f-height*0.05f, nw, h), Const.rushb);
		GameUI.Item.rushfront = new ImageAlpha8( GameUI.Item.rushback.rect,
				Const.rushf, Const.GTwhite );

		nw = width * 0.2f;
		h = nw * 0.35853657f;

		GameUI.Conf.buygems = new Confirmation( new UnityEngine.Rect(
				width*0.1f, height*0.3f, width*0.8f, height*0.4f ),
				"You can't afford that!",
				"Do you want to buy more gems?", "No, Thanks", "Yes, Please!" );

		// One material is shared by all four corners, so setting its color tints them all at once.
		GameUI.Mat.corner = new UnityEngine.Material( Const.guitex );
		GameUI.Mat.corner.color = Const.colr[0];

		nw = width * 0.25f;
		h = nw * 1.1347402f;
		GameUI.Item.corners = new ImageAlpha8[4];
		// Negative widths and heights make each rect extend left or up from the screen edge it is
		// anchored to, so a single corner texture serves all four corners.
		GameUI.Item.corners[0] = new ImageAlpha8( new UnityEngine.Rect( GameUI.Area.top.rect.x,
				0.0f, nw, h ), Images.Pre.corner, GameUI.Mat.corner );
		GameUI.Item.corners[1] = new ImageAlpha8( new UnityEngine.Rect( GameUI.Area.top.rect.x,
				height, nw, -h ), Images.Pre.corner, GameUI.Mat.corner );
		GameUI.Item.corners[2] = new ImageAlpha8( new UnityEngine.Rect( width,
				0.0f, -nw, h ), Images.Pre.corner, GameUI.Mat.corner );
		GameUI.Item.corners[3] = new ImageAlpha8( new UnityEngine.Rect( width,
				height, -nw, -h ), Images.Pre.corner, GameUI.Mat.corner );

		GameUI.Area.boosts = new Image[3];
		// The panel height is whatever remains after subtracting twice the top bar height. For
		// height 770 and a 103-pixel bar that is 564, or 479.4 on iPad, and the panel width is 30%
		// of it.
		float bh = height - GameUI.Area.top.rect.height*2.0f;
		if( Device.iPad ) bh *= 0.85f;
		nw = bh * 0.3f;
		r = new UnityEngine.Rect( width-nw, GameUI.Area.top.rect.height
				+ (height-GameUI.Area.top.rect.height-bh)*0.5f, nw, bh );
		// The panel is built from three pieces. The top cap is a short strip, and the bottom cap
		// reuses the same image with a negative height anchored at the panel bottom. After that,
		// r2.y = r.y + cap and the height is r.height − 2·cap, so the middle piece fills exactly
		// the gap between the caps.
		UnityEngine.Rect r2 = r;
		r2.height = nw * 0.123636365f;
		GameUI.Area.boosts[0] = new Image( r2, Images.Post.boostareatop );
		r2.y = r.y + r.height;
		r2.height = -r2.height;
		GameUI.Area.boosts[2] = new Image( r2, Images.Post.boostareatop );
		r2.y = r.y - r2.height;
		r2.height = r.height + r2.height*2.0f;
		GameUI.Area.boosts[1] = new Image( r2, Images.Post.boostareamid );

		// Buttons are 85% of the panel width and inset 7.5% on each side. Each one is placed 1.075
		// button heights below the previous one, which leaves a gap of 7.5% of a button height.
		r2 = new UnityEngine.Rect( r.x+r.width*0.075f, r.y+r.height*0.125f,
				r.width*0.85f, r.width*0.85f*1.0622407f );
		GameUI.Item.chillout = new BoostButton( r2, Boost.chil );
		r2.y += r2.height*1.075f;
		GameUI.Item.boardskip = new BoostButton( r2, Boost.skip );
		r2.y += r2.height*1.075f;
		GameUI.Item.bonusbuddy = new BoostButton( r2, Boost.budd );

		r2 = r;
		r2.height *= 0.125f;
		GameUI.Text.boosts = new PoeText( r2, "Boosts:", 0.35f, (int)GTID.Text );

		GameUI.Area.boosts2 = new Image[3];
		// The second panel holds a single button, so it is only 1.1 panel widths tall. Its caps
		// and middle are built the same way as in the first panel.
		bh = nw * 1.1f;
		r = new UnityEngine.Rect( width-nw, GameUI.Area.top.rect.height
				+ (height-GameUI.Area.top.rect.height-bh)*0.5f, nw, bh );
		r2 = r;
		r2.height = nw * 0.123636365f;
		GameUI.Area.boosts2[0] = new Image( r2, Images.Post.boostareatop );
		r2.y = r.y + r.height;
		r2.height = -r2.height;
		GameUI.Area.boosts2[2] = new Image( r2, Images.Post.boostareatop );
		r2.y = r.y - r2.height;
		r2.height = r.height + r2.height*2.0f;
		GameUI.Area.boosts2[1] = new Image( r2, Images.Post.boostareamid );

		// The button height is set first so the next line can use it to centre the button
		// vertically in the shorter panel.
		r2.height = r.width*0.85f*1.0622407f;
		r2 = new UnityEngine.Rect( r.x+r.width*0.075f, r.y + (r.height-r2.height)*0.5f,
				r.width*0.85f, r2.height );
		GameUI.Item.bonusbuddy2 = new BoostButton( r2, Boost.budd );

		// The label sits at 93% of the height minus the history block height, with a 1-pixel
		// border 1% of the height above it. The three history variants differ only in the Fonts
		// height they use and in their label text.
		r = GameUI.Area.left.rect;
		r.y = height*0.93f - Fonts.histheight;
		r.height = height*0.06f;
		GameUI.Border.words = new TintedImage(new UnityEngine.Rect(0.0f, r.y-height*0.010f,
				GameUI.Area.left.rect.width, 1.0f), Const.pixl,
				(int)GTID.BorderL, false);
		GameUI.Text.wordcount = new PoeText( r, "Last 5 Words:", Device.iPad ?
				0.25f : 0.35f, (int)GTID.Text );

		r.y += r.height;
		// The history text ends at 99% of the height and is exactly Fonts.histheight tall.
		r.y = height*0.99f - Fonts.histheight;
		r.height = Fonts.histheight;
		GameUI.Area.history = r;
		GameUI.Text.history = new RobText( r, string.Empty, 0.36f, (int)GTID.Text );

		GameUI.Item.helper = new Helper( new UnityEngine.Rect( GameUI.Area.left.rect.width + GameUI.Area.top.rect.width*0.025f,
				  Const.height*0.84f, GameUI.Area.top.rect.width*0.95f, Const.height*0.16f ) );

		r = GameUI.Area.left.rect;
		r.y = height*0.93f - Fonts.histheight2;
		r.height = height*0.06f;
		GameUI.Border.words2 = new TintedImage(new UnityEngine.Rect(0.0f, r.y-height*0.010f,
				GameUI.Area.left.rect.width, 1.0f), Const.pixl,
				(int)GTID.BorderL, false);
		GameUI.Text.wordcount2 = new PoeText( r, "Words:", Device.iPad ?
				0.25f : 0.35f, (int)GTID.Text );

		r.y += r.height;
		r.y = height*0.99f - Fonts.histheight2;
		r.height = Fonts.histheight2;
		GameUI.Area.history2 = r;
		GameUI.Text.history2 = new RobText( r, string.Empty, 0.36f, (int)GTID.Text );
		
		r = GameUI.Area.left.rect;
		r.y = height*0.93f - Fonts.histheight3;
		r.height = height*0.06f;
		GameUI.Border.words3 = new TintedImage(new UnityEngine.Rect(0.0f, r.y-height*0.010f,
				GameUI.Area.left.rect.width, 1.0f), Const.pixl,
				(int)GTID.BorderL, false);
		GameUI.Text.wordcount3 = new PoeText( r, "Words:", Device.iPad ?
				0.25f : 0.35f, (int)GTID.Text );

		r.y = height*0.99f - Fonts.histheight3;
		r.height = Fonts.histheight3;
		GameUI.Area.history3 = r;
		GameUI.Text.history3 = new RobText( r, string.Empty, 0.36f, (int)GTID.Text );
		
		// The helper spans 95% of the top bar width, starting 2.5% of that width right of the left
		// panel, and covers the bottom 16% of the screen.
		GameUI.Item.helper = new Helper( new UnityEngine.Rect( GameUI.Area.left.rect.width + GameUI.Area.top.rect.width*0.025f,
				  Const.height*0.84f, GameUI.Area.top.rect.width*0.95f, Const.height*0.16f ) );

		// The casual bar starts 10% into the top bar, is 55% of its width and is centred
		// vertically in it.
		r = GameUI.Area.top.rect;
		r.x += r.width*0.1f;
		r.width *= 0.55f;
		r.height = r.width * 0.027149322f;
		r.y = r.y + (GameUI.Area.top.rect.height-r.height)*0.5f;

		GameUI.Item.casualbar = new Image( r, Images.Pre.casualbar );

		GameUI.Item.casualcircles = new Image[4];
		// The circles are 90% of the top bar height with a 5% top margin. The first is shifted
		// left by half its width so that it is centred on the bar's left end.
		r.height = GameUI.Area.top.rect.height * 0.9f;
		r.y = GameUI.Area.top.rect.height * 0.05f;
		r.width = r.height * 1.0070423f;
		r.x -= r.width*0.5f;

		GameUI.Item.casualcircles[0] = new Image( r, Images.Pre.casualcircle);

		// The step works out to (barWidth − 3w)/3 + w = barWidth/3, so a 300-pixel bar gives a
		// step of 100. The circles therefore centre on the bar's start, its thirds and its end,
		// and the spiked one sits at the end under the BONUS label.
		h = (GameUI.Item.casualbar.rect.width-r.width*3.0f)/3.0f + r.width;
		for( int i = 1 ; i < 4 ; i++ )
		{
			r.x += h;
			GameUI.Item.casualcircles[i] = new Image( r, i == 3 ?
					Images.Pre.casualspiked : Images.Pre.casualcircle );
		}

		GameUI.Text.bonuslabel = new PoeText( GameUI.Item.casualcircles[3].rect,
				"BONUS", 0.2f, (int)GTID.Text );

		r = GameUI.Area.left.rect;
		r.height = GameUI.Area.top.rect.height * 0.25f;
		r.y += GameUI.Area.top.rect.height+r.height*0.5f;
		GameUI.Text.wordslefttitle = new PoeText( r, "Words Left:",
				Device.iPad ? 0.325f : 0.4f, (int)GTID.Text );
		// The count below the title is three title-heights tall, which leaves room for its larger
		// text scale of 1.0.
		r.y += r.height*1.25f;
		r.height *= 3.0f;
		GameUI.Text.wordsleft = new PoeText( r, string.Empty, 1.0f, (int)GTID.Text );
	}

	public static void DrawTimer( float time )
	{
		// The shadow and the full bar are drawn first, and the tinted, shorter copy is drawn over
		// them.
		UnityEngine.Graphics.DrawTexture( GameUI.Area.timer,
				Images.Pre.timershadow, Stat.mtim );
		UnityEngine.GUI.DrawTexture( GameUI.Area.timer,
				Images.Pre.timerbar, UnityEngine.ScaleMode.StretchToFill );

		UnityEngine.Rect r = GameUI.Area.timer;
		// The fill fraction grows linearly with time. At 0 the width is about 14% of the timer and
		// at 40 it is about 97%, since 0.13 + 0.85·0.987 ≈ 0.969.
		float t = 0.012917115f + time * 0.024354145f;
		r.width = r.width * 0.13f + r.width*0.85f*t;

		// The tint is colr[17] below 9 and colr[7] from 10 to 19, with colr[4] from 20 up. Between
		// those bands it is blended over one unit of time; for example, at 9.5 the blend is
		// halfway from colr[7] to colr[17].
		UnityEngine.GUI.color = time < 9.0f ? Const.colr[17] : ( time < 10.0f ?
				UnityEngine.Color32.Lerp( Const.colr[7], Const.colr[17], 10.0f-time )
				: ( time < 19.0f ? Const.colr[7] : ( time < 20.0f ? UnityEngine.Color32.Lerp(
				Const.colr[4], Const.colr[7], 20.0f-time ) : Const.colr[4] ) ) );

		// The texture coordinates use the same fraction as the rect width, so the bar texture is
		// cropped rather than squeezed.
		UnityEngine.GUI.DrawTextureWithTexCoords( r, Images.Pre.timerbar,
				new UnityEngine.Rect( 0.0f, 0.0f, 0.13f + t*0.85f, 1.0f ) );

		// The tint is reset so that later GUI draws are not coloured by the timer.
		UnityEngine.GUI.color = Const.colr[0];

		// The icon is drawn last so it stays on top of the bar.
		GameUI.Item.timericon.Draw();
	}
}
