/*
 * Adds type-specific content to clear-category cards after the base card is built. The
 * compile-time type of the argument picks the constructor: a NumericData reference gets its
 * description and goal, and any other record gets colour or chill-out content.
 */
using UnityEngine;

public class ClearChallenge : Challenge
{
	public ClearChallenge(GameSaveData.NumericData data, int idx)
		: base(data, idx)
	{
		// RUSH goals are counted in seconds; every other numeric clear type is counted in words.
		string descriptor = ((data.type == Type.Clear.RUSH) ? "seconds" : "words");
		AddRobDescription(new Rect(back.x, back.y + back.height * 0.225f, back.width, back.height * 0.2f), data.description);
		AddNumberWithDescriptor(back.y + back.height * 0.4f, data.goal, descriptor, GetWordWidth(descriptor));
	}

	public ClearChallenge(GameSaveData.ChallengeData data, int idx)
		: base(data, idx)
	{
		switch (data.type)
		{
		// The boost icon takes 35% of card width on the right, vertically centred in the top 85%,
		// with two text lines in the boost's colour to its left.
		case Type.Clear.CHILL:
		{
			float iconw = back.width * 0.35f;
			float iconh = back.width * 0.35f * 1.0622407f;
			ui.Add(new Image(new Rect(back.x + back.width * 0.625f, back.y + (back.height * 0.85f - iconh) * 0.5f, iconw, iconh), Boost.chil.icon));
			AddRobDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.3f, back.width * 0.55f, back.height * 0.1f), data.description, Boost.chil.colidx);
			AddPoeDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.4f, back.width * 0.55f, back.height * 0.1f), "Chill Out", Boost.chil.colidx);
			break;
		}
		// Each colour case writes the colour name in its own colour index (17, 7 or 4); unlisted
		// types add nothing past the base card.
		case Type.Clear.RED:
			AddRobDescription(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.225f, back.width * 0.8f, back.height * 0.225f), data.description);
			ui.Add(new PoeText(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.45f, back.width * 0.8f, Fonts.poeheight * 0.6f), "Red", 0.6f, 17));
			break;
		case Type.Clear.YELLOW:
			AddRobDescription(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.225f, back.width * 0.8f, back.height * 0.225f), data.description);
			ui.Add(new PoeText(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.45f, back.width * 0.8f, Fonts.poeheight * 0.6f), "Yellow", 0.6f, 7));
			break;
		case Type.Clear.GREEN:
			AddRobDescription(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.225f, back.width * 0.8f, back.height * 0.225f), data.description);
			ui.Add(new PoeText(new Rect(back.x + back.width * 0.1f, back.y + back.height * 0.45f, back.width * 0.8f, Fonts.poeheight * 0.6f), "Green", 0.6f, 4));
			break;
		}
	}
}
