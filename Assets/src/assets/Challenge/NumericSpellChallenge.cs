/*
 * Lays out the goal number and description differently for each numeric spell type after the base
 * card is built; unlisted types show a plain number above the description.
 */
using UnityEngine;

public class NumericSpellChallenge : Challenge
{
	public NumericSpellChallenge(GameSaveData.NumericData data, int idx)
		: base(data, idx)
	{
		switch (data.type)
		{
		case Type.Spell.LENGTH:
			// The descriptor spans two lines, so its width is taken from "letter", the longer
			// line.
			AddNumberWithDescriptor(back.y + back.height * 0.225f, data.goal, "letter\nword", GetWordWidth("letter"));
			AddRobDescription(new Rect(back.x, back.y + back.height * 0.5f, back.width, back.height * 0.2f), data.description);
			break;
		case Type.Spell.TILES:
			AddRobDescription(new Rect(back.x, back.y + back.height * 0.225f, back.width, back.height * 0.2f), data.description);
			AddNumberWithDescriptor(back.y + back.height * 0.4f, data.goal, "tiles", GetWordWidth("tiles"));
			break;
		case Type.Spell.MULTI:
			AddRobDescription(new Rect(back.x, back.y + back.height * 0.225f, back.width, back.height * 0.2f), data.description);
			// Shows the goal as a multiplier centred across the card; goal 3 gives "x3".
			ui.Add(new PoeText(new Rect(back.x, back.y + back.height * 0.4f, back.width, back.height * 0.25f), "x" + data.goal, 1f, 6));
			break;
		case Type.Spell.SAME:
			AddRobDescription(new Rect(back.x, back.y + back.height * 0.225f, back.width, back.height * 0.2f), data.description);
			AddNumberWithDescriptor(back.y + back.height * 0.4f, data.goal, "times", GetWordWidth("times"));
			break;
		case Type.Spell.CHILL:
		{
			float iconw = back.width * 0.35f;
			float iconh = back.width * 0.35f * 1.0622407f;
			ui.Add(new Image(new Rect(back.x + back.width * 0.625f, back.y + (back.height * 0.85f - iconh) * 0.5f, iconw, iconh), Boost.chil.icon));
			// The number and descriptor centre within the left 62.5% of the card, leaving the
			// right side to the chill icon; "in a" and "Chill Out" share a line below.
			AddNumberWithDescriptor(back.y + back.height * 0.2f, data.goal, "words", GetWordWidth("words"), back.width * 0.625f, Boost.chil.colidx);
			AddRobDescription(new Rect(back.x + back.width * 0.05f, back.y + back.height * 0.45f, back.width * 0.175f, back.height * 0.2f), "in a", Boost.chil.colidx);
			AddPoeDescription(new Rect(back.x + back.width * 0.225f, back.y + back.height * 0.45f, back.width * 0.375f, back.height * 0.2f), "Chill Out", Boost.chil.colidx);
			break;
		}
		default:
			ui.Add(new PoeText(new Rect(back.x, back.y + back.height * 0.2f, back.width, back.height * 0.25f), data.goal.ToString(), 1f, 6));
			AddRobDescription(new Rect(back.x, back.y + back.height * 0.5f, back.width, back.height * 0.2f), data.description);
			break;
		}
	}
}
