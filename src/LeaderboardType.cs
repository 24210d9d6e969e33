/// <summary>
/// Four leaderboard kinds: group or school, each also split by content.
/// </summary>
public enum LeaderboardType
{
    GroupLeaderboard,
    GroupLeaderboardByContent,
    SchoolLeaderboard,
    SchoolLeaderboardByContent
}
