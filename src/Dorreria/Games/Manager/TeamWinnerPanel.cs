using UnityEngine;
using UnityEngine.UI;
using Framework.UI;
using Dorreria.Games;
using Dorreria.Games.Base;
using Framework.Localization;

namespace Dorreria.Games.Manager
{
  /// <summary>
  /// Panel: Despliega cuál fue el equipo ganador o si hubo un empate.
  /// </summary>
  public class TeamWinnerPanel : PanelBase
  {
    #region UI Methods
    /// <summary>
    /// Shows the winning team, or a tie message when the GameManager has no winner.
    /// </summary>
    [SerializeField]
    [Header("GameOver Variables")]
    private Text sentenceLabel;
    [SerializeField]
    private Text winnerLabel;
    [SerializeField]
    private Image[] coloredImage;
    #endregion

    #region MonoEvent
    private void OnEnable()
    {
      // Without a GameManager the labels keep their previous text.
      if (GameManager.Instance)
      {
        // Asigna el ganador ó empate según la info del Game Manager.
        if (GameManager.Instance.winner != null)
        {
          sentenceLabel.text = Localization.GetLocalizedString("WINNER_TEAM_LABEL", "TEACHER_LOBBY");
          winnerLabel.text = GameManager.Instance.winner.alias;
          foreach (Image img in coloredImage)
          {
            img.color = GameManager.Instance.winner.color;
          }
        }
        else
        {
          // On a tie the colored images keep their previous colors.
          sentenceLabel.text = Localization.GetLocalizedString("MATCH_LABEL", "TEACHER_LOBBY");
          winnerLabel.text = Localization.GetLocalizedString("TIED_LABEL", "TEACHER_LOBBY");
        }
      }
    }
    #endregion
  }
}
