/*
 * Provides the modal pieces. Popup draws a rounded panel. Dialog adds a title, a description and
 * one button, and Confirmation adds a title, a description and no/yes buttons. Both dialogs
 * animate through p, which HOTween tweens toward 1 in Open and back to 0 in Close. Draw shows
 * nothing at 0 and scales the panel around its centre below 1. Callers run Check each frame; it
 * reacts only while the dialog is open and closes it once a button is clicked.
 */
using UnityEngine;
using Holoville.HOTween;

public class Popup
{
	/// <summary>
	/// Both statics are set by the first Popup built: tex holds the corner texture and a one-pixel
	/// fill. s is the corner size, fixed from Screen.width at that moment, for example 50 px on a
	/// 1024-wide screen.
	/// </summary>
	static Texture2D[] tex;
	static float s;
	public Rect area;
	public Rect[] rect;
	public bool open;
	public Vector2 midp;
	public Popup(Rect r)
	{
		if (tex == null) {
			tex = new[] { Resources.Load("Game/Popup-Corner", typeof(Texture2D)) as Texture2D, Const.pixl };
			s = Screen.width * 0.048828125f;
		}
		float x = Mathf.Round(r.x);
		float y = Mathf.Round(r.y);
		float w = Mathf.Round(r.width);
		float h = Mathf.Round(r.height);
		area = new Rect(x, y, w, h);
		// Four corner rects, mirrored by negative sizes, come first. Then a full-width band and a
		// full-height band overlap in the middle to fill the panel.
		rect = new[]
		{
			new Rect(x, y, s, s),
			new Rect(x + w, y, -s, s),
			new Rect(x + w, y + h, -s, -s),
			new Rect(x, y + h, s, -s),
			new Rect(x, y + s, w, h - s * 2),
			new Rect(x + s, y, w - s * 2, h)
		};
		midp = r.center;
		open = false;
	}
	public void Draw()
	{
		for (int i = 0; i < 4; i++)
			Graphics.DrawTexture(rect[i], tex[0], Const.GTwhite);
		for (int i = 4; i < 6; i++)
			GUI.DrawTexture(rect[i], tex[1]);
	}
	/// <summary>
	/// A percent of 0 puts the panel one screen width to the left; a percent of 1 draws it in
	/// place.
	/// </summary>
	public void DrawOffset(float percent)
	{
		GUI.BeginGroup(new Rect(Mathf.Round(-Screen.width + Screen.width * percent), 0, Screen.width, Screen.height));
		Draw();
		GUI.EndGroup();
	}
}
public class Dialog
{
	public Popup back;
	public Button ok;
	public PoeText title;
	public RobText description;
	public int sel = -1;
	public bool dow;
	public bool bsel;
	public float p;
	public bool open;
	public Vector2 midp;
	public Dialog(Rect rect, string title, string description, string text)
	{
		back = new Popup(rect);
		this.midp = rect.center;
		float fph = Fonts.poeheight * 0.7f;
		var fr = rect;
		fr.y += fph * 0.25f;
		fr.height = fph;
		this.title = new PoeText(fr, title, 0.7f, 6);
		float z = fph * 0.25f;
		ok = new Button(new Rect(rect.x + z, rect.y + rect.height - fph - z, rect.width * 0.3f, fph), text, 0.4f, true);
		fr.y += fph;
		fr.height = rect.height - fph * 2.5f;
		this.description = new RobText(fr, description, 0.55f, 6);
		this.sel = -1;
		this.dow = this.open = false;
	}
	public virtual void Draw(bool scalebacktoidentity = false)
	{
		if (p == 0)
			return;
		// om is taken before the pop-in scale, so the button is drawn unscaled while the panel
		// grows.
		var om = GUI.matrix;
		Extensions.DrawOverlay(p);
		if (p < 1)
			GUIUtility.ScaleAroundPivot(new Vector2(p, p), midp);
		back.Draw();
		title.Draw();
		description.Draw();
		GUI.matrix = om;
		ok.Draw(dow && bsel);
		// Passing true leaves the saved matrix in place, so DrawExtra can draw its image under
		// that same matrix.
		if (!scalebacktoidentity)
			GUI.matrix = Matrix4x4.identity;
		else
			GUI.matrix = om;
	}
	public void DrawExtra(Image i)
	{
		Draw(true);
		if (p != 0)
			i.Draw();
	}
	public bool Check()
	{
		if (!open)
			return false;
		bool yup = Extensions.CheckButton(ref ok.area, ref bsel, ref dow);
		if (yup)
			Close();
		return yup;
	}
	public void Open()
	{
		open = true;
		// Killing a running tween first stops an open and a close from both driving p.
		if (HOTween.IsTweening(this))
			HOTween.Kill(this);
		HOTween.To(this, 1, new TweenParms().Prop("p", 1f).Ease(EaseType.EaseOutElastic));
	}
	public void Close()
	{
		open = false;
		if (HOTween.IsTweening(this))
			HOTween.Kill(this);
		// The completion callback pins p at exactly 0, so Draw's early return takes effect.
		HOTween.To(this, 0.5f, new TweenParms().Prop("p", 0f).Ease(EaseType.EaseOutExpo).OnComplete(SetPTo0));
	}
	protected virtual void SetPTo0()
	{
		p = 0;
	}
}
public class Confirmation
{
	public Popup back;
	public Button no, yes;
	public PoeText title;
	public RobText description;
	public int sel = -1;
	public bool dow;
	public float p;
	public bool open;
	public Vector2 midp;
	public Confirmation(Rect rect, string title, string description, string notext, string yestext)
	{
		back = new Popup(rect);
		this.midp = rect.center;
		float fph = Fonts.poeheight * 0.7f;
		var fr = rect;
		fr.y += fph * 0.25f;
		fr.height = fph;
		this.title = new PoeText(fr, title, 0.7f, 6);
		float z = fph * 0.25f;
		no = new Button(new Rect(rect.x + z, rect.y + rect.height - fph - z, rect.width * 0.3f, fph), notext, 0.4f, true);
		yes = new Button(new Rect(rect.x + rect.width * 0.7f - z, rect.y + rect.height - fph - z, rect.width * 0.3f, fph), yestext, 0.4f, true);
		fr.y += fph;
		fr.height = rect.height - fph * 2.5f;
		this.description = new RobText(fr, description, 0.55f, 6);
		this.sel = -1;
		this.dow = this.open = false;
	}
	public virtual void Draw(bool scalebacktoidentity = false)
	{
		if (p == 0)
			return;
		Extensions.DrawOverlay(p);
		if (p < 1)
			GUIUtility.ScaleAroundPivot(new Vector2(p, p), midp);
		back.Draw();
		title.Draw();
		description.Draw();
		// Here the matrix is saved after the scale, so both buttons grow with the panel and yes
		// starts from the same transform as no.
		var om = GUI.matrix;
		no.Draw(dow && sel == 0);
		GUI.matrix = om;
		yes.Draw(dow && sel == 1);
		if (!scalebacktoidentity)
			GUI.matrix = Matrix4x4.identity;
		else
			GUI.matrix = om;
	}
	public void DrawExtra(Image i)
	{
		Draw(true);
		if (p != 0)
			i.Draw();
	}
	public int Check()
	{
		if (!open)
			return -1;
		// Index 0 in this array is no and index 1 is yes; that order also decides which button
		// Draw shows pressed. A non-negative result closes the dialog.
		int z = Extensions.CheckButtons(ref sel, ref dow, new[] { no.area, yes.area });
		if (z >= 0)
			Close();
		return z;
	}
	public void Open()
	{
		open = true;
		if (HOTween.IsTweening(this))
			HOTween.Kill(this);
		HOTween.To(this, 1, new TweenParms().Prop("p", 1f).Ease(EaseType.EaseOutElastic));
	}
	public void Close()
	{
		open = false;
		if (HOTween.IsTweening(this))
			HOTween.Kill(this);
		HOTween.To(this, 0.5f, new TweenParms().Prop("p", 0f).Ease(EaseType.EaseOutExpo).OnComplete(SetPTo0));
	}
	protected virtual void SetPTo0()
	{
		p = 0;
	}
}
