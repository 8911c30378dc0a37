/*
 * Holds the global static state that the screens share: a device flag, preloaded textures, the
 * color palette, shaders, tinted materials and screen-relative layout rectangles. Const.Load calls
 * LoadEssentials, which calls LoadColors, so the palette and the GUI shader exist before any
 * material is built from them. Const.Load reads Images.Pre.back for the menu image, so
 * Images.Pre.Load has to run first or the menu holds a null texture. Other classes read these
 * values directly, for example Challenges.Start reads Const.height, Const.guitex and colr[29].
 */
using UnityEngine;

public static class Device {
	public static bool iPad = false;
}

public static class Images {
	public static class Pre {
		public static Texture2D info;		// info button
		public static Texture2D wiggles;	// wiggles logo
		public static Texture2D logoback;
		public static Texture2D logofront;
		public static Texture2D digits;
		public static Texture2D timerbar;
		public static Texture2D timershadow;
		public static Texture2D back;
		public static Texture2D corner;
		public static Texture2D timerchill;
		public static Texture2D gemfilled;
		public static Texture2D gemunfilled;
		public static Texture2D circle;
		public static Texture2D buttoncorner;
		public static Texture2D arrow;
		public static Texture2D boostpill;
		public static Texture2D boostcheck;
		public static Texture2D creditsspike;
		public static Texture2D sale;
		public static Texture2D calloutgems;
		public static Texture2D callouttext;
		public static Texture2D infinity;
		public static Texture2D casualcircle;
		public static Texture2D casualbar;
		public static Texture2D timericon;
		public static Texture2D casualspiked;
		
		/// <summary>
		/// Has no guard, so each call reloads and overwrites every field. Resources.Load with an
		/// "as Texture2D" cast leaves a field null when the asset is missing or is not a texture.
		/// </summary>
		public static void Load () {
			//------------ MENU ------------
			info = Resources.Load("Home/Info", typeof(Texture2D)) as Texture2D;
			wiggles = Resources.Load("Home/Wiggles_Logo", typeof(Texture2D)) as Texture2D;
			logoback = Resources.Load("Home/Lexigo-Back", typeof(Texture2D)) as Texture2D;
			logofront = Resources.Load("Home/Lexigo-Front", typeof(Texture2D)) as Texture2D;
			
			//------------ GAME ------------
			digits = Resources.Load("Game/Digits", typeof(Texture2D)) as Texture2D;
			timerbar = Resources.Load("Game/Timer_Full", typeof(Texture2D)) as Texture2D;
			timershadow = Resources.Load("Game/Timer_Shadow", typeof(Texture2D)) as Texture2D;
			back = Resources.Load("Game/Back", typeof(Texture2D)) as Texture2D;
			
			//------------ BOOSTS ------------
			corner = Resources.Load("Boosts/Corner", typeof(Texture2D)) as Texture2D;
			timerchill = Resources.Load("Boosts/Timer", typeof(Texture2D)) as Texture2D;
			
			//------------ SHOP ------------
			sale = Resources.Load("Shop/Deals/Sale", typeof(Texture2D)) as Texture2D;
			calloutgems = Resources.Load("Shop/Callout/Gems", typeof(Texture2D)) as Texture2D;
			callouttext = Resources.Load("Shop/Callout/Text", typeof(Texture2D)) as Texture2D;
			
			//------------ OTHER ------------
			infinity = Resources.Load("Infinity", typeof(Texture2D)) as Texture2D;
			timericon = Resources.Load("Game/Timer_Icon", typeof(Texture2D)) as Texture2D;
			
			//------------ CASUAL ------------
			casualcircle = Resources.Load("Casual/Circle", typeof(Texture2D)) as Texture2D;
			casualspiked = Resources.Load("Casual/Spiked", typeof(Texture2D)) as Texture2D;
			casualbar = Resources.Load("Casual/Bar", typeof(Texture2D)) as Texture2D;
			
			// Other singleton stuff	
			GemCounter.countertex = Resources.Load("Shop/Counter-Side", typeof(Texture2D)) as Texture2D;
			Button.corner = Resources.Load("Button/Corner", typeof(Texture2D)) as Texture2D;
			ColorPicker.locktex = Resources.Load("Shop/Colors/Lock", typeof(Texture2D)) as Texture2D;
			ColorPicker.checkmarktex = Resources.Load("Shop/Colors/Checkmark", typeof(Texture2D)) as Texture2D;
			BoostBox.ul = Resources.Load("Shop/Boosts/Top-UL", typeof(Texture2D)) as Texture2D;
			BoostBox.um = Resources.Load("Shop/Boosts/Top-UM", typeof(Texture2D)) as Texture2D;
			BoostBox.ml = Resources.Load("Shop/Boosts/Middle-ML", typeof(Texture2D)) as Texture2D;
			BoostBox.ro = Resources.Load("Shop/Boosts/RushOnly", typeof(Texture2D)) as Texture2D;
			
			// Challenges
			
			Challenge.side =	Resources.Load("Challenge/Back-Side", typeof(Texture2D)) as Texture2D;
			Challenge.mid =		Resources.Load("Challenge/Back-Mid", typeof(Texture2D)) as Texture2D;
		}
	}
	
	public static class Post {
		public static Texture2D handnotip;
		public static Texture2D handtip;
		public static Texture2D handarrow;
		public static Texture2D boostareatop, boostareamid;
	}
}

public static class Const {
	//------------ NON-CLASS CONSTANTS ------------
	public const string BLANK = "";
	/// <summary>
	/// These are indices into colr, not colors; center is an alias for teal, the same index 29 that
	/// Challenges.Start uses for the gem material.
	/// </summary>
	public const int teal = 29, orange = 20, highlighted = 24, blue = 19, center = teal;
	public const string instr = "", insb = "";
	
	//------------ SCENE STATES (Must be here to bypass initializer) ------------
	public const int GAME = 8;
	public const int TUTORIAL = 9;
	public const int CASUAL = 10;
	public const int LOADING = 11;
	
	//------------ STYLES ------------
	public static GUIStyle nosty;// no style (zero padding)
	
	// Matrix4x4 identity can be applied to GUI.matrix to reset a scale
	public static Matrix4x4 identity;
	
	public static Texture2D pixl;// pixel
	public static Texture2D arro;// arrow
	public static Texture2D rushf;
	public static Texture2D rushb;
	
	//------------ VECTORS ------------
	public static Rect full;
	public static Vector2 pinch;
	public static Vector2 menumidp;
	
	//------------ IMAGES ------------
	public static Image back, overlaydiv, back1, back2, menu;
	
	//------------ UI ELEMENTS ------------
	public static GemCounter counter;
	
	//------------ COLORS ------------
	public static Shader guitex, unlitalpha;
	/// <summary>
	/// Stays null until LoadColors runs, and that null is what LoadColors checks to avoid
	/// rebuilding the array.
	/// </summary>
	public static UnityEngine.Color32[] colr = null;
	
	// Just in case we forget
	public static Material GTwhite, GTwhitedown, GTgrayfade, GTdark, GTpurple, GTbutton, GTtint, GTbright, GTgray, GToverlay;
	
	//------------ ETC ------------
	public static float height;
	public static float bordersize;
	
	/// <summary>
	/// Returns early on later calls, so every caller keeps seeing the same array and indices stay
	/// stable.
	/// </summary>
	public static void LoadColors () {
		if (colr != null) return;
		colr = new UnityEngine.Color32[] {
			new Color32(255, 255, 255, 255), // 00
			new Color32(0, 0, 0, 255), // 01
			new Color32(244, 240, 244, 255), // 02
			new Color32(187, 187, 187, 255), // 03
			new Color32(167, 195, 102, 255), // 04
			new Color32(255, 0, 0, 255), // 05
			new Color32(51, 51, 51, 255), // 06
			new Color32(255, 204, 78, 255), // 07
			new Color32(207, 85, 155, 255), // 08
			new Color32(232, 232, 232, 255), // 09
			new Color32(65, 65, 65, 255), // 10
			new Color32(65, 65, 65, 50), // 11
			new Color32(255, 255, 255, 50), // 12
			new Color32(213, 88, 160, 255), // 13
			new Color32(254, 139, 205, 255), // 14
			new Color32(186, 209, 134, 255), // 15
			new Color32(197, 28, 61, 255), // 16
			new Color32(218, 80, 90, 255), // 17
			new Color32(170, 22, 108, 255), // 18
			new Color32(13, 133, 191, 255), // 19
			new Color32(255, 93, 21, 255), // 20
			new Color32(75, 209, 228, 255), // 21
			new Color32(5, 125, 95, 255), // 22
			new Color32(186, 210, 222, 255), // 23
			new Color32(200, 200, 200, 255), // 24
			new Color32(134, 206, 56, 255), // 25
			new Color32(139, 190, 80, 255), // 26
			new Color32(60, 184, 32, 255), // 27
			new Color32(205, 17, 21, 255), // 28
			new Color32(43, 194, 215, 255), // 29
			new Color32(0, 0, 0, 255), // 30
			new Color32(118, 29, 84, 255), // 31
			new Color32(255, 190, 35, 255), // 32
			new Color32(250, 101, 91, 255), // 33
			new Color32(220, 97, 216, 255), // 34
			new Color32(164, 228, 95, 255), // 35
			new Color32(232, 35, 22, 255), // 36
			new Color32(174, 14, 3, 255), // 37
			new Color32(118, 29, 84, 255), // 38
			new Color32(132, 73, 47, 255), // 39
			new Color32(141, 198, 63, 255), // 40
			new Color32(35, 61, 146, 255), // 41
		};
	}
	
	/// <summary>
	/// The guard is on guitex, so if Shader.Find returns null because the shader is absent, every
	/// later call repeats the lookups.
	/// </summary>
	public static void LoadEssentials () {
		LoadColors();
		if (guitex != null) return;
		pixl = Resources.Load("PIXL", typeof(Texture2D)) as Texture2D;	// pixel
		guitex = Shader.Find("GUI/Text Shader 3.X");
		unlitalpha = Shader.Find("UnlitAlpha");
	}
	
	/// <summary>
	/// Has no guard: each call builds new materials and rectangles from the current screen size and
	/// account color.
	/// </summary>
	public static void Load () {
		LoadEssentials();
		nosty = GUIStyle.none;
		identity = Matrix4x4.identity;
		
		arro = Resources.Load("ARRO", typeof(Texture2D)) as Texture2D;
		rushf = Resources.Load("RUSH-front", typeof(Texture2D)) as Texture2D;
		rushb = Resources.Load("RUSH-back", typeof(Texture2D)) as Texture2D;
		// Captures the screen size at this moment; it is not recomputed if the screen changes
		// later.
		full = new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
		pinch = new Vector2(0.85f, 0.85f);
		
		GTwhite = new Material(Const.guitex);
		GTwhite.color = Const.colr[0];
		
		GTwhitedown = new Material(Const.guitex);
		GTwhitedown.color = Const.colr[highlighted];
		
		GTgrayfade = new Material(Const.guitex);
		GTgrayfade.color = Const.colr[11];
		
		GTdark = new Material(Const.guitex);
		GTdark.color = Const.colr[6];
		
		GTpurple = new Material(Const.guitex);
		GTpurple.color = Const.colr[8];
		
		GTgray = new Material(Const.guitex);
		GTgray.color = Const.colr[9];
		
		GToverlay = new Material(Const.guitex);
		GToverlay.color = new Color32(255, 255, 255, 220);
		
		GTbutton = new Material(Const.guitex);
		GTtint = new Material(Const.guitex);
		GTbright = new Material(Const.guitex);
		
		// Bordersize is 1.2% of height, so a 1000 px screen gives 12 px.
		height = UnityEngine.Screen.height;
		bordersize = height * 0.012f;
		// The three strips stack without overlap: at height 1000, back1 spans 0 to 150, the
		// divider spans 150 to 170, and back2 spans 170 to 1000.
		back = new Image(full, Const.pixl);
		overlaydiv = new Image(new Rect(0, height * 0.15f, UnityEngine.Screen.width, height * 0.02f),
								(Texture2D) Resources.Load("Overlay/Divider", typeof(UnityEngine.Texture2D)));
		back1 = new Image(new Rect(0, 0, UnityEngine.Screen.width, height * 0.15f), Const.pixl);
		back2 = new Image(new Rect(0, height * 0.17f, UnityEngine.Screen.width, height * 0.83f), Const.pixl);
		
		// Worked example at height 1000 and width 1600: realOffsetY = round(133.77) = 134,
		// menuScale = 107.2, menuScaleX ≈ 224.7, and menuDefX = 300.
		float realOffsetY = Mathf.Round(Const.height * 0.13376623f);
		
		float menuScale = realOffsetY * 0.8f;
		float menuScaleX = menuScale * 2.0963855f;
		
		float menuDefX = Mathf.Round(UnityEngine.Screen.width * 0.1875f);
		
		// The menu button is centered horizontally inside the leftmost menuDefX strip and placed a
		// tenth of realOffsetY from the top. With the numbers above, x ≈ (300 − 224.7) / 2 ≈ 37.6
		// and y = 13.4.
		menu = new Image(
			new Rect(
				(menuDefX - menuScaleX) * 0.5f,
				realOffsetY * 0.1f,
				menuScaleX,
				menuScale
			),
			Images.Pre.back
		);
		// This center is the pivot that DrawMenu scales around while the button is held.
		menumidp = menu.rect.center;
		
		// Account.color selects an entry of Shop.Colors.options, and that entry is itself an index
		// into colr. GTbutton, GTtint and GTbright must already exist at this point, because
		// SetColor writes to them.
		SetColor(Extensions.ToColor(
			Const.colr[Shop.Colors.options[Account.color]]
		));
		
		// Every challenge green is the same
		Challenge.greenmat = new Material(Const.guitex);
		Challenge.greenmat.color = Const.colr[26];
	}
	
	//------------ MENU ------------
	
	public static bool msel, mdow;
	
	/// <summary>
	/// Extensions.CheckButton updates msel and mdow through ref; DrawMenu later reads mdow to
	/// decide whether to draw the pressed look.
	/// </summary>
	public static bool CheckMenu () {
		return Extensions.CheckButton(ref menu.rect, ref msel, ref mdow);
	}
	
	/// <summary>
	/// The pressed menu is drawn shrunk to 85% around its center. GUI.matrix is then set back to
	/// identity, so later GUI calls are not shrunk; any matrix set before this call is discarded.
	/// </summary>
	public static void DrawMenu () {
		if (mdow) {
			GUIUtility.ScaleAroundPivot(pinch, menumidp);
			menu.Draw(true);
			GUI.matrix = Matrix4x4.identity;
		} else {
			menu.Draw(false);
		}
	}
	
	//------------ GENERAL ------------
	public static void SetColor (Color col) {
		GTbutton.color = col;
		GTtint.color = new Color(
			Mathf.Max(col.r - 0.15f, 0),
			Mathf.Max(col.g - 0.15f, 0),
			Mathf.Max(col.b - 0.15f, 0),
			1
		);
		GTbright.color = new Color(
			Mathf.Min(col.r + 0.15f, 1),
			Mathf.Min(col.g + 0.15f, 1),
			Mathf.Min(col.b + 0.15f, 1),
			1
		);
	}
}
