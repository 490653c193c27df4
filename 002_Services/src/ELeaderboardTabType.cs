/// <summary>
/// Leaderboard tabs numbered 1 to 3; default value 0 is unnamed.
/// </summary>
public enum ELeaderboardTabType
{
	Global = 1,
	Local,
	Friends
}
