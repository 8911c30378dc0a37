/*
 * Renders a non-negative integer as a row of sprites cut from one sheet. Each digit is scaled to
 * the given height using its own width ratio. The first construction loads the sheet and builds
 * ten static UV rects, and later constructions reuse them. The constructor sums the digit widths
 * to align the row left, right or centred in the box, then places one PartialImage per character.
 * GetDigitWidth returns the same total width without building anything.
 */
using UnityEngine;

public class Digits : UI{
    public static class Align
    {
        public const int LEFT = 0;
        public const int RIGHT = 1;
        public const int CENTER = 2;
    }
    /// <summary>
    /// This holds each digit's width as a fraction of its height, indexed by digit value.
    /// </summary>
    static readonly float[] digitwidths = new float[]{0.79296875f,
0.4765625f,
0.73046875f,
0.71484375f,
0.734375f,
0.70703125f,
0.7421875f,
0.6640625f,
0.734375f,
0.73828125f};
	private const float SHEETW = 730f;
    private const float SHEETH = 774f;
    private const float SPRITH = 0.33074936f;
	public PartialImage[] digits;
	public Vector2 midp;

	private static Texture2D sheet;
	private static Rect[] digitrects;
	
	public Digits(int score,float x,float y,float width,float height,int align = Align.CENTER){
		if (sheet == null){
            sheet = Images.Pre.digits;
			int y1 = 517;
			int y2 = 260;
			// UV rects for the digits 0 to 9 in order, built from pixel positions on the sheet.
			digitrects = new Rect[10]{GetDigitRect(1,y1,203),
									  GetDigitRect(205,y1,122),
									  GetDigitRect(328,y1,187),
									  GetDigitRect(1,y2,183),
									  GetDigitRect(189,y2,188),
									  GetDigitRect(379,y2,181),
									  GetDigitRect(517,y1,190),
									  GetDigitRect(562,y2,170),
									  GetDigitRect(1,1,188),
									  GetDigitRect(190,1, 189)};
		}
		
		midp = new Vector2(x+width*0.5f,y+height*0.5f);
		
		string scoreString = score.ToString();
		digits = new PartialImage[scoreString.Length];
		
		int a;
		float totalwidth = 0;
		foreach(char c in scoreString){
			// c - 48 maps '0'..'9' to 0..9, so score must be non-negative. The '-' of a negative
			// score gives a negative index and throws.
			totalwidth += digitwidths[c-48];
		}
		if (align == Align.CENTER){
			// For example, height 10 and score 10 give a ratio of 1.26953125, which is about 12.7
			// px. In a 50 px box, centring moves x by about 18.65.
			x += (width - totalwidth*height)*0.5f;
		}
		else if (align == Align.RIGHT){
			x += width - totalwidth*height;
		}
        for (int v = 0; v < scoreString.Length; v++)
        {
            a = scoreString[v] - 48;
            float len = digitwidths[a] * height;
            digits[v] = new PartialImage(new Rect(x, y, len, height), sheet, digitrects[a]);
            x += len;
        }
	}
	
	public override void Draw(){
		foreach(Image a in digits){
			a.Draw();
		}
	}
	
	public override void Draw(bool highlighted){
		// GUI.color tints every digit and is restored to index 0 afterwards.
		GUI.color = highlighted ? Const.colr[Const.highlighted] : Const.colr[0];
		foreach(Image a in digits){
			a.Draw();
		}
		GUI.color = Const.colr[0];
	}

	public override void DrawOffset(float p){
		for(int i = 0; i < digits.Length; i++){
			Rect temp = digits[i].rect;
			temp.x -= Screen.width * (1-p);
			// This slides left by (1-p) screen widths and draws with the sheet coordinates
			// directly, not through PartialImage.Draw.
			GUI.DrawTextureWithTexCoords(temp,digits[i].tex,digits[i].part);
		}
	}
	
	
	
	static Rect GetDigitRect(float x,float y,float wi)
    {
        // This converts sheet pixels to 0..1 UV coordinates. Every digit has the same height
        // fraction.
        return new Rect(x / SHEETW, y / SHEETH, wi / SHEETW, SPRITH);
    }
	
	public static float GetDigitWidth(int score, float height){
		float cnt = 0;
		string str = score.ToString();
		foreach(char c in str){
			cnt += digitwidths[c-48] * height;
		}
		return cnt;
	}
	
	
	
	
}
