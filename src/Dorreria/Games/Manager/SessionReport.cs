using System.Collections.Generic;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// The results of a class session, one report per player, found by the player id that each
  /// answer carries.
  /// </summary>
  [System.Serializable]
  public class SessionReport
  {
    public string gameName;
    public string lessonKey;
    private List<PlayerReport> players = new List<PlayerReport>();

    public SessionReport(GameInfo info, Lesson lesson)
    {
      Reset(info, lesson);
    }

    public void Reset(GameInfo info, Lesson lesson)
    {
      gameName = info != null ? info.gameName : "";
      lessonKey = lesson != null ? lesson.key : "";
      players.Clear();
    }

    public void AddStudent(PlayerController player)
    {
      string id = player.data.id.ToString();
      if (players.Exists(p => p.id == id))
        return;
      players.Add(new PlayerReport
      {
        id = id,
        user_name = string.IsNullOrEmpty(player.data.user_name) ? player.data.name : player.data.user_name,
        avatarInfo = player.data.avatarSkin,
        player = player
      });
    }

    /// <summary>
    /// The player may be null (a simulated answer); the answer's id names the report.
    /// </summary>
    public void AddExercise(AnswerSlighter answer, PlayerController player)
    {
      PlayerReport report = players.Find(p => p.id == answer.id);
      if (report == null)
      {
        if (player == null)
          return;
        AddStudent(player);
        report = players.Find(p => p.id == answer.id);
        if (report == null)
          return;
      }
      if (answer.result == Result.CORRECT)
        report.rightAnswers++;
      else if (answer.result == Result.SKIPPED)
        report.skipedAnswers++;
      report.loot += answer.lootAmount;
      report.answersList.Add(answer);
    }

    /// <summary>
    /// A copy of the reports, which the caller may sort; null when nobody played.
    /// </summary>
    public List<PlayerReport> GetPlayersInfo()
    {
      return players.Count > 0 ? new List<PlayerReport>(players) : null;
    }

    public int GetTotalLoot()
    {
      int total = 0;
      foreach (PlayerReport report in players)
        total += report.loot;
      return total;
    }
  }
}
