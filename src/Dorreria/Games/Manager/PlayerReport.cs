/*
 * Holds one player's session results as serializable fields. The live PlayerController is marked
 * NonSerialized, so serialized copies leave it out and a deserialized report has it null.
 */
using System.Collections.Generic;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// One player's results in a session.
  /// </summary>
  [System.Serializable]
  public class PlayerReport
  {
    public string id;
    public string user_name;
    public string avatarInfo;
    public int rightAnswers;
    public int skipedAnswers;
    public int loot;
    public List<AnswerSlighter> answersList = new List<AnswerSlighter>();
    [System.NonSerialized]
    public PlayerController player;
  }
}
