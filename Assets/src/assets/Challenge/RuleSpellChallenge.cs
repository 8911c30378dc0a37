/*
 * Rule spell card: the goal as a number beside a two-line letter/word descriptor, with the
 * record's description at half card height.
 */
using UnityEngine;

public class RuleSpellChallenge : Challenge
{
	public RuleSpellChallenge(GameSaveData.RuleData data, int idx)
		: base(data, idx)
	{
		AddNumberWithDescriptor(back.y + back.height * 0.225f, data.goal, "letter\nword", GetWordWidth("letter"));
		AddRobDescription(new Rect(back.x, back.y + back.height * 0.5f, back.width, back.height * 0.2f), data.description);
	}
}
