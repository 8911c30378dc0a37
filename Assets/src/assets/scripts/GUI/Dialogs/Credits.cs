/*
 * Lays out and draws the credits panel: a popup background, a spike image below its bottom-left
 * corner, a left column of four role titles, a column of five names and three small footer lines.
 * Every position is a fraction of the given rect and is computed once in the constructor, so Draw
 * only renders.
 */
using UnityEngine;

public class Credits
{
	public PoeText[] titles;
	public RobText[] descriptions;
	public ImageAlpha8 spike;
	public Popup back;
	public bool open;
	
	public Credits(Rect rect)
	{
		float w = rect.width * 0.22633003f;
		// h is the spike's height. The popup is shortened by h so the spike fits underneath it.
		float h = rect.height * 0.1541756f;
		spike = new ImageAlpha8(new Rect(rect.x, rect.y + rect.height - h * 1.02f, w * 1.05f, h * 1.05f), Resources.Load("Home/Credits-Spike", typeof(Texture2D)) as Texture2D, Const.GTwhite);
		back = new Popup(new Rect(rect.x, rect.y, rect.width, rect.height - h));
		titles = new PoeText[4];
		descriptions = new RobText[8];
		var titletexts = new[] {
			"Executive Producer:",
			"Art:",
			"Programming:",
			"Content:"
		};
		var desctexts = new[] {
			"Alex Morgan",
			"Sam Carter",
			"Jamie Brooks",
			"Riley Quinn",
			"Alex Morgan",
			"version 3.7",
			"Lexigo is a registered trademark of Sample Studio Ltd.",
			"© 2016. All rights reserved."
		};

		var r = new Rect(rect.x + rect.width * 0.075f, rect.y + rect.height * 0.05f, 0, rect.height * 0.1f);
		for (int i = 0; i < 4; i++)
		{
			r.width = Fonts.poe.CalcSize(new GUIContent(titletexts[i])).x * Fonts.ratio.x * 0.35f;
			titles[i] = new PoeText(r, titletexts[i], 0.35f, 6);
			r.y += r.height;
		}
		r.y = rect.y + rect.height * 0.05f;
		// The name column starts where the third name, at the same scale, would end flush with
		// 92.5% of the width. Every name is left-aligned at that x.
		r.x = rect.x + rect.width * 0.925f - Fonts.rob.CalcSize(new GUIContent("Jamie Brooks")).x * Fonts.ratio.x * 0.525f;
		for (int i = 0; i < 5; i++)
		{
			r.width = Fonts.rob.CalcSize(new GUIContent(desctexts[i])).x * Fonts.ratio.x * 0.525f;
			descriptions[i] = new RobText(r, desctexts[i], 0.525f, 6);
			r.y += r.height;
		}

		// Footer entries 5 to 7 restart near the bottom-left, just above the spike, and each sits
		// 5% of the height below the previous one.
		r = new Rect(rect.x + rect.width * 0.05f, rect.y + rect.height * 0.825f - h, 0, rect.height * 0.1f);
		for (int i = 5; i < 8; i++)
		{
			r.width = Fonts.rob.CalcSize(new GUIContent(desctexts[i])).x * Fonts.ratio.x * 0.35f;
			descriptions[i] = new RobText(r, desctexts[i], 0.35f, 6);
			r.y += rect.height * 0.05f;
		}
	}
	public void Draw()
	{
		back.Draw();
		spike.Draw();
		foreach (var t in titles)
			t.Draw();
		foreach (var d in descriptions)
			d.Draw();
	}
}
