/// <summary>
/// Names and integer codes for challenge kinds. Type codes form one index space across categories,
/// and each constant equals its position in names: score 0-1, spell 2-13, clear 14-19, use 20-25.
/// Names repeat across categories (board, chill, frugal), so GetString prefixes the category name.
/// It then appends the goal for NumericData, and the goal followed by the rule for RuleData; a
/// NumericData with category 0, type 0 and goal 500 yields score_board_500. CSV joins that key with
/// the title and short description using a comma.
/// </summary>
public static class Type
{
	public static readonly string[] names = new string[26]{ "board", "word", "long", "close", "bonus", "board", "chill", "same", "tiles", "length", "multi", "frugal", "loop", "palindrome", "rush", "frugal", "chill", "red", "yellow", "green", "bonusbuddy", "chillout", "skip", "buddyspell", "closeskip", "closechill" };

	public static string GetString(GameSaveData.ChallengeData data)
	{
		string text = Type.Category.names[data.category] + "_" + Type.names[data.type];
		GameSaveData.NumericData numericData = data as GameSaveData.NumericData;
		if (numericData != null)
		{
			text = Type.AddSuffix(text, numericData.goal);
		}
		GameSaveData.RuleData ruleData = data as GameSaveData.RuleData;
		if (ruleData != null)
		{
			text = Type.AddSuffix(text, ruleData.goal);
			text = Type.AddSuffix(text, ruleData.rule);
		}
		return text;
	}

	public static string CSV(GameSaveData.ChallengeData data)
	{
		return string.Join(",", new string[2]
		{
			GetString(data),
			data.title + " " + data.shortdescription
		});
	}

	private static string AddSuffix(string initial, int suffix)
	{
		return Type.AddSuffix(initial, suffix.ToString());
	}

	private static string AddSuffix(string initial, string suffix)
	{
		return initial + "_" + suffix;
	}

	public static class Category
	{
		public static readonly string[] names = new string[]{ "score", "spell", "clear", "use" };
		public const int SCORE = 0;
		public const int SPELL = 1;
		public const int CLEAR = 2;
		public const int USE = 3;
	}

	public static class Clear
	{
		public const int RUSH = 14;
		public const int FRUGAL = 15;
		public const int CHILL = 16;
		public const int RED = 17;
		public const int YELLOW = 18;
		public const int GREEN = 19;
	}

	public static class Score
	{
		public const int BOARD = 0;
		public const int WORD = 1;
	}

	public static class Spell
	{
		public const int LONG = 2;
		public const int CLOSE = 3;
		public const int BONUS = 4;
		public const int BOARD = 5;
		public const int CHILL = 6;
		public const int SAME = 7;
		public const int TILES = 8;
		public const int LENGTH = 9;
		public const int MULTI = 10;
		public const int FRUGAL = 11;
		public const int LOOP = 12;
		public const int PALINDROME = 13;
	}

	public static class Use
	{
		public const int BONUSBUDDY = 20;
		public const int CHILLOUT = 21;
		public const int SKIP = 22;
		public const int BUDDYSPELL = 23;
		public const int CLOSESKIP = 24;
		public const int CLOSECHILL = 25;
	}
}
