/*
 * Builds shop deal panels by placing text, icon and color-swatch items inside each deal's area in
 * its constructor. Each constructor passes a title, color index and deal index to a base class,
 * then lays out items relative to area and Deal.heightoverbuttonbig, stacking rows by advancing a
 * running y. Deal.RequireColorTex is called before any use of Deal.colortex or Deal.checktex. A
 * few classes keep an extra image and draw it themselves in an overridden Draw.
 */
using UnityEngine;

public class ColorDeal : TitledBigDeal {
  public ColorDeal( string color, int colidx, Texture2D icon, int dealidx ) : base(color+" Pack",colidx,dealidx) {
    float y = area.y + Deal.heightoverbuttonbig * 0.15f;
    items.Add(new PoeText(new Rect(area.x+area.width*0.1f,y,area.width*0.4f,Fonts.poeheight*0.9f), "20", 0.9f, 6 ));
    float size = Fonts.poeheight*0.7f;
    // The icon keeps a fixed aspect ratio, so its width follows from its height.
    float width = size*1.1419355f;
    // Centers the icon in the column that spans 40% of the width from the midpoint; with
    // area.width 100 and width 20, x = area.x + 50 + 10.
    float x = area.x + area.width*0.5f + (area.width*0.4f-width)*0.5f;
    items.Add(new Image( new Rect(x,y+Fonts.poeheight*0.1f,width,size),Challenge.filled ));
    
    y += Fonts.poeheight*0.85f;
    // The "+" row spans the full width and is lifted slightly so it sits between the two count
    // rows.
    items.Add(new PoeText(new Rect(area.x,y-Deal.heightoverbuttonbig*0.025f,area.width,Deal.heightoverbuttonbig*0.125f), "+", 0.9f, 6 ));

    y += Deal.heightoverbuttonbig * 0.06f;
    items.Add(new PoeText(new Rect(area.x+area.width*0.1f,y,area.width*0.4f,Fonts.poeheight*0.9f), "20", 0.9f, 6 ));
    width = Fonts.poeheight*0.94140625f;
    x = area.x + area.width*0.5f + (area.width*0.4f-width)*0.5f;
    items.Add(new Image( new Rect(x,y,width,Fonts.poeheight),icon ));

    y += Fonts.poeheight*0.85f;
    items.Add(new PoeText(new Rect(area.x,y-Deal.heightoverbuttonbig*0.025f,area.width,Deal.heightoverbuttonbig*0.125f), "+", 0.9f, 6 ));
    
    y += Deal.heightoverbuttonbig * 0.06f;
    // The label's height runs from the current y to the bottom of the big area, because
    // heightoverbuttonbig - (y - area.y) is the space left.
    items.Add(new PoeText(new Rect(area.x+area.width*0.1f,y,area.width*0.4f,Deal.heightoverbuttonbig-y+area.y), color+"\nButtons\n& Tiles", 0.3f, 6 ));
    Deal.RequireColorTex(); 
    // Copying the shared material lets each swatch take its own color without changing
    // Const.guitex.
    Material ma = new Material(Const.guitex);
    ma.color = Const.colr[colidx];
    y += Deal.heightoverbuttonbig * 0.075f;
    size = area.width*0.3f;
    items.Add(new ImageAlpha8(new Rect(area.x+area.width*0.55f,y,size,size),Deal.colortex,ma));
    // The check mark uses the same rect as the swatch, so it overlays it.
    items.Add(new ImageAlpha8(new Rect(area.x+area.width*0.55f,y,size,size),Deal.checktex,Const.GTwhite));
  }
}

public class BlueColorDeal : ColorDeal {
  public BlueColorDeal () : base("Blue",19,Boost.chil.icon,16) {}
}
public class SkyBlueColorDeal : ColorDeal {
  /// <summary>
  /// Shares the "Blue" title and icon with BlueColorDeal but uses a different color index and deal
  /// index; the two green deals follow the same pattern.
  /// </summary>
  public SkyBlueColorDeal () : base("Blue",21,Boost.chil.icon,25) {}
}
public class PurpleColorDeal : ColorDeal {
  public PurpleColorDeal () : base("Purple",31,Boost.budd.icon,17) {}
}
public class GreenColorDeal : ColorDeal {
  public GreenColorDeal () : base("Green",26,Boost.skip.icon,18) {}
}
public class PineGreenColorDeal : ColorDeal {
  public PineGreenColorDeal () : base("Green",22,Boost.skip.icon,26) {}
}

public class AllColorsDeal : TitledBigDeal {
  public AllColorsDeal() : base("All Colors!",18,19) {
    float size = area.width * 0.3f;
    Deal.RequireColorTex();
    Rect r = new Rect(area.x+area.width*0.1f,area.y+Deal.heightoverbuttonbig*0.2f,size,size);
    float stepx = area.width * 0.175f;
    // Lays out 8 swatches in two rows of four, which needs Shop.Colors.options to hold at least 8
    // entries. With stepx 0.175 and a start at 0.1, the first row sits at 0.1, 0.275, 0.45 and
    // 0.625 of the width. After i == 3, x reaches 0.8, and subtracting four steps returns it to
    // 0.1 on the next row. Swatches are wider than the step, so neighbours overlap.
    for( int i = 0; i < 8; ++ i ) {
      Material ma = new Material(Const.guitex);
      ma.color = Const.colr[Shop.Colors.options[i]];
      items.Add(new ImageAlpha8(r,Deal.colortex,ma));
      items.Add(new ImageAlpha8(r,Deal.checktex,Const.GTwhite));
      r.x += stepx;
      if( i == 3 ) {
        r.y += Deal.heightoverbuttonbig *0.2f;
        r.x -= stepx*4;
      }
    }
    items.Add(new PoeText(new Rect(area.x+area.width*0.1f,area.y+Deal.heightoverbuttonbig*0.725f,
                                   area.width*0.8f,Deal.heightoverbuttonbig*0.25f),"Use Any Color\nof Button & Tile",0.35f,6));
  }
}

public class MegaDeal : TitledBigDeal {
  public MegaDeal() : base("Mega Pack!",26,20) {
    // On iPad the caption uses a smaller text scale.
    float ts = Device.iPad ? 0.4f : 0.45f;
    float w1 = Fonts.poe.CalcSize(new GUIContent("20")).x*Fonts.ratio.x*0.7f;
    float w2 = Fonts.rob.CalcSize(new GUIContent("of each boost")).x*Fonts.ratio.x*ts;
    // The measured widths of the two texts, scaled like their drawn size, plus a small gap, give
    // the width of the group so it can be centered.
    float w = w1 + w2 + Fonts.poeheight * 0.05f;
    float x = area.x + (area.width - w)*0.5f;
    float y = area.y + Deal.heightoverbuttonbig * 0.13f;
    items.Add(new PoeText(new Rect(x,y,w1,Fonts.poeheight*0.9f), "20", 0.7f, 6 ));
    // The caption is right-aligned to the end of the centered group.
    items.Add(new RobText(new Rect(x+w-w2,y,w2,Fonts.poeheight), "of each boost",ts,6));
    float iw = area.width*0.3f;
    float ih = iw*1.0622407f;
    y += Fonts.poeheight * 0.75f;
    items.Add(new Image(new Rect(area.x+area.width*0.55f,y,iw,ih),Boost.chil.icon));
    items.Add(new Image(new Rect(area.x+area.width*0.35f,y,iw,ih),Boost.skip.icon));
    // The three boost icons overlap, stepping 0.2 of the width to the left each time.
    items.Add(new Image(new Rect(area.x+area.width*0.15f,y,iw,ih),Boost.budd.icon));
    y += ih*1.25f;
    items.Add(new PoeText(new Rect(area.x,y,area.width,Fonts.poeheight*0.35f), "Plus All Colors!",0.35f, 6 ));
    float si = area.width*0.25f;
    Deal.RequireColorTex();
    // The swatch grid is placed at a fixed fraction of the deal height, not from the running y.
    Rect r = new Rect(area.x+area.width*0.175f,area.y+Deal.heightoverbuttonbig*0.7f,si,si);
    float stepx = area.width * 0.125f;
    for( int i = 0; i < 8; ++ i ) {
      Material ma = new Material(Const.guitex);
      ma.color = Const.colr[Shop.Colors.options[i]];
      items.Add(new ImageAlpha8(r,Deal.colortex,ma));
      items.Add(new ImageAlpha8(r,Deal.checktex,Const.GTwhite));
      r.x += stepx;
      if( i == 3 ) {
        r.y += Deal.heightoverbuttonbig *0.1f;
        r.x -= stepx*4;
      }
    }
  }
}

public class BigBoostTypeDeal : TitledBigDeal {
  public BigBoostTypeDeal(int dealidx, Boost b) : base("Big Boost Sale!",b.colidx,dealidx,Deal.heightoverbuttonbig * 0.25f) {
    // Builds the plural label on two lines: "Bonus Buddy" gets a fixed form, and any other title
    // has its spaces turned into line breaks and an "s" appended, so "A B" becomes "A\nBs".
    string t = b.title.Equals("Bonus Buddy") ? "Bonus\nBuddies" : b.title.Replace(' ','\n')+"s";
    float w1 = Fonts.poe.CalcSize(new GUIContent("50")).x*Fonts.ratio.x*0.9f;
    float w2 = Fonts.poe.CalcSize(new GUIContent(t)).x*Fonts.ratio.x*0.4f;
    float w = w1 + w2 + Fonts.poeheight * 0.1f;
    // x is relative to the area here, and area.x is added where the rects are built.
    float x = (area.width - w)*0.5f;
    float y = area.y + Deal.heightoverbuttonbig * 0.2f;
    items.Add(new PoeText(new Rect(area.x+x,y,w1,Deal.heightoverbuttonsmall), "50", 0.9f, b.colidx ));
    items.Add(new PoeText(new Rect(area.x+x+w-w2,y,w2,Deal.heightoverbuttonsmall), t, 0.4f, b.colidx ));
    float iw = area.width*0.6f;
    float ih = iw*1.0622407f;
    // The icon is bottom-aligned to 0.95 of the deal height.
    items.Add(new Image(new Rect(area.x+(area.width-iw)*0.5f,area.y+Deal.heightoverbuttonbig*0.95f-ih,iw,ih),b.icon));
  }
}

public class BigPackDeal : TitledBigDeal {
  public BigPackDeal() : base("Really Big Pack!",6,24,Deal.heightoverbuttonbig * 0.25f) {
    float w1 = Fonts.poe.CalcSize(new GUIContent("50")).x*Fonts.ratio.x*0.75f;
    float iw = area.width*0.325f;
    float ih = iw*1.0622407f;
    float w = w1 + iw + Fonts.poeheight * 0.1f;
    float x = area.x + (area.width - w)*0.5f;
    // Icons are right-aligned within the centered group, and the counts are left-aligned at x.
    float xi = x+w-iw;
    float y = area.y + Deal.heightoverbuttonbig * 0.3f;
    float h = Fonts.poeheight*0.75f;
    // p is the step from a count row to its "+" row, and h2 is the further step to the next count
    // row.
    float p = Fonts.poeheight*0.725f;
    float h2 = Fonts.poeheight*0.225f;
    items.Add(new PoeText(new Rect(x,y,w1,h), "50", 0.75f, 19 ));
    items.Add(new Image(new Rect(xi,y,iw,ih),Boost.chil.icon));
    y += p;
    items.Add(new PoeText(new Rect(area.x,y-Deal.heightoverbuttonbig*0.025f,area.width,Deal.heightoverbuttonbig*0.125f), "+", 0.75f, 6 ));
    y += h2;
    items.Add(new PoeText(new Rect(x,y,w1,h), "50", 0.75f, 26 ));
    items.Add(new Image(new Rect(xi,y,iw,ih),Boost.skip.icon));
    y += p;
    items.Add(new PoeText(new Rect(area.x,y-Deal.heightoverbuttonbig*0.025f,area.width,Deal.heightoverbuttonbig*0.125f), "+", 0.75f, 6 ));
    y += h2;
    items.Add(new PoeText(new Rect(x,y,w1,h), "50", 0.75f, 18 ));
    items.Add(new Image(new Rect(xi,y,iw,ih),Boost.budd.icon));
  }
}

public class BigGemDeal : BigDeal {
  Image back;
  public BigGemDeal () : base(9) {
    Texture2D tex = Resources.Load("Shop/Deals/Big",typeof(Texture2D)) as Texture2D;
    // The background's height follows from its width by a fixed ratio, and it is bottom-aligned in
    // the area.
    float height = area.width*1.195122f;
    back = new Image(new Rect(area.x,area.y+area.height-height,area.width,height),tex);
    float w1 = Fonts.poe.CalcSize(new GUIContent("1000")).x*Fonts.ratio.x*0.75f;
    float size = Fonts.poeheight*0.7f;
    float width = size*1.1419355f;
    float w = w1 + width + Fonts.poeheight * 0.1f;
    float x = area.x + (area.width - w)*0.5f;
    float y = area.y + Deal.heightoverbuttonbig * 0.025f;
    items.Add(new PoeText(new Rect(x,y,w1,Fonts.poeheight*0.9f), "1000", 0.75f, 6 ));
    items.Add(new Image(new Rect(x+w-width,y+Fonts.poeheight*0.1f,width,Fonts.poeheight*0.7f),Challenge.filled));
    y += Fonts.poeheight * 0.9f;
    items.Add(new RobText( new Rect(area.x,y,area.width,Fonts.robheight*0.8f), "500 bonus gems!",0.45f,6));
  }
  /// <summary>
  /// When dow is set, only the background is scaled around this deal's midpoint by Const.pinch. The
  /// saved matrix is then restored before base.Draw runs.
  /// </summary>
  public override void Draw () {
    var mtx = GUI.matrix;
    if( dow ) {
      GUIUtility.ScaleAroundPivot(Const.pinch,Deal.midp[recidx]);
    }
    back.Draw();
    GUI.matrix = mtx;
    base.Draw();
  }
}

public class BoardGameAd : Deal {
  public Image button;
  /// <summary>
  /// Built on slot 3 with a deal index of -1.
  /// </summary>
  public BoardGameAd() : base(3, -1, false) {
    items.Add(new Image(new Rect(area.x+area.width*0.05f,area.y+area.height*0.1f,area.width*0.4f,area.width*0.49892473f),Resources.Load("Shop/Deals/Ads/BoardGame",typeof(Texture2D)) as Texture2D));
    Rect r = new Rect(area.x+area.width*0.45f,area.y+area.height*0.1f,area.width*0.5f,area.width*0.5f*0.23217922f);
    items.Add(new DynamicTintedImage(r,Images.Pre.logoback));
    items.Add(new ImageAlpha8(r,Images.Pre.logofront,Const.GTwhite));
    // The second banner row starts directly under the logo and has the same width.
    r = new Rect(r.x,r.y+r.height,r.width,r.width*0.28309572f);
    items.Add(new DynamicTintedImage(r,Const.rushb));
    items.Add(new ImageAlpha8(r,Const.rushf,Const.GTwhite));
    r.x += r.width*0.025f;
    r.y += r.height;
    r.height = Fonts.robheight*0.7f;
    items.Add(new RobText(r,"Board Game",0.35f,6));
    // The price row starts halfway down the label row, so the two overlap.
    r.y += r.height*0.5f;
    r.height = Fonts.robheight;
    items.Add(new RobText(r,"$16.99",0.6f,6));
    float height = area.width*0.9f*0.14473684f;
    float margin = area.width*0.05f;
    // The store button is bottom-aligned with a margin of 5% of the width on each side.
    button = new Image(new Rect(area.x+margin,area.y+area.height-margin-height,area.width*0.9f,height),Resources.Load("Shop/Deals/Ads/Amazon",typeof(Texture2D)) as Texture2D);
    // The button area comes from the same slot, 3, that was passed to the base constructor.
    buttonarea = Deal.buttonrect[3];
  }
  public override void Draw () {
    base.Draw();
    button.Draw(dow);
    // GUI.matrix is reset to identity after the button is drawn.
    GUI.matrix = Matrix4x4.identity;
  }
}

public class HouseAd : SmallDeal {
  public Image ad;
  public HouseAd(string dir,string price,int dealidx) : base(4,dealidx,true) {
    items.Add(new Image(Deal.rect[4],Resources.Load("Shop/Deals/Ads/"+dir,typeof(Texture2D)) as Texture2D));
    buttonarea = Deal.buttonrect[4];
    // The price text "FREE" sets the buy button's flag to true.
    button = new OfferBuyButton(buttonarea,price,price.Equals("FREE"));
  }
}
