/*
 * Score card: the goal drawn as centred Digits a quarter of the way down, with the record's
 * description at half height below it.
 */
using UnityEngine;

public class ScoreChallenge : Challenge
{
	public ScoreChallenge(GameSaveData.NumericData data, int idx)
		: base(data, idx)
	{
		ui.Add(new Digits(data.goal, back.x, back.y + back.height * 0.225f, back.width, back.height * 0.25f, Digits.Align.CENTER));
		AddRobDescription(new Rect(back.x, back.y + back.height * 0.5f, back.width, back.height * 0.2f), data.description);
	}
}
