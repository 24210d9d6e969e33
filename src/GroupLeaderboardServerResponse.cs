/// <summary>
/// The web API's answer to a leaderboard request.
/// </summary>
[System.Serializable]
public class GroupLeaderboardServerResponse
{
    public string status;
    public string response;
    public Leaderboard leaderboard;
}
