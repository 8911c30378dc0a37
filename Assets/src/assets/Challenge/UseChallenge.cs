/*
 * Builds use-category cards: a boost icon on the right, and the boost's title on the left in the
 * boost's colour, with a description for some types.
 */
using UnityEngine;

public class UseChallenge : Challenge
{
	/// <summary>
	/// With explicit gems, the card always shows the buddy boost, its title split onto one line per
	/// word.
	/// </summary>
	public UseChallenge(GameSaveData.ChallengeData data, int idx, int gems)
		: base(data, idx, gems)
	{
		Boost budd = Boost.budd;
		float iconw = back.width * 0.35f;
		float iconh = back.width * 0.35f * 1.0622407f;
		ui.Add(new Image(new Rect(back.x + back.width * 0.625f, back.y + (back.height * 0.85f - iconh) * 0.5f, iconw, iconh), budd.icon));
		AddPoeDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.3f, back.width * 0.55f, back.height * 0.2f), budd.title.Replace(" ", "\n"), budd.colidx);
	}

	public UseChallenge(GameSaveData.ChallengeData data, int idx)
		: base(data, idx)
	{
		// Buddy types map to budd, chill types to chil, and every other type, CLOSESKIP included,
		// to skip.
		Boost boost;
		switch (data.type)
		{
		case Type.Use.BONUSBUDDY:
		case Type.Use.BUDDYSPELL:
			boost = Boost.budd;
			break;
		case Type.Use.CHILLOUT:
		case Type.Use.CLOSECHILL:
			boost = Boost.chil;
			break;
		default:
			boost = Boost.skip;
			break;
		}
		// The icon is 35% of card width, right of centre, and vertically centred in the top 85%.
		float iconw = back.width * 0.35f;
		float iconh = back.width * 0.35f * 1.0622407f;
		ui.Add(new Image(new Rect(back.x + back.width * 0.625f, back.y + (back.height * 0.85f - iconh) * 0.5f, iconw, iconh), boost.icon));
		switch (data.type)
		{
		// Plain use types show only the title; BUDDYSPELL raises the title and adds the
		// description below it.
		case Type.Use.BONUSBUDDY:
		case Type.Use.CHILLOUT:
		case Type.Use.SKIP:
			AddPoeDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.3f, back.width * 0.55f, back.height * 0.2f), boost.title, boost.colidx);
			break;
		case Type.Use.BUDDYSPELL:
			AddPoeDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.2f, back.width * 0.55f, back.height * 0.2f), boost.title, boost.colidx);
			AddRobDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.3f, back.width * 0.55f, back.height * 0.35f), data.description, boost.colidx);
			break;
		// Remaining types get a one-line title sized by the poe font height, the description
		// directly below it, and a Red label in colour index 17.
		default:
			AddPoeDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.2f, back.width * 0.55f, Fonts.poeheight * Fonts.MULTI.CHPOE), boost.title, boost.colidx);
			AddRobDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.2f + Fonts.poeheight * Fonts.MULTI.CHPOE, back.width * 0.55f, back.height * 0.1f), data.description, boost.colidx);
			ui.Add(new PoeText(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.3f + Fonts.poeheight * Fonts.MULTI.CHPOE, back.width * 0.55f, Fonts.poeheight * 0.6f), "Red", 0.6f, 17));
			break;
		}
	}
}
