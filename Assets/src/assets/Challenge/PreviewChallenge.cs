/*
 * Draws a card under a mostly opaque white wash, with a message inset 10% on each side; Draw
 * leaves GUI.color set to the text colour.
 */
using UnityEngine;

public class PreviewChallenge
{
	public Challenge c;

	public PoeText text;

	public PreviewChallenge(Challenge c, string text)
	{
		this.c = c;
		Rect back = c.back;
		back.x += back.width * 0.1f;
		back.y += back.height * 0.1f;
		back.width *= 0.8f;
		back.height *= 0.8f;
		this.text = new PoeText(back, text, 0.6f, 6);
	}

	public void Draw()
	{
		c.Draw();
		GUI.color = new Color32(255, 255, 255, 220);
		GUI.DrawTexture(c.back, Const.pixl, ScaleMode.StretchToFill);
		GUI.color = Const.colr[0];
		text.Draw();
	}
}
