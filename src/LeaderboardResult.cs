using System;
using System.Globalization;

/// <summary>
/// One game's result on a leaderboard: the lesson, the group, the points and when it was played.
/// </summary>
[Serializable]
public class LeaderboardResult
{
    [Serializable]
    public class Date
    {
        public string date;

        public DateTime ToDateTime()
        {
            DateTime value;
            return DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DateTime.MinValue;
        }
    }

    public string app_game_id;
    public Date date;
    public string group;
    public string lesson;
    public int points;
    public string created_at;
}
