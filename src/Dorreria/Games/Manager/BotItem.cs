using UnityEngine;
using UnityEngine.UI;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// A row of the simulation panel for one simulated player, named as the player's object: the
  /// teacher answers for that player, right or wrong.
  /// </summary>
  public class BotItem : MonoBehaviour
  {
    [SerializeField]
    private Text nameLabel;

    public PlayerController player { get; private set; }

    public void SetUp(PlayerController player)
    {
      this.player = player;
      name = player.name;
      nameLabel.text = player.data.name;
    }

    public void Answer(bool correct)
    {
      player.SendAnswerCompressed(new AnswerSlighter(player.data.id.ToString(), player.team, correct ? Result.CORRECT : Result.INCORRECT, 1f, correct ? 10 : 0));
    }
  }
}
