//***********************************************************
// 리더보드와 업적 ID (난이도 0: 전체 난이도)
//***********************************************************
public static class GPGSIds
{
	/// <summary>
	/// UtilFunctions.GetLeaderboardID builds the field name from the difficulty and finds it by
	/// reflection, so difficulty 3 reads leaderboard_difficulty_3. A missing or renamed field makes
	/// the lookup return an empty string, with no compile error. Each field must stay public const:
	/// a static readonly field would still be found, but GetRawConstantValue throws on it.
	/// </summary>
	public const string leaderboard_difficulty_0 = "LEADERBOARD_ID_DIFFICULTY_0";
	public const string leaderboard_difficulty_1 = "LEADERBOARD_ID_DIFFICULTY_1";
	public const string leaderboard_difficulty_2 = "LEADERBOARD_ID_DIFFICULTY_2";
	public const string leaderboard_difficulty_3 = "LEADERBOARD_ID_DIFFICULTY_3";
	public const string leaderboard_difficulty_4 = "LEADERBOARD_ID_DIFFICULTY_4";
	public const string leaderboard_difficulty_5 = "LEADERBOARD_ID_DIFFICULTY_5";
	public const string leaderboard_difficulty_6 = "LEADERBOARD_ID_DIFFICULTY_6";
	public const string leaderboard_difficulty_7 = "LEADERBOARD_ID_DIFFICULTY_7";
	public const string leaderboard_difficulty_8 = "LEADERBOARD_ID_DIFFICULTY_8";
	public const string leaderboard_difficulty_9 = "LEADERBOARD_ID_DIFFICULTY_9";

	/// <summary>
	/// No achievement_clear_difficulty_0 exists, so GetAchievementID(0) returns an empty string
	/// even though difficulty 0 has a leaderboard. Difficulties above 9 give an empty string for
	/// both.
	/// </summary>
	public const string achievement_clear_difficulty_1 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_1";
	public const string achievement_clear_difficulty_2 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_2";
	public const string achievement_clear_difficulty_3 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_3";
	public const string achievement_clear_difficulty_4 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_4";
	public const string achievement_clear_difficulty_5 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_5";
	public const string achievement_clear_difficulty_6 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_6";
	public const string achievement_clear_difficulty_7 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_7";
	public const string achievement_clear_difficulty_8 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_8";
	public const string achievement_clear_difficulty_9 = "ACHIEVEMENT_ID_CLEAR_DIFFICULTY_9";
}
