/// <summary>
/// The results of a class or school, for all lessons or for one.
/// </summary>
[System.Serializable]
public class Leaderboard
{
    public LeaderboardResult[] results;
}
