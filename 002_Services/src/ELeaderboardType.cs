/// <summary>
/// Leaderboard categories: Level is 0 (the default), Rank is 1.
/// </summary>
public enum ELeaderboardType
{
	Level = 0,
	Rank,
}
